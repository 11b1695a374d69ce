/*
 * Builds the Face ID registration page from compiled XAML and binds it to a container-resolved
 * view model.
 */
using Autofac;
using ZalvoNia.Helpers;
using ZalvoNia.ViewModels.Pages;
using Xamarin.Forms.Xaml;

namespace ZalvoNia.View.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegisterFaceIdPage
    {
        public RegisterFaceIdPage()
        {
            InitializeComponent();
            // The view model and its dependencies come from the shared Autofac container rather
            // than being constructed here.
            BindingContext = DI.Container.Resolve<RegisterFaceIdPageViewModel>();
        }
    }
}
