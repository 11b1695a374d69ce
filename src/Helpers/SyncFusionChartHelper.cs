/*
 * Turns chart axis values into short labels with K, M or B suffixes; time labels pass through
 * unchanged.
 */
namespace ZalvoNia.Helpers
{
    public class SyncFusionChartHelper
    {

        /// <summary>
        /// Thresholds are checked from largest down. For example, 1,234,567 becomes 1.23M and 1500
        /// becomes 1.5K. Negative values always fall to the last branch with no suffix, and
        /// separators follow the current culture.
        /// </summary>
        public static string FormatNumericLabelForValue(double value)
        {
            string returnString = "###,###,###,###,##0.##";
            if (value >= 1000000000)
            {
                return (value / 1000000000).ToString(returnString) + "B";
            }
            else if (value >= 1000000)
            {
                return (value / 1000000).ToString(returnString) + "M";
            }
            else if (value >= 1000)
            {
                return (value / 1000).ToString(returnString) + "K";

            }
            else
            {
                return value.ToString(returnString);
            }
        }

        public static string FormatTimeLabelForValue(string value)
        {
            return value;
        }
    }

}
