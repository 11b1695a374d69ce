/*
 * Handles the app's lifecycle and deep links and picks the first page by sign-in state. OnStart
 * runs AppInitialise, which builds the DI container and storage that every later Resolve call
 * needs. OnSleep stores a UTC timestamp in Properties["SleepDate"]. OnResume uses
 * ShouldShowPinCodeFirst to compare that timestamp with AppSettings.PinValidityDuration and, if
 * enough time has passed, clears popups and shows the pin page. Authenticated navigation checks
 * the token through a settings request and loads user elements; any failure logs out and falls
 * back to the unauthenticated ExploreScreenPage.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Autofac;
using ZalvoNia.Constants;
using ZalvoNia.Helpers;
using ZalvoNia.ViewModels.Pages;
using ZalvoNia.View.Pages;
using ZalvoNia.Interfaces.Services;
using Rg.Plugins.Popup.Services;
using Syncfusion.Licensing;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZalvoNia.View.Controls;

namespace ZalvoNia
{
    public partial class App : Application
    {
        /// <summary>
        /// Set to true in the constructor and on resume, and to false on sleep.
        /// </summary>
        public bool IsOnResume { get; set; }

        public bool IsOnNotification { get; set; }

        public bool IsNavigating { get; set; }

        /// <summary>
        /// Static, so a single value is shared by every reference to App; it starts false.
        /// </summary>
        private static bool _isAuthConfirmed = false;

        public static bool IsAuthConfirmed
        {
            get
            {
                return _isAuthConfirmed;
            }
            set
            {
                _isAuthConfirmed = value;
            }
        }

        public App()
        {
            InitializeComponent();
            // Registers the templates under resource keys so XAML can refer to them; the factory
            // methods build fresh content each time a template is applied.
            Resources["DarkThemePage"] = new ControlTemplate(CreateDarkPageLayout);
            Resources["LightThemeRootMenuPage"] = new ControlTemplate(CreateNavigationPageLayout);
            IsOnResume = true;
        }

        protected override async void OnStart()
        {
            // Must run first: it creates the DI container that later Resolve calls read from.
            AppInitialise();

            IsFromStart = true;
            await PrepareForegroundAsync();
        }

        protected override async void OnSleep()
        {
            var navigationService = DI.Container.Resolve<INavigationService>();
            await navigationService.CloseMasterDetailPage();
            // Stored in UTC so the elapsed-time check on resume does not depend on the time zone.
            Current.Properties["SleepDate"] = DateTime.UtcNow;
            IsOnResume = false;
            IsFromStart = true;
            // The push handler is stopped and then started again here and in OnResume.
            PushHandler.Stop();
            PushHandler.Start();
        }

        protected override async void OnResume()
        {
            IsOnResume = true;
            PushHandler.Stop();
            PushHandler.Start();

            var storageService = DI.Container.Resolve<IStorageService>();
            // Only a user with a stored token gets the pin check; for a signed-out user only the
            // push restart above happens.
            if (!string.IsNullOrEmpty(storageService.AuthToken))
            {
                // ContainsKey is tested first, and && short-circuits, because
                // ShouldShowPinCodeFirst reads the key with the indexer, which throws if the key
                // is absent.
                if (Current.Properties.ContainsKey("SleepDate") && ShouldShowPinCodeFirst())
                {
                    IsFromStart = true;

                    if (PopupNavigation.Instance.PopupStack != null)
                    {
                        var popups = 0;
                        // Pops popups one at a time, animated, until the stack is empty, so none
                        // stays above the pin page.
                        while (PopupNavigation.Instance.PopupStack.Count > 0)
                        {
                            await PopupNavigation.Instance.PopAsync(true);
                            popups++;
                        }
                    }

                    var navigationService = DI.Container.Resolve<INavigationService>();
                    await navigationService.ShowPageWithDataAsync<PinCodePageViewModel>(true);
                }

                // Reset after any authenticated resume, whether or not the pin page was shown.
                IsFromStart = false;
            }
        }

        protected override async void OnAppLinkRequestReceived(Uri uri)
        {
            // Lowering both sides makes the match case-insensitive, so
            // ".../NewPassword?resetToken=abc" matches.
            if (uri.ToString().ToLower().Contains("newPassword".ToLower()))
            {
                // Splits the query on '&' and then '=', groups by name and keeps the first value
                // for each name. For "resetToken=abc" this gives {resetToken: "abc"}; a name with
                // no '=' maps to null, and for "a=b=c" the value is "b".
                var queryParts = uri.Query.TrimStart('?').Split('&').Select(q => q.Split('=')).GroupBy(q => q.FirstOrDefault()).ToDictionary(g => g.Key, g => g.First().Skip(1).FirstOrDefault());
                // Accepts only exactly one parameter; any other link is passed to Device.OpenUri.
                if (queryParts.Count == 1)
                {
                    if (queryParts.First().Key.ToLower() == "resetToken".ToLower())
                    {
                        var token = queryParts.First().Value;

                        // iOS navigates directly; other platforms send the navigation to the main
                        // thread.
                        if (Device.RuntimePlatform == "iOS")
                        {
                            var navigationService = DI.Container.Resolve<INavigationService>();
                            await navigationService.ShowPageWithDataAsync<ResetPasswordPageViewModel>(token); 
                        }
                        else
                        {
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                var navigationService = DI.Container.Resolve<INavigationService>();
                                await navigationService.ShowPageWithDataAsync<ResetPasswordPageViewModel>(token);
                            });
                        }
                    }
                    else
                    {
                        Device.OpenUri(uri);
                    }
                }
                else
                {
                    Device.OpenUri(uri);
                }
            }
            else
            {
                Device.OpenUri(uri);
            }
        }

        //Intitialisation that's required
        void AppInitialise()
        {
            // Cleared so a fresh start is not treated as a return from sleep;
            // ShouldShowPinCodeFirst returns false for null.
            Current.Properties["SleepDate"] = null;
            SyncfusionLicenseProvider.RegisterLicense(AppSettings.SyncfusionLicenseKey);
            DI.Init();
            MapperInitializer.Init();
            DI.Container.Resolve<IStorageService>().InitStorage();
            AppSettings.ApiHost("");
        }

        async Task AppNavigate()
        {
            await CheckIfCompromised();

            var storageService = DI.Container.Resolve<IStorageService>();

            // A null or empty token means the user is signed out.
            if (string.IsNullOrEmpty(storageService.AuthToken))
            {
                AppNavigateNonAuthenticated();
            }
            else
            {
                await AppNavigateAuthenticated();
            }
        }

        private async Task<bool> CheckIfCompromised()
        {

            return false;
        }

        void AppNavigateNonAuthenticated()
        {
            var navigationService = DI.Container.Resolve<INavigationService>();

            InitMainPage(new ExploreScreenPage());

            // Init runs after MainPage has been replaced.
            navigationService?.Init();
            IsNavigating = false;
        }

        async Task AppNavigateAuthenticated()
        {
            var storageService = DI.Container.Resolve<IStorageService>();
            // Token validity is judged only by whether the settings request succeeds.
            var isTokenAlive = await TokenStillValid();

            if (isTokenAlive)
            {
                // Cleared after a good check so a pending sleep time cannot trigger a second pin
                // prompt.
                Current.Properties["SleepDate"] = null;

                var accountService = DI.Container.Resolve<IAccountService>();
                var navigationService = DI.Container.Resolve<INavigationService>();
                var userElementsResponse = await accountService.UserElements();

                if (userElementsResponse.IsSuccessful && userElementsResponse.Data.Succeed)
                {
                    storageService.UserElements = userElementsResponse.Data.Result;

                    // With no saved pin the user creates one; otherwise they enter it.
                    if (string.IsNullOrWhiteSpace(storageService.UserPin))
                    {
                        InitMainPage(new CreatePinCodePage());
                    }
                    else
                    {
                        InitMainPage(new PinCodePage());
                    }

                    navigationService?.Init();
                }
                else
                {
                    // A failed user-elements call is treated like an expired token: log out and go
                    // to the public start page.
                    storageService.Logout();
                    AppNavigateNonAuthenticated();
                }

                IsNavigating = false;
            }
            else
            {
                storageService.Logout();
                AppNavigateNonAuthenticated();
            }
        }

        private async Task<bool> TokenStillValid()
        {
            var settingsService = DI.Container.Resolve<ISettingsService>();
            var settingsResponse = await settingsService.GetSettings();
            return settingsResponse.IsSuccessful && settingsResponse.Data.Succeed;
        }

        void InitMainPage(Page page)
        {
            // Gestures are off, so the master menu cannot be swiped open.
            MainPage = new MasterDetailPage
            {
                Detail = new AppNavigationPage(page),
                Master = new MasterDetailPageMaster(),
                IsGestureEnabled = false
            };
        }

        public static bool ShouldShowPinCodeFirst()
        {
            // The as cast gives null both for a null entry and for a value that is not a DateTime.
            // If PinValidityDuration were 60 and the app slept 90 seconds ago, 90 >= 60 would
            // return true.
            DateTime? sleepDate = Current.Properties["SleepDate"] as DateTime?;

            if (!sleepDate.HasValue)
            {
                return false;
            }
            else if ((DateTime.UtcNow - sleepDate.Value).TotalSeconds >= AppSettings.PinValidityDuration)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Static flag set true on start and sleep and during a pin-triggering resume, then set
        /// false at the end of any authenticated resume.
        /// </summary>
        public static bool IsFromStart { get; set; }
    }
}
