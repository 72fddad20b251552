/*
 * One cell of an inventory grid, knowing its owning inventory widget, its index and the item icon
 * it holds; it keeps the icon's back-references to the inventory and slot in step whenever either
 * changes.
 */
using zaltanix.corebase;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace zaltanix.game.ui
{
public class InventorySlotWidget : MonoBehaviour
{
	public InventoryItemWidget itemWidget;

	public InventoryWidget inventoryWidget { get; private set; }
	public int slotId { get; private set; }

	public void Enable()
	{
		gameObject.SetActive(true);
	}

	public void Disable()
	{
		gameObject.SetActive(false);

		// Slot id -1 together with a null inventory widget marks a slot that belongs to no
		// inventory.
		SetSlotData(null, -1);
		SetItem(null);
	}

	public void SetSlotData(InventoryWidget newInventoryWidget, int newSlotIndex)
	{
		inventoryWidget = newInventoryWidget;
		slotId = newSlotIndex;

		if (itemWidget != null)
		{
			// An icon already in place is re-pointed at the new inventory widget so its drag and
			// click handlers use it.
			itemWidget.SetInventoryWidget(inventoryWidget);
		}
	}

	public void SetItem(InventoryItemWidget newItem)
	{
		itemWidget = newItem;

		if (itemWidget != null)
		{
			itemWidget.SetInventoryWidget(inventoryWidget);
			itemWidget.SetSlot(this);
		}
	}

	public void SwapItems(InventorySlotWidget otherSlot)
	{
		// Kept aside because SetItem overwrites itemWidget before the other slot receives it.
		InventoryItemWidget itemToSwap = itemWidget;
		SetItem(otherSlot.itemWidget);
		otherSlot.SetItem(itemToSwap);
	}

	public bool CanStoreItem(Item item)
	{
		// Needs slot data set; validity is decided by the inventory model, not the widget.
		return inventoryWidget.inventory.IsValidSlot(slotId, item);
	}
}
}
