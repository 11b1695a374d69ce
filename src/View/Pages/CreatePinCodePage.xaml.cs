/*
 * Code-behind for a Xamarin.Forms page that builds its compiled XAML layout, then binds it to a
 * view model resolved from the Autofac container.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using ZalvoNia.Helpers;
using ZalvoNia.ViewModels.Pages;

using Autofac;

namespace ZalvoNia.View.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreatePinCodePage : ContentPage
    {
        public CreatePinCodePage()
        {
            InitializeComponent();

            // Bindings declared in the XAML read their values from this resolved view model.
            BindingContext = DI.Container.Resolve<CreatePinCodePageViewModel>();
        }
    }
}
