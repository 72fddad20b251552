namespace Zaltanix.Core.Analytics
{
    /// <summary>
    /// An analytics event. Name is what the providers report to their services.
    /// </summary>
    public interface IEvent
    {
        string Name { get; }
    }
}
