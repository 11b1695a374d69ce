/*
 * Loads the main master-detail page from compiled XAML, then binds it to a view model resolved
 * from the Autofac container.
 */
using Autofac;
using ZalvoNia.Helpers;
using ZalvoNia.View.Pages;
using ZalvoNia.ViewModels.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalvoNia.View.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MasterDetailPageMain : MasterDetailPage
    {
        public MasterDetailPageMain()
        {
            InitializeComponent();
            // Set after InitializeComponent, so the XAML bindings resolve against this view model.
            BindingContext = DI.Container.Resolve<MasterDetailPageViewModel>();
        }
    }
}
