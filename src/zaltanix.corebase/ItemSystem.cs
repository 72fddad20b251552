using System.Collections.Generic;

namespace zaltanix.corebase
{
    /// <summary>
    /// Moves and removes items between the registered inventories and answers with an
    /// ErrorCodes value (ItemsNone on success).
    /// </summary>
    public class ItemSystem
    {
        private readonly Dictionary<string, Inventory> _inventories = new Dictionary<string, Inventory>();

        public void AddInventory(Inventory inventory)
        {
            _inventories[inventory.Id] = inventory;
        }

        /// <summary>
        /// Moves the item into the target slot; an item already there goes to the source slot.
        /// </summary>
        public int MoveOrSwap(string fromInventoryId, int fromSlot, string toInventoryId, int toSlot)
        {
            if (!_inventories.TryGetValue(fromInventoryId, out var from) || !_inventories.TryGetValue(toInventoryId, out var to))
                return ErrorCodes.ItemsInvalidInventory;

            if (!from.IsValidSlot(fromSlot, null) || from.GetItemBySlotPosition(fromSlot) == null)
                return ErrorCodes.ItemsInvalidSlot;

            var item = from.GetItemBySlotPosition(fromSlot);
            if (!to.IsValidSlot(toSlot, item))
                return ErrorCodes.ItemsInvalidSlot;

            var other = to.GetItemBySlotPosition(toSlot);
            if (other != null && !from.IsValidSlot(fromSlot, other))
                return ErrorCodes.ItemsInvalidSlot;

            to.SetItem(toSlot, item);
            from.SetItem(fromSlot, other);
            return ErrorCodes.ItemsNone;
        }

        /// <summary>
        /// Takes quantity units of the slot's item; the slot empties when none are left.
        /// </summary>
        public int Remove(string inventoryId, int slot, int quantity)
        {
            if (!_inventories.TryGetValue(inventoryId, out var inventory))
                return ErrorCodes.ItemsInvalidInventory;

            if (!inventory.IsValidSlot(slot, null) || inventory.GetItemBySlotPosition(slot) == null)
                return ErrorCodes.ItemsInvalidSlot;

            var item = inventory.GetItemBySlotPosition(slot);
            if (item.Quantity < quantity)
                return ErrorCodes.ItemsNotEnoughQuantity;

            item.Data.quantity -= quantity;
            if (item.Quantity == 0)
                inventory.SetItem(slot, null);
            return ErrorCodes.ItemsNone;
        }
    }
}
