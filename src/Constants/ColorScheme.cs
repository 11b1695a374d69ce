/*
 * Fixed hex color strings in #rrggbb form, independent of the theme resources read by AppTheme.
 */
namespace ZalvoNia.Constants
{
    public static class ColorScheme
    {
        public const string ColorSuspicious = "#f39c12";
        public const string ColorMain = "#e74c3c";
        public const string ColorFile = "#2ecc71";
        public const string ColorMute = "#e67e22";
        public const string ColorExclamation = "#9b59b6";
    }
}
