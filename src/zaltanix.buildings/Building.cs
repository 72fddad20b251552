namespace zaltanix.buildings
{
    /// <summary>
    /// A building the player owns, known by its id.
    /// </summary>
    public class Building
    {
        public string Id { get; }

        public Building(string id)
        {
            Id = id;
        }
    }
}
