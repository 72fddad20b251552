using System;
using System.Collections.Generic;

namespace Zaltanix.Core.Game.Utils.ExtensionMethods
{
    /// <summary>
    /// Formats a duration in seconds with the units between the two given ones, from the larger
    /// down to the smaller, in either order (Default stands for seconds), leaving out the units
    /// that are zero: "2d 4h 5s" or "2 days 4 hours 5 seconds". maxParts limits the number of
    /// units shown; -1 shows them all.
    /// </summary>
    public static class TimeExtensions
    {
        private static readonly TIME_UNIT[] Units = { TIME_UNIT.DAYS, TIME_UNIT.HOURS, TIME_UNIT.MINUTES, TIME_UNIT.SECONDS };
        private static readonly int[] UnitSeconds = { 86400, 3600, 60, 1 };
        private static readonly string[] ShortNames = { "d", "h", "m", "s" };
        private static readonly string[] LongNames = { "day", "hour", "minute", "second" };

        public static string ToShortReadableTime(this float seconds, int maxParts, TIME_UNIT unit, TIME_UNIT otherUnit)
        {
            return ToReadableTime((long)seconds, maxParts, unit, otherUnit, false);
        }

        public static string ToLongReadableTime(this int seconds, int maxParts, TIME_UNIT unit, TIME_UNIT otherUnit)
        {
            return ToReadableTime(seconds, maxParts, unit, otherUnit, true);
        }

        private static string ToReadableTime(long seconds, int maxParts, TIME_UNIT unit, TIME_UNIT otherUnit, bool longNames)
        {
            int first = Math.Min(IndexOf(unit), IndexOf(otherUnit));
            int last = Math.Max(IndexOf(unit), IndexOf(otherUnit));

            var parts = new List<string>();
            long rest = seconds;
            for (int i = first; i <= last && (maxParts < 0 || parts.Count < maxParts); i++)
            {
                long amount = rest / UnitSeconds[i];
                rest -= amount * UnitSeconds[i];
                if (amount != 0)
                {
                    parts.Add(FormatPart(amount, i, longNames));
                }
            }

            if (parts.Count == 0)
            {
                parts.Add(FormatPart(0, last, longNames));
            }

            return string.Join(" ", parts);
        }

        private static int IndexOf(TIME_UNIT unit)
        {
            return unit == TIME_UNIT.Default ? Units.Length - 1 : Array.IndexOf(Units, unit);
        }

        private static string FormatPart(long amount, int unit, bool longNames)
        {
            if (!longNames)
            {
                return amount + ShortNames[unit];
            }

            return amount + " " + LongNames[unit] + (amount == 1 ? "" : "s");
        }
    }
}
