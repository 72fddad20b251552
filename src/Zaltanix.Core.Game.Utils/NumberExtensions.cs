using System.Globalization;

namespace Zaltanix.Core.Game.Utils
{
    /// <summary>Number formats of the game's labels.</summary>
    public static class NumberExtensions
    {
        private static readonly string[] Suffixes = { "", "K", "M", "B", "T" };

        private static readonly NumberFormatInfo DotGroups = new NumberFormatInfo { NumberGroupSeparator = "." };

        /// <summary>Groups the thousands with dots: 1234567 gives "1.234.567".</summary>
        public static string ToDotSeparated(this int value)
        {
            return value.ToString("#,0", DotGroups);
        }

        /// <summary>
        /// Shortens a large amount with its unit: 1234 gives "1.23K", then M, B and T, and after T
        /// the two-letter units aa, ab, ... Amounts under 1000 are shown whole.
        /// </summary>
        public static string ToShortUnitWithUnits(this double value)
        {
            int unit = 0;
            while (value >= 1000d)
            {
                value /= 1000d;
                unit++;
            }

            if (unit == 0)
            {
                return System.Math.Floor(value).ToString("0", CultureInfo.InvariantCulture);
            }

            string suffix = unit < Suffixes.Length
                ? Suffixes[unit]
                : $"{(char)('a' + (unit - Suffixes.Length) / 26)}{(char)('a' + (unit - Suffixes.Length) % 26)}";
            return (System.Math.Floor(value * 100d) / 100d).ToString("0.##", CultureInfo.InvariantCulture) + suffix;
        }
    }
}
