using ZalvoNia.Helpers;
using ZalvoNia.ViewModels.Pages;
using Autofac;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalvoNia.View.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MasterDetailPageMaster : ContentPage
    {
        private MasterDetailPageMasterViewModel viewModel;

        public MasterDetailPageMaster()
        {
            InitializeComponent();
            BindingContext = viewModel = DI.Container.Resolve<MasterDetailPageMasterViewModel>();
        }
    }
}
