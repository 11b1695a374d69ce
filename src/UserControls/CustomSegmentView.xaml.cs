/*
 * Renders one segment whose icon tint follows its view model's selection state, and supplies an
 * image control that picks its file by platform. CustomSegmentView applies the tint once after the
 * XAML loads and again whenever the view model raises OnSelected. FFImageControl turns a bound
 * resource id into an .svg source on iOS and a .png source elsewhere.
 */
using ZalvoNia.ViewModels.UserControls;
using FFImageLoading.Svg.Forms;
using FFImageLoading.Transformations;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalvoNia.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomSegmentView : Grid
    {
        public CustomSegmentViewModel ViewModel { get; set; }

        public CustomSegmentView(CustomSegmentViewModel vm)
        {
            // BindingContext and ViewModel share one instance, so the XAML bindings and the tint
            // logic read the same state.
            BindingContext = ViewModel = vm;
            InitializeComponent();

            // Runs after InitializeComponent because it uses iconImage, which the XAML creates.
            handleTransformation();

            this.ViewModel.OnSelected += () =>
            {
                handleTransformation();
            };
        }

        void handleTransformation()
        {
            if (ViewModel.IsSelected)
            {
                // The solid-color tint paints the icon in SelectedColor.
                this.iconImage.Transformations.Add(new TintTransformation()
                {
                    EnableSolidColor = true,
                    HexColor = ViewModel.SelectedColor
                });

                // ReloadImage is called so the changed transformations show on the image.
                this.iconImage.ReloadImage();
            }
            else
            {
                if (ViewModel.EnableUnselectedTint)
                {
                    this.iconImage.Transformations.Add(new TintTransformation()
                    {
                        EnableSolidColor = true,
                        HexColor = ViewModel.UnselectedColor
                    });
                }
                else
                {
                    // With no unselected tint, clearing the list shows the icon in its own colors.
                    this.iconImage.Transformations.Clear();
                }

                this.iconImage.ReloadImage();
            }
        }
    }

    public class FFImageControl : SvgCachedImage
    {
        #region ResourceIdProperty

        public static readonly BindableProperty ResourceIdProperty =
                BindableProperty.Create(
                    "ResourceId",
                    typeof(string), typeof(FFImageControl), null,
                    BindingMode.OneWay, null, HandleBindingPropertyChangedDelegate);

        public string ResourceId
        {
            get { return (string)GetValue(ResourceIdProperty); }
            set { SetValue(ResourceIdProperty, value); }
        }

        static void HandleBindingPropertyChangedDelegate(BindableObject bindable, object oldValue, object newValue)
        {
            var resourceId = newValue as string;
            var imageControl = bindable as FFImageControl;

            // For a resource id "home", the source becomes "home.svg" on iOS and "home.png" on
            // every other platform.
            if (Device.RuntimePlatform == "iOS")
            {
                imageControl.Source = resourceId + ".svg";

            }
            else
            {
                imageControl.Source = resourceId + ".png";
            }
        }

        #endregion

    }
}
