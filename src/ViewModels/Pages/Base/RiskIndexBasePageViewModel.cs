using ZalvoNia.View.Popups;
using ZalvoNia.Interfaces.Services;
using Rg.Plugins.Popup.Services;
using System.Threading.Tasks;
using ZalvoNia.View.Pages;
using Xamarin.Forms;

namespace ZalvoNia.ViewModels.Pages.Base
{
    public class RiskIndexBasePageViewModel : BaseNavigationPageViewModel
    {
        public GridLength RiskindexRowHeight
        {
            get
            {
                if (!string.IsNullOrWhiteSpace( _storageService.AuthToken))
                {
                    return new GridLength(40);
                }

                return new GridLength(0);
            }
        }

        public RiskIndexBasePageViewModel(
            INavigationService navigationService,
            IDialogService dialogService,
            IStorageService storageService) : 
            base(navigationService, dialogService, storageService)
        {
            
        }

        public async Task GotoRiskIndex()
        {
            _storageService.CurrentMenu = "ColorStateOfRiskIndex";
            await _navigationService.ShowPageAsync(typeof(RiskIndexPageViewModel), true);
        }
    }
}
