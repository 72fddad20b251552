namespace zaltanix.resources
{
    /// <summary>
    /// A static data table of the shared framework that this game does not fill.
    /// </summary>
    public class ResourceStaticModel
    {
    }
}
