/*
 * Builds transparent, vertically centred, aspect-fit images for use as buttons: either a plain
 * Xamarin.Forms Image or a cached SVG image tinted to one colour.
 */
using ZalvoNia.Models;
using ZalvoNia.Resources;
using ZalvoNia.Extensions;
using Transformation = FFImageLoading.Transformations;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using Xamarin.Forms;

namespace ZalvoNia.Helpers
{
    public static class UtilityHelper
    {
        public static Image ReturnImageButton(string resource) {
            return new Image {
                Source = resource,
                BackgroundColor = System.Drawing.Color.Transparent,
                VerticalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFit
            };
        }
        public static SvgCachedImage ReturnSVGImageButton(string resource, string tintHex) {
            // EnableSolidColor makes the tint replace the image's colours with tintHex rather than
            // blend with them, so any SVG renders in a single colour.
            var tint = new Transformation.TintTransformation {
                HexColor = tintHex,
                EnableSolidColor = true
            };
            return new SvgCachedImage {
                Source = resource,
                BackgroundColor = System.Drawing.Color.Transparent,
                VerticalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFit,
                Transformations = {
                    tint
                }

            };
        }
    }
}
