/*
 * Base view model for pages with a navigation bar, holding the navigation, dialog and storage
 * services for subclasses. IsMainPage decides whether the bar's single PageCommand opens the
 * master-detail menu or closes the current page. The bar height depends on the platform and on a
 * notch flag read from a dependency service.
 */
using ZalvoNia.Interfaces;
using ZalvoNia.Interfaces.Services;
using Xamarin.Forms;
using System.Windows.Input;
using ZalvoNia.Constants;
using PropertyChanged;
using Plugin.InputKit.Shared.Controls;
using ZalvoNia.Customs;
using ZalvoNia.ViewModels.UserControls;
using ZalvoNia.Resources;
using ZalvoNia.Models;
using System;
using FFImageLoading.Svg.Forms;
using ZalvoNia.Helpers;

namespace ZalvoNia.ViewModels.Pages.Base
{
    public class BaseNavigationPageViewModel : BasePageViewModel
    {
        public readonly INavigationService _navigationService;
        public readonly IDialogService _dialogService;
        public readonly IStorageService _storageService;

        private bool _isMainPage = true;
        public bool IsMainPage
        {
            get => _isMainPage;
            set
            {
                _isMainPage = value;
                RaisePropertyChanged(() => IsMainPage);
            }
        }

        /// <summary>
        /// Inverse of IsMainPage, computed on each read.
        /// </summary>
        public bool IsSubPage
        {
            get => !IsMainPage;
        }

        private string _pageTitle = String.Empty;
        public string PageTitle
        {
            get => _pageTitle;
            set
            {
                _pageTitle = value;
                RaisePropertyChanged(() => PageTitle);
            }
        }

        private bool _pageIsReady = false;
        public bool PageIsReady
        {
            get => _pageIsReady;
            set
            {
                _pageIsReady = value;
                RaisePropertyChanged(() => PageIsReady);
            }
        }

        public ICommand PageCommand
        {
            get
            {
                // Main pages get the menu command and sub-pages get the back command, chosen at
                // the moment the binding reads this property.
                if (IsMainPage)
                    return OpenMenuCommand;

                return BackMenuCommand;
            }
        }

        public GridLength NavBarHeight
        {
            get
            {
                // Notched iOS devices get 95 units and every other device gets 65; because &&
                // stops early, the dependency service is queried only on iOS.
                if (Device.RuntimePlatform == "iOS" && DependencyService.Get<IPlatformInfo>().IsNotched)
                    return new GridLength(95);

                return new GridLength(65);
            }
        }

        #region COMMANDS
        /// <summary>
        /// Each read builds a new Command instance.
        /// </summary>
        public ICommand OpenMenuCommand { get => new Command(OpenMenu); }
        public ICommand BackMenuCommand { get => new Command(BackMenu); }
        #endregion

        public BaseNavigationPageViewModel(
            INavigationService navigationService,
            IDialogService dialogService,
            IStorageService storageService)
        {
            this._navigationService = navigationService;
            this._dialogService = dialogService;
            this._storageService = storageService;
        }

        void OpenMenu()
        {
            this._navigationService.OpenMasterDetailPage();
        }

        /// <summary>
        /// Declared async void so it can be passed to Command as an Action.
        /// </summary>
        async void BackMenu()
        {
           await this._navigationService.ClosePageAsync(true);
        }
    }
}
