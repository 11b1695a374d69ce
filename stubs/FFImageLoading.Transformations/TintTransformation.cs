// Stand-in for FFImageLoading.Transformations (not served here): TintTransformation keeps the tint that the
// XAML and code set; nothing is drawn, so it changes no pixels.
using FFImageLoading.Work;

namespace FFImageLoading.Transformations
{
    public class TintTransformation : ITransformation
    {
        /// <summary>The tint as hex digits, "RRGGBB" or "AARRGGBB", with or without a leading "#".</summary>
        public string HexColor { get; set; }

        /// <summary>True: the image becomes one solid colour; false: the tint blends with it.</summary>
        public bool EnableSolidColor { get; set; }

        public string Key => $"TintTransformation,{HexColor},{EnableSolidColor}";
    }
}
