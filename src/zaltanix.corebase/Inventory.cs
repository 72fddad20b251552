using System.Collections.Generic;

namespace zaltanix.corebase
{
    /// <summary>
    /// A fixed number of slots, each holding one item (or none). A slot may be restricted to
    /// some item categories.
    /// </summary>
    public class Inventory
    {
        private readonly Item[] _slots;
        private readonly Dictionary<int, ItemCategory[]> _slotCategories = new Dictionary<int, ItemCategory[]>();

        public string Id { get; }
        public int Size => _slots.Length;

        public Inventory(string id, int size)
        {
            Id = id;
            _slots = new Item[size];
        }

        public Item GetItemBySlotPosition(int slot)
        {
            return _slots[slot];
        }

        public void SetItem(int slot, Item item)
        {
            _slots[slot] = item;
        }

        /// <summary>
        /// Lets only items of the given categories into the slot.
        /// </summary>
        public void RestrictSlot(int slot, params ItemCategory[] categories)
        {
            _slotCategories[slot] = categories;
        }

        public bool IsValidSlot(int slot, Item item)
        {
            if (slot < 0 || slot >= Size)
                return false;

            if (item == null || !_slotCategories.TryGetValue(slot, out var allowed))
                return true;

            foreach (var category in item.Categories)
            {
                if (System.Array.IndexOf(allowed, category) >= 0)
                    return true;
            }
            return false;
        }
    }
}
