using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZalvoNia.Helpers;
using ZalvoNia.Helpers.StaticData;
using static ZalvoNia.Helpers.StaticData.StaticConstantHelper;
using Plugin.Settings;
using ZalvoNia.Helpers.Handlers;

namespace ZalvoNia.View.Pages
{
    public partial class MasterDetailPageMaster : ContentPage
    {
        public MasterDetailPageMaster()
        {
            InitializeComponent();

        }
    }
}
