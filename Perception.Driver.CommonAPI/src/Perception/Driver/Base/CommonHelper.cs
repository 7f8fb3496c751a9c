using System;

namespace Perception.Driver.Base
{
    public static class CommonHelper
    {
        private static readonly DateTime s_Epoch2000 = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Seconds since 2000-01-01 00:00 UTC as a UTC time.
        /// </summary>
        public static DateTime ConvertTimeInSecondsSince2000ToDateTime(double seconds)
        {
            return s_Epoch2000.AddSeconds(seconds);
        }

        /// <summary>
        /// 0 gives "A", 25 "Z", 26 "AA", 27 "AB" and so on.
        /// </summary>
        public static string GetNameFromNumber(int number)
        {
            string name = string.Empty;
            int n = number + 1;
            while (n > 0)
            {
                int rest = (n - 1) % 26;
                name = (char)('A' + rest) + name;
                n = (n - 1) / 26;
            }
            return name;
        }
    }
}
