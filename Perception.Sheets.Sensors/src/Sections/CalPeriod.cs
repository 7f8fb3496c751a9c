/*
 * Pairs a display label with a month count, and counts calendar months between two dates.
 */
using System;

namespace Perception.Sheets.Sensors.Sections
{
    class CalPeriod
    {
        public CalPeriod(string strText, int nMonths)
        {
            Text = strText;
            Months = nMonths;
        }

        public override string ToString()
        {
            return Text;
        }

        public string Text { get; set; }

        public int Months { get; set; }

        public static int MonthDifference(DateTime lValue, DateTime rValue, out bool bDaysDiffer)
        {
            // Counts month boundaries only, ignoring days: from the 10th to the 15th two months
            // later gives 2.
            int months = (lValue.Month - rValue.Month) + 12 * (lValue.Year - rValue.Year);

            DateTime rTemp = rValue.AddMonths(months);
            // Time of day is ignored; here the 10th shifted lands short of the 15th, so the flag
            // is true.
            bDaysDiffer = rTemp.Date != lValue.Date;
            return months;
        }
    }
}
