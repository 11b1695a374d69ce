/*
 * Builds the PIN code page from its compiled XAML and binds it to a view model taken from the
 * dependency container.
 */
using Autofac;
using ZalvoNia.Helpers;
using ZalvoNia.ViewModels.Pages;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalvoNia.View.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PinCodePage
    {
        public PinCodePage()
        {
            InitializeComponent();

            // Whether each page gets its own view model depends on how the container registers it.
            BindingContext = DI.Container.Resolve<PinCodePageViewModel>();
        }
    }
}
