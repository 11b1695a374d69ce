/*
 * Recolors an image control through a bindable hex color string. Each time HexColor changes, the
 * change handler adds a solid-color tint transformation built from the new value to the control's
 * transformation list. It then reloads the image so the tint is drawn.
 */
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using FFImageLoading.Work;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;

namespace ZalvoNia.View.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SeverityImageControl : UserControls.FFImageControl
    {
        public SeverityImageControl()
        {
            InitializeComponent();
        }

        public static readonly BindableProperty HexColorProperty = BindableProperty.Create("HexColor",typeof(string),typeof(SeverityImageControl),null,propertyChanged:PropertyChanged,defaultBindingMode:BindingMode.OneWay);

        public string HexColor
        {
            get => (string)GetValue(HexColorProperty);
            set => SetValue(HexColorProperty, value);
        }

        /// <summary>
        /// Runs after the stored value changes. newValue becomes the tint's hex color, and it is
        /// null when the new value is not a string.
        /// </summary>
        private static void PropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as SeverityImageControl;
            control.Transformations.Add(new TintTransformation()
            {
                EnableSolidColor = true,
                HexColor = newValue as string
            });
            
            control.ReloadImage();
        }
    }
}
