/*
 * Turns chart axis values into short labels with K, M or B suffixes; time labels pass through
 * unchanged.
 */
using ZalvoNia.Constants;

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
            if (value >= 1000000000)
            {
                return (value / 1000000000).ToString(AppSettings.NumericStringFormat) + "B";
            }
            else if (value >= 1000000)
            {
                return (value / 1000000).ToString(AppSettings.NumericStringFormat) + "M";
            }
            else if (value >= 1000)
            {
                return (value / 1000).ToString(AppSettings.NumericStringFormat) + "K";

            }
            else
            {
                return value.ToString(AppSettings.NumericStringFormat);
            }
        }

        public static string FormatTimeLabelForValue(string value)
        {
            return value;
        }
    }

}
