using ZalvoNia.ViewModels.Pages;
using Xamarin.Forms;
using ZalvoNia.Helpers;
using Autofac;
using Xamarin.Forms.Xaml;

namespace ZalvoNia.View.Pages
{
    /// <summary>
    ///     Represents the Xamarin Form's Page based class showing the incidents chart.
    /// </summary>
    public partial class NewTestPage2 : ContentPage
    {
        private NewTestPage2ViewModel viewModel;

        public NewTestPage2()
        {
            BindingContext = viewModel = DI.Container.Resolve<NewTestPage2ViewModel>();
            InitializeComponent();
        }
    }
}
