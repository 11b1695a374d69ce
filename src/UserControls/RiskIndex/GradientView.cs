/*
 * Keeps the start and end colors of a gradient as two-way bindable properties on a ContentView.
 * The class only stores and returns these colors, so whatever paints the gradient has to read
 * StartColor and EndColor.
 */
namespace ZalvoNia.UserControls.RiskIndex
{
    /// <summary>
    /// Custom view for gradient color
    /// </summary>
    public class GradientView : Xamarin.Forms.ContentView
    {
        /// <summary>
        /// Gradient startcolor property
        /// </summary>
        public static readonly Xamarin.Forms.BindableProperty StartColorProperty = Xamarin.Forms.BindableProperty.Create(
          "StartColor", typeof(Xamarin.Forms.Color), typeof(GradientView), null, Xamarin.Forms.BindingMode.TwoWay);

        /// <summary>
        /// Gradient Endcolor property
        /// </summary>
        public static readonly Xamarin.Forms.BindableProperty EndColorProperty =
            Xamarin.Forms.BindableProperty.Create("EndColor", typeof(Xamarin.Forms.Color), typeof(GradientView), null, Xamarin.Forms.BindingMode.TwoWay);

        /// <summary>
        /// Gradient Start color
        /// </summary>
        public Xamarin.Forms.Color StartColor
        {
            get
            {
                // GetValue returns object, so the stored value is cast back to Color here.
                return (Xamarin.Forms.Color)GetValue(StartColorProperty);
            }
            set
            {
                // Going through SetValue lets bindings and property-change listeners see the new
                // start color. Because the mode is TwoWay, the value also flows back to the bound
                // source.
                SetValue(StartColorProperty, value);
            }
        }

        /// <summary>
        /// Gradient End color
        /// </summary>
        public Xamarin.Forms.Color EndColor
        {
            get
            {
                return (Xamarin.Forms.Color)GetValue(EndColorProperty);
            }
            set
            {

                // As with StartColor, the end color is set through the bindable property, so bound
                // sources get the update too.
                SetValue(EndColorProperty, value);
            }
        }
    }
}
