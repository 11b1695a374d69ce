/*
 * Popup page that binds to its resolved view model and tints the fingerprint image with the view
 * model's warning color when verification is reported.
 */
using Autofac;
using ZalvoNia.Helpers;
using ZalvoNia.ViewModels.Popups;
using FFImageLoading.Transformations;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalvoNia.View.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FingerprintLoginPopup : PopupPage
    {
        private FingerprintLoginPopupViewModel vm;
        public FingerprintLoginPopup()
        {
            InitializeComponent();

            // The same instance serves as binding context and event source.
            BindingContext = vm = DI.Container.Resolve<FingerprintLoginPopupViewModel>();

            vm.OnVerified += () => 
            {
                fingerprintImage.Transformations.Add(new TintTransformation()
                {
                    EnableSolidColor = true, HexColor = vm.WarningColor
                });

                // The added tint shows only after the image reloads.
                fingerprintImage.ReloadImage();
                
            };
        }
    }
}
