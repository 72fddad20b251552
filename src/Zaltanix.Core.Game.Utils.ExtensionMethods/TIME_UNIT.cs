namespace Zaltanix.Core.Game.Utils.ExtensionMethods
{
    /// <summary>
    /// The units of the readable-time formats. Default leaves that end of the range unbounded.
    /// Hour is the spelling that the popups use for HOURS.
    /// </summary>
    public enum TIME_UNIT
    {
        Default,
        SECONDS,
        MINUTES,
        HOURS,
        DAYS,
        Hour = HOURS
    }
}
