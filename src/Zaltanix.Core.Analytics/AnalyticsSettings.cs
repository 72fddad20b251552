namespace Zaltanix.Core.Analytics
{
    /// <summary>
    /// The analytics settings asset that AnalyticsController is given; it reads nothing from it.
    /// </summary>
    public class AnalyticsSettings
    {
    }
}
