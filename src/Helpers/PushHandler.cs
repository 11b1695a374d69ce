/*
 * Keeps the pending push notification in the storage service and decides when and how to act on
 * it. PushAction does nothing unless authentication is confirmed and a notification is stored.
 * HandlePushDisplay then holds back during platform start-up conditions, asks the user when
 * resuming, and passes control to NavigateOnPush on the main thread. NavigateOnPush maps the
 * notification's Page key to a menu key and a view model, and discards unknown keys.
 */
using Autofac;
using ZalvoNia.Interfaces.Services;
using ZalvoNia.Models;
using ZalvoNia.Services;
using ZalvoNia.View.Pages;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace ZalvoNia.Helpers
{
    public static class PushHandler
    {
        /// <summary>
        /// Set by HandlePinCodeNotification; it is true only when a notification arrived while the
        /// PIN code page was current.
        /// </summary>
        public static bool GotNotificationDuringPinCode { get; set; } = false;

        /// <summary>
        /// Because the async lambda is typed as an Action, callers get no task to await, and
        /// navigation completes after the call returns.
        /// </summary>
        public static System.Action<bool> PushAction = async (isResume) => {
            if (App.IsAuthConfirmed && PushData != null)
            {
                await HandlePushDisplay(isResume);
            }
        };

        public static void Start() {
        }

        public static void Stop() {
        }

        public static bool HasPushNotification
        {
            get => PushData != null;
        }

        /// <summary>
        /// This is for User to come back after canceling the Pin Code Page
        /// </summary>
        public static void HandlePinCodeNotification()
        {
            if (NavigationService.CurrentPage is PinCodePage)
            {
                GotNotificationDuringPinCode = true;
            }
            else
            {
                GotNotificationDuringPinCode = false;
            }       
        }

        public static App MyApp => Application.Current as App;

        public static bool IsOnResume => (Application.Current as App).IsOnResume;

        /// <summary>
        /// Backed by the storage service's CurrentNotification, so PushData and the slot
        /// NavigateOnPush clears are the same value. Each access resolves the service from the
        /// container.
        /// </summary>
        public static NotificationModel PushData
        {
            get => GetStorageService.CurrentNotification;
            set => GetStorageService.CurrentNotification = value;
        }

        static IStorageService GetStorageService => DI.Container.Resolve<IStorageService>();
        static INavigationService GetNavigationService => DI.Container.Resolve<INavigationService>();

        public static async Task HandlePushDisplay(bool isResume)
        {
            // Nothing happens on iOS while the PIN code should be shown first, or on Android while
            // IsFromStart is set. In both cases PushData stays stored.
            if (Device.RuntimePlatform == Device.iOS)
            {
                if (App.ShouldShowPinCodeFirst()) {
                    return;
                }
            }
            else if (Device.RuntimePlatform == Device.Android)
            {
                if (App.IsFromStart)
                {
                    return;
                }
            }

            if (isResume)
            {
                var dialogService = DI.Container.Resolve<IDialogService>();
                // An Android notification with neither title nor message has nothing to show, so
                // it navigates at once. Otherwise the user chooses View or Close, and Close leaves
                // PushData stored.
                if (Device.RuntimePlatform == Device.Android && string.IsNullOrWhiteSpace(PushData.Message) && string.IsNullOrWhiteSpace(PushData.Title)) {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await NavigateOnPush();
                    });
                }
                else if (await dialogService.Confirm(PushData.Message, "View", "Close", PushData.Title))
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await NavigateOnPush();
                    });
                }
            }
            else
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await NavigateOnPush();
                });
            }
        }

        /// <summary>
        /// Both Incident_ById and Incidents_AssignTo lead to the incidents page, and
        /// ThreatIntelligence_GetThreatLevel leads to the threat alert page. CurrentMenu is stored
        /// before each navigation.
        /// </summary>
        async static Task NavigateOnPush()
        {
            // If no more push notifications
            if (PushData == null)
            {
                return;
            }

            var storageService = DI.Container.Resolve<IStorageService>();
            var navigationService = DI.Container.Resolve<INavigationService>();
            
            // Go to Menu -> Incidents
            if(PushData.Page == "Incident_ById") {
                storageService.CurrentMenu = "ColorStateOfIncidents";
                await navigationService.ShowPageAsync(typeof(ViewModels.Pages.IncidentsMainPageViewModel), menuEnabled: true);
            }

            // Go to Menu -> Threat Alert
            else if (PushData.Page == "ThreatIntelligence_GetThreatLevel")
            {
                storageService.CurrentMenu = "ColorStateOfThreatAlert";
                await navigationService.ShowPageAsync(typeof(ViewModels.Pages.ThreatAlertPageViewModel), menuEnabled: true);
            }

            // Go to Menu -> Incidents
            else if (PushData.Page == "Incidents_AssignTo")
            {
                storageService.CurrentMenu = "ColorStateOfIncidents";
                await navigationService.ShowPageAsync(typeof(ViewModels.Pages.IncidentsMainPageViewModel), menuEnabled: true);
            }

            // Wrong push object, erase it
            else
            {
                // An unknown Page value is cleared so it is not handled again. The early return
                // leaves IsOnNotification unchanged.
                storageService.CurrentNotification = null;
                return;
            }

            // Notification has been handled
            (Application.Current as App).IsOnNotification = false;
        }
    }
}
