/*
 * Abstract base for pages with a combo box of six top-level destinations, each pairing a localized
 * label with a view model type. Selecting an entry through CurrentPage asks the navigation service
 * to show that entry's page, except on the very first assignment, which only records the
 * selection. Subclasses get the navigation, dialog and storage services.
 */
using ZalvoNia.Interfaces.Services;
using System.Collections.Generic;
using ZalvoNia.Resources;
using Xamarin.Forms;
using PropertyChanged;


using Plugin.InputKit.Shared.Controls;
using ZalvoNia.ViewModels.UserControls;
using ZalvoNia.Customs;
using ZalvoNia.ViewModels.Pages.Base;
using ZalvoNia.Enums;
using ZalvoNia.Models;

namespace ZalvoNia.ViewModels.Pages.Base
{
    public abstract class ComboBoxNavigationViewModel : BasePageViewModel
    {
        protected readonly INavigationService _navigationService;
        protected readonly IDialogService _dialogService;
        protected readonly IStorageService _storageService;

        private ComboOptionViewModel _currentPage;
        public ComboOptionViewModel CurrentPage
        {
            get => _currentPage;
            set
            {
                // Captured before the assignment, so when no page was selected yet the new value
                // is stored without navigating, and an initial selection causes no page change.
                bool hasType = (_currentPage != null);

                // Setting the same option again does nothing.
                if (_currentPage != value)
                {
                    _currentPage = value;


                    if (hasType)
                    {
                     
                        // For example, choosing the Risk_Index option passes
                        // typeof(RiskIndexPageViewModel) to ShowPageAsync.
                        var pageType = value.VMType;
                      
                            _navigationService.ShowPageAsync(pageType ,true);

                    }

                }
            }
        }

        public string NavigationTitle { get; } = StringResources.ZalvoNia;
        public string NavigationImage { get; }= "OdysseyLogo.png";
        public List<ComboOptionViewModel> ComboBoxPages { get; } = new List<ComboOptionViewModel>();

        protected bool IsReady = false;

        public ComboBoxNavigationViewModel(
            INavigationService navigationService,
            IDialogService dialogService,
            IStorageService storageService)
        {
            this._navigationService = navigationService;
            this._dialogService = dialogService;
            this._storageService = storageService;

            // The options appear in the list in the order they are added here.
            ComboBoxPages.Add(new ComboOptionViewModel(StringResources.Alerts, typeof(AlertsMainPageViewModel)));
            ComboBoxPages.Add(new ComboOptionViewModel(StringResources.Incidents, typeof(IncidentsMainPageViewModel)));
            ComboBoxPages.Add(new ComboOptionViewModel(StringResources.Threat_Intelligence, typeof(ThreatIntelligencePageViewModel)));
            ComboBoxPages.Add(new ComboOptionViewModel(StringResources.Threat_Alert, typeof(ThreatAlertPageViewModel)));
            ComboBoxPages.Add(new ComboOptionViewModel(StringResources.Risk_Index, typeof(RiskIndexPageViewModel)));
            ComboBoxPages.Add(new ComboOptionViewModel(StringResources.Incidents_Funnel, typeof(IncidentsFunnelPageViewModel)));
        }
    }
}
