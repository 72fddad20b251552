using System.Collections.Generic;

namespace zaltanix.corebase
{
    /// <summary>
    /// An item a player owns: its template and its own data (the quantity held).
    /// </summary>
    public class Item
    {
        public class ItemData
        {
            public int quantity;
        }

        public ItemStaticModel StaticModel { get; }
        public ItemData Data { get; }

        public string Id => StaticModel.id;
        public ItemStaticModel.ItemType Type => StaticModel.type;
        public IEnumerable<ItemCategory> Categories => StaticModel.categories;
        public string DescriptionKey => StaticModel.descriptionKey;
        public int Quantity => Data.quantity;

        public Item(ItemStaticModel staticModel, int quantity)
        {
            StaticModel = staticModel;
            Data = new ItemData { quantity = quantity };
        }
    }
}
