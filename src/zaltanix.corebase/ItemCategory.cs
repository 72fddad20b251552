namespace zaltanix.corebase
{
    /// <summary>
    /// The categories an item can belong to; an inventory slot may accept only some of them.
    /// </summary>
    public enum ItemCategory
    {
        Resource,
        Consumable,
        Equipment
    }
}
