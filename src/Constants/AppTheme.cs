/*
 * Typed accessors for colors, hex strings and font names stored in the running application's
 * resource dictionary. Each property reads Application.Current.Resources on every access rather
 * than caching, so Application.Current must already be set and resource changes show on the next
 * read. Colors fall back to Transparent and strings to empty when the stored value is null or of
 * another type. The three font properties pick a platform entry out of an OnPlatform<string>
 * resource by position.
 */
using Xamarin.Forms;

namespace ZalvoNia.Constants
{
    public static class AppTheme
    {
        /// <summary>
        /// The as-cast with ?? means a resource holding, say, a hex string instead of a Color
        /// yields Transparent rather than an exception.
        /// </summary>
        public static Color AppBackgroundColor { get => Application.Current.Resources["AppBackgroundColor"] as Color? ?? Color.Transparent; }
        public static Color DarkAppBackgroundColor { get => Application.Current.Resources["DarkAppBackgroundColor"] as Color? ?? Color.Transparent; }

        public static Color PaletteColor1 { get => Application.Current.Resources["PaletteColor1"] as Color? ?? Color.Transparent; }
        public static Color PaletteColor2 { get => Application.Current.Resources["PaletteColor2"] as Color? ?? Color.Transparent; }
        public static Color PaletteColor3 { get => Application.Current.Resources["PaletteColor3"] as Color? ?? Color.Transparent; }
        public static Color PaletteColor4 { get => Application.Current.Resources["PaletteColor4"] as Color? ?? Color.Transparent; }
        /// <summary>
        /// String forms of the first three palette colors; there is no PaletteColor4Hex.
        /// </summary>
        public static string PaletteColor1Hex { get => Application.Current.Resources["PaletteColor1Hex"] as string ?? string.Empty; }
        public static string PaletteColor2Hex { get => Application.Current.Resources["PaletteColor2Hex"] as string ?? string.Empty; }
        public static string PaletteColor3Hex { get => Application.Current.Resources["PaletteColor3Hex"] as string ?? string.Empty; }

        public static Color ChartColorInformative { get => Application.Current.Resources["ChartColorInformative"] as Color? ?? Color.Transparent; }
        public static Color ChartColorMedium { get => Application.Current.Resources["ChartColorMedium"] as Color? ?? Color.Transparent; }
        public static Color ChartColorHigh { get => Application.Current.Resources["ChartColorHigh"] as Color? ?? Color.Transparent; }
        public static Color ChartColorCritical { get => Application.Current.Resources["ChartColorCritical"] as Color? ?? Color.Transparent; }
        /// <summary>
        /// String forms of the chart colors, empty when the resource is not a string.
        /// </summary>
        public static string ChartColorInformativeHex { get => Application.Current.Resources["ChartColorInformativeHex"] as string ?? string.Empty; }
        public static string ChartColorMediumHex { get => Application.Current.Resources["ChartColorMediumHex"] as string ?? string.Empty; }
        public static string ChartColorHighHex { get => Application.Current.Resources["ChartColorHighHex"] as string ?? string.Empty; }
        public static string ChartColorCriticalHex { get => Application.Current.Resources["ChartColorCriticalHex"] as string ?? string.Empty; }

        public static string PrimaryFont
        {
            get
            {
                // A resource that is not an OnPlatform<string> returns empty immediately.
                if (!(Application.Current.Resources["PrimaryFont"] is OnPlatform<string> iOSAndroid))
                    return string.Empty;

                string value = string.Empty;
                // Entries are taken by position, not by platform name: index 0 must be the iOS
                // entry and index 1 the entry for every other platform, and with fewer than two
                // entries the result is empty.
                if (iOSAndroid?.Platforms != null && iOSAndroid.Platforms.Count >= 2)
                {
                    if (Device.RuntimePlatform == Device.iOS)
                        value = (string)iOSAndroid.Platforms[0].Value;
                    else
                        value = (string)iOSAndroid.Platforms[1].Value;
                }
                return value;
            }
        }

        public static string PrimaryFontItalic
        {
            get
            {
                // Same positional lookup as PrimaryFont, for the italic resource.
                if (!(Application.Current.Resources["PrimaryFontItalic"] is OnPlatform<string> iOSAndroid))
                    return string.Empty;

                string value = string.Empty;
                if (iOSAndroid?.Platforms != null && iOSAndroid.Platforms.Count >= 2)
                {
                    if (Device.RuntimePlatform == Device.iOS)
                        value = (string)iOSAndroid.Platforms[0].Value;
                    else
                        value = (string)iOSAndroid.Platforms[1].Value;
                }
                return value;
            }
        }

        public static string PrimaryFontBold
        {
            get
            {
                // Same positional lookup as PrimaryFont, for the bold resource.
                if (!(Application.Current.Resources["PrimaryFontBold"] is OnPlatform<string> iOSAndroid))
                    return string.Empty;

                string value = string.Empty;
                if (iOSAndroid?.Platforms != null && iOSAndroid.Platforms.Count >= 2)
                {
                    if (Device.RuntimePlatform == Device.iOS)
                        value = (string)iOSAndroid.Platforms[0].Value;
                    else
                        value = (string)iOSAndroid.Platforms[1].Value;
                }
                return value;
            }
        }
    }
}
