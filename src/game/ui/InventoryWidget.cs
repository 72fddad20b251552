/*
 * Builds and refreshes the slot and item widgets that mirror an Inventory model. SetInventory must
 * be called before Enable, because Refresh reads the inventory's size and items. The first Enable
 * resolves the item system and adopts the existing children of the slots container as slots in
 * child order; every Refresh then trims or grows the slot list to the inventory size and creates,
 * reuses or destroys item icons to match each position.
 */
using System.Collections.Generic;
using zaltanix.corebase;
using UnityEngine;
using Zenject;

namespace zaltanix.game.ui
{
public class InventoryWidget : MonoBehaviour
{
	public RectTransform draggingItemTransform;
	public Transform slotsContainer;
	public GameObject slotPrefab;
	public GameObject itemPrefab;
	public ItemInfoWidget itemInfoWidget;

	public List<InventorySlotWidget> slotWidgets { get; private set; }
	public Inventory inventory { get; private set; }
	
	public ItemSystem itemSystem { get; private set; }

	public void SetInventory(Inventory newInventory)
	{
		inventory = newInventory;
	}

	public void Enable()
	{
		gameObject.SetActive(true);

		if (slotWidgets == null)
		{
			itemSystem = ProjectContext.Instance.Container.Resolve<ItemSystem>();
			
			var childCount = slotsContainer.childCount;
			slotWidgets = new List<InventorySlotWidget>(childCount);

			for (var i = 0; i < childCount; i++)
			{
				var slotGameObject = slotsContainer.GetChild(i);
				var newInventorySlotWidget = slotGameObject.GetComponent<InventorySlotWidget>();
				newInventorySlotWidget.SetSlotData(this, i);

				slotWidgets.Add(newInventorySlotWidget);
			}
		}

		// The details panel starts hidden each time the inventory opens.
		itemInfoWidget.Disable();

		Refresh();
	}

	public void Disable()
	{
		gameObject.SetActive(false);
	}

	public void Refresh()
	{
		RefreshSlots();
	}

	private void RefreshSlots()
	{
	    // Trims from the end so RemoveAt never shifts an index still to visit; with 8 widgets and
	    // size 5 it removes 7, 6, then 5.
	    for (var i = slotWidgets.Count - 1; i >= inventory.Size; i--)
	    {
	        var slotWidget = slotWidgets[i];

	        if (slotWidget.itemWidget != null)
	        {
	            Destroy(slotWidget.itemWidget.gameObject);
	        }

	        slotWidget.Disable();
	        Destroy(slotWidget.gameObject);
	        slotWidgets.RemoveAt(i);
	    }

		for (var i = slotWidgets.Count; i < inventory.Size; i++)
		{
			var newSlotWidget = Instantiate(slotPrefab).GetComponent<InventorySlotWidget>();
			var slotTransform = newSlotWidget.transform;
			// The fresh slot is parented with its world scale kept, so local scale is reset to
			// one.
			slotTransform.SetParent(slotsContainer);
			slotTransform.localScale = Vector3.one;
			newSlotWidget.SetSlotData(this, i);
			slotWidgets.Add(newSlotWidget);
		}

		for (var i = 0; i < inventory.Size; i++)
		{
			var slotWidget = slotWidgets[i];

			// if there is any item
			if (i >= inventory.Size || inventory.GetItemBySlotPosition(i) == null)
			{
				if (slotWidget.itemWidget != null)
				{
					Destroy(slotWidget.itemWidget.gameObject);
				}

				slotWidget.SetItem(null);
			}
			else
			{
				var item = inventory.GetItemBySlotPosition(i);
				InventoryItemWidget itemWidget = null;

				// An existing icon is reused and only its item replaced; a new one is made from
				// the prefab only when the slot was empty.
				if (slotWidget.itemWidget == null)
				{
					itemWidget = Instantiate(itemPrefab).GetComponent<InventoryItemWidget>();
				}
				else
				{
					itemWidget = slotWidget.itemWidget;
				}

				itemWidget.SetItem(item);
				slotWidget.SetItem(itemWidget);
			}

			slotWidget.Enable();
		}
	}
}
}
