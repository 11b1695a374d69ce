/*
 * Base view model for risk index pages, adding chart colors from AppTheme and a row whose height
 * depends on a stored auth token. GotoRiskIndex records a menu marker in storage and then
 * navigates to the risk index page.
 */
using ZalvoNia.View.Popups;
using ZalvoNia.Interfaces.Services;
using Rg.Plugins.Popup.Services;
using System.Threading.Tasks;
using ZalvoNia.View.Pages;
using Xamarin.Forms;
using ZalvoNia.Constants;

namespace ZalvoNia.ViewModels.Pages.Base
{
    public class RiskIndexBasePageViewModel : BaseNavigationPageViewModel
    {
        /// <summary>
        /// Severity colors are read from AppTheme on every access.
        /// </summary>
        protected Color _colorLow => AppTheme.ChartColorInformative;
        protected Color _colorMedium => AppTheme.ChartColorMedium;
        protected Color _colorHigh => AppTheme.ChartColorHigh;
        protected Color _colorCritical => AppTheme.ChartColorCritical;

        public Color ColorAssignment => AppTheme.PaletteColor3;
        public Color ColorFinalReview => AppTheme.PaletteColor4;
        public Color ColorClose => AppTheme.PaletteColor1;

        /// <summary>
        /// A new list on each read, ordered low, medium, high, critical.
        /// </summary>
        public System.Collections.Generic.List<Color> Colors_AlertResponsiveness => new System.Collections.Generic.List<Color> { _colorLow, _colorMedium, _colorHigh, _colorCritical };

        public GridLength RiskindexRowHeight
        {
            get
            {
                // The row is 40 high when an auth token is stored and collapses to 0 when the
                // token is null, empty or whitespace.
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
            // CurrentMenu is set before navigating, so it already holds the new value when the
            // page is shown.
            _storageService.CurrentMenu = "ColorStateOfRiskIndex";
            await _navigationService.ShowPageAsync(typeof(RiskIndexPageViewModel), true);
        }
    }
}
