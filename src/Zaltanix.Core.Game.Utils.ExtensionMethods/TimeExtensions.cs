using System;
using System.Collections.Generic;

namespace Zaltanix.Core.Game.Utils.ExtensionMethods
{
    /// <summary>
    /// Formats a duration in seconds with the units from largestUnit down to smallestUnit, leaving
    /// out the units that are zero: "2d 4h 5s" or "2 days 4 hours 5 seconds". maxParts limits the
    /// number of units shown; -1 shows them all.
    /// </summary>
    public static class TimeExtensions
    {
        private static readonly TIME_UNIT[] Units = { TIME_UNIT.DAYS, TIME_UNIT.HOURS, TIME_UNIT.MINUTES, TIME_UNIT.SECONDS };
        private static readonly int[] UnitSeconds = { 86400, 3600, 60, 1 };
        private static readonly string[] ShortNames = { "d", "h", "m", "s" };
        private static readonly string[] LongNames = { "day", "hour", "minute", "second" };

        public static string ToShortReadableTime(this float seconds, int maxParts, TIME_UNIT smallestUnit, TIME_UNIT largestUnit)
        {
            return ToReadableTime((long)seconds, maxParts, smallestUnit, largestUnit, false);
        }

        public static string ToLongReadableTime(this int seconds, int maxParts, TIME_UNIT smallestUnit, TIME_UNIT largestUnit)
        {
            return ToReadableTime(seconds, maxParts, smallestUnit, largestUnit, true);
        }

        private static string ToReadableTime(long seconds, int maxParts, TIME_UNIT smallestUnit, TIME_UNIT largestUnit, bool longNames)
        {
            int first = largestUnit == TIME_UNIT.Default ? 0 : Array.IndexOf(Units, largestUnit);
            int last = smallestUnit == TIME_UNIT.Default ? Units.Length - 1 : Array.IndexOf(Units, smallestUnit);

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
