/*
 * Maps each ThreatAlertLevelEnum value to what a threat alert display needs: a title from
 * StringResources, a Xamarin.Forms Color, and an image name. The three switches cover the same
 * four levels in the same order. Any other value, such as an integer cast to the enum, falls
 * through to a neutral default rather than throwing: an empty string or Color.Transparent.
 */
using ZalvoNia.Resources;
using Xamarin.Forms;

namespace ZalvoNia.Enums
{
    public static class ThreatAlertLevelEnumExtensions
    {
        /// <summary>
        /// Reads the title from StringResources at call time. An unlisted level gives an empty
        /// string, so a caller displaying it shows a blank title.
        /// </summary>
        public static string ToTitle(this ThreatAlertLevelEnum value)
        {
            switch (value)
            {
                case ThreatAlertLevelEnum.Low:
                    return StringResources.ThreatAlertPage_Title_Low;

                case ThreatAlertLevelEnum.Medium:
                    return StringResources.ThreatAlertPage_Title_Medium;

                case ThreatAlertLevelEnum.High:
                    return StringResources.ThreatAlertPage_Title_High;

                case ThreatAlertLevelEnum.Critical:
                    return StringResources.ThreatAlertPage_Title_Critical;

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Each colour is a six-digit hex string with no alpha digits, so FromHex gives it full
        /// opacity. An unlisted level gives Transparent, which draws nothing.
        /// </summary>
        public static Color ToColor(this ThreatAlertLevelEnum value)
        {
            switch (value)
            {
                case ThreatAlertLevelEnum.Low:
                    return Color.FromHex("3ab449");

                case ThreatAlertLevelEnum.Medium:
                    return Color.FromHex("f8c54a");

                case ThreatAlertLevelEnum.High:
                    return Color.FromHex("e97723");

                case ThreatAlertLevelEnum.Critical:
                    return Color.FromHex("d91d46");

                default:
                    return Color.Transparent;
            }
        }

        /// <summary>
        /// Returns a bare name with no file extension. An unlisted level gives an empty string,
        /// which names no image.
        /// </summary>
        public static string ToImage(this ThreatAlertLevelEnum value)
        {
            switch (value)
            {
                case ThreatAlertLevelEnum.Low:
                    return "ThreatAlert_Low";

                case ThreatAlertLevelEnum.Medium:
                    return "ThreatAlert_Medium";

                case ThreatAlertLevelEnum.High:
                    return "ThreatAlert_High";

                case ThreatAlertLevelEnum.Critical:
                    return "ThreatAlert_Critical";

                default:
                    return string.Empty;
            }
        }
    }
}
