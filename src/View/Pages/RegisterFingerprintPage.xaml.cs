/*
 * Builds the fingerprint registration page: it takes its view model from the Autofac container as
 * binding context, and tints the fingerprint image with the view model's warning color whenever
 * the view model raises OnVerified.
 */
using Autofac;
using ZalvoNia.ViewModels.Pages;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZalvoNia.Resources;
using ZalvoNia.Helpers;
using FFImageLoading.Transformations;

namespace ZalvoNia.View.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegisterFingerprintPage : ContentPage
    {
        public RegisterFingerprintPage()
        {
            InitializeComponent();
            var vm = DI.Container.Resolve<RegisterFingerprintPageViewModel>();
            BindingContext = vm;
            vm.OnVerified += () => {
                // With EnableSolidColor, the tint fills the image's opaque pixels with HexColor.
                // ReloadImage makes the newly added transformation apply to the image that is
                // already shown.
                fingerprintLogo.Transformations.Add(new TintTransformation { EnableSolidColor = true, HexColor = vm.WarningColor });
                fingerprintLogo.ReloadImage();
            };
        }
    }
}
