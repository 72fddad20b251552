/*
 * A draggable inventory item icon that lives inside a slot widget. A left click opens the item
 * details panel; a left drag lifts the icon onto the inventory's dragging layer and follows the
 * pointer. On release it asks the item system to move or swap the item, or to remove it, and only
 * changes the slot widgets when that call succeeds; otherwise it snaps back into its own slot.
 * SetInventoryWidget and SetSlot must both have run before any pointer event, since every handler
 * reads them.
 */
using zaltanix.corebase;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

namespace zaltanix.game.ui
{
public class InventoryItemWidget : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IDragHandler, IEndDragHandler
{
    public Item item { get; private set; }
    public InventorySlotWidget slot { get; private set; }

    public Image icon;
    public TMP_Text quantityLabel;

    private RectTransform _rectTransform;
    private CanvasGroup _canvasGroup;

    /// <summary>
    /// Local point inside this widget where the press landed, subtracted while dragging so the icon
    /// keeps its grip point instead of jumping its pivot to the cursor.
    /// </summary>
    private Vector2 _pointerOffset;
    private GameObject _oldSlot;
    private InventoryWidget _inventoryWidget;

    private void Awake()
    {
        _rectTransform = GetComponent<RectTransform>();
        _canvasGroup = GetComponent<CanvasGroup>();
    }

    private void OnDisable()
    {
        item = null;
        _inventoryWidget = null;
    }

    public void Enable()
    {
        gameObject.SetActive(true);
    }

    public void Disable()
    {
        // The item reference is cleared before hiding, so Refresh must not run again until SetItem
        // supplies a new item.
        item = null;
        gameObject.SetActive(false);
    }

    public void SetItem(Item newItem)
    {
        item = newItem;
        Refresh();
    }

    public void SetInventoryWidget(InventoryWidget inventoryWidget)
    {
        _inventoryWidget = inventoryWidget;
    }

    public void SetSlot(InventorySlotWidget newSlot)
    {
        slot = newSlot;
        ResetPosition();
    }

    public void Refresh()
    {
        // Assumes an item is set; the label shows the quantity held in the item's data.
        quantityLabel.text = item.Data.quantity.ToString();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            var itemInfoWidget = _inventoryWidget.itemInfoWidget;
            itemInfoWidget.SetItem(item);
            itemInfoWidget.Enable();
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (eventData.button != PointerEventData.InputButton.Left)
        {
            return;
        }

        // Example: pressing 10,5 units right of and above the pivot stores 10,5, later subtracted
        // from every drag position.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(_rectTransform, eventData.position, eventData.pressEventCamera, out _pointerOffset);
        
        // Store old slot
        _oldSlot = transform.parent.gameObject;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (_rectTransform == null)
        {
            return;
        }

        if (eventData.button != PointerEventData.InputButton.Left)
        {
            return;
        }

        _rectTransform.SetAsLastSibling();

        // Moving under the dragging layer takes the icon out of its slot so it draws above the
        // other slots while following the pointer.
        transform.SetParent(_inventoryWidget.draggingItemTransform);
        // With raycasts off the icon no longer catches the pointer itself, so at drop time
        // pointerEnter reports the slot or remove target underneath.
        _canvasGroup.blocksRaycasts = false;

        // Example: pointer at 200,100 in the dragging layer with a stored offset of 10,5 puts the
        // icon at 190,95.
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(_inventoryWidget.draggingItemTransform, Input.mousePosition, eventData.pressEventCamera, out var pointerPosition))
        {
            _rectTransform.localPosition = pointerPosition - _pointerOffset;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (eventData.button != PointerEventData.InputButton.Left)
        {
            return;
        }

        // Raycasts come back before any branch so the icon is clickable again whether it moves, is
        // removed or snaps back.
        _canvasGroup.blocksRaycasts = true;

        InventorySlotWidget newSlotWidget = null;

        // A valid slot is tried before the remove target; a drop on empty space, an invalid slot
        // or anything else falls through to snapping back.
        if (eventData.pointerEnter != null)
        {
            newSlotWidget = eventData.pointerEnter.GetComponent<InventorySlotWidget>();

            // Swap Items
            if (newSlotWidget != null && newSlotWidget.CanStoreItem(item))
            {
                TrySwapItems(newSlotWidget);
                return;
            }

            if (eventData.pointerEnter.GetComponent<RemoveItemSlotWidget>())
            {
                RemoveItem();
                return;
            }
        }

        // Restore Old Parent
        ResetPosition();
    }

    /// <summary>
    /// Handles a drop on a valid slot: an occupied slot means swap, an empty one means move, and in
    /// both cases the item system must accept the change first.
    /// </summary>
    private void TrySwapItems(InventorySlotWidget newSlot)
    {
       Item myItem = item;

       // SI EXISTE UN ITEM EN EL SLOT:
       if (newSlot.itemWidget != null)
       {
            Item otherItem = newSlot.itemWidget.item;

            // Si es el mismo item no hacemos nada
            if (myItem.Equals(otherItem))
            {
                // Nada
                ResetPosition();
            } else {
                // Hay que reemplazarlo
                string myInventoryId = slot.inventoryWidget.inventory.Id;
                string otherInventoryId = newSlot.inventoryWidget.inventory.Id;

                // The item system is updated first; any code other than ErrorCodes.ItemsNone logs
                // and snaps back, leaving both slot widgets untouched.
                int errorCode = _inventoryWidget.itemSystem.MoveOrSwap(myInventoryId, slot.slotId, otherInventoryId, newSlot.slotId);
                if (errorCode != ErrorCodes.ItemsNone)
                {
                    Debug.LogError("errorCode: " + errorCode);

                    ResetPosition();
                    return;
                }

                // Called on the old slot while slot still points at it; SwapItems re-homes both
                // icons through SetSlot.
                slot.SwapItems(newSlot);
            }

       } else {

            // Si no existe entonces solo lo movemos
            string myInventoryId = slot.inventoryWidget.inventory.Id;
            string otherInventoryId = newSlot.inventoryWidget.inventory.Id;

            int errorCode = _inventoryWidget.itemSystem.MoveOrSwap(myInventoryId, slot.slotId, otherInventoryId, newSlot.slotId);
            if (errorCode != ErrorCodes.ItemsNone)
            {
                Debug.LogError("errorCode: " + errorCode);

                ResetPosition();
                return;
            }
            
            // The old slot must be cleared first: newSlot.SetItem(this) rebinds slot to newSlot,
            // so clearing afterwards would empty the destination.
            slot.SetItem(null);
            newSlot.SetItem(this);
       }
    }

    private void RemoveItem()
    {
        var inventoryId = slot.inventoryWidget.inventory.Id;
        // Removes the whole quantity held, then empties the slot and destroys this icon.
        _inventoryWidget.itemSystem.Remove(inventoryId, slot.slotId, item.Quantity);

        slot.SetItem(null);
        Free();
    }

    public void ResetPosition()
    {
        // SetParent keeps the world transform by default, so scale and position are reset to sit
        // exactly on the slot.
        _rectTransform.SetParent(slot.transform);
        _rectTransform.localScale = Vector3.one;
        _rectTransform.localPosition = Vector3.zero;
    }

    public void Free()
    {
        Destroy(gameObject);
    }
}
}
