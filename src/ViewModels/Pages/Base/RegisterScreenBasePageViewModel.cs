/*
 * Base view model for the registration screens that routes between numbered steps and records
 * biometric choices. The current step and the AccountRegisterBM being filled are static, so every
 * registration view model shares one step counter and one registration model for the life of the
 * process. handleNavigation stores the step, then shows that step's page through the
 * INavigationService resolved from the DI container. Step 4 asks the fingerprint plugin whether
 * biometric authentication exists and which kind it is before picking a page. SetAuthBool writes
 * the chosen biometric flags to the IStorageService from the container.
 */
using ZalvoNia.Interfaces.Services;
using System.Threading.Tasks;
using Autofac;
using ZalvoNia.Helpers;
using ZalvoNia.View.Popups;
using Rg.Plugins.Popup.Services;
using ZalvoNia.ViewModels.Popups;
using ZalvoNia.Enums;
using ZalvoNia.View.Pages;
using ZalvoNia.Models;
using ZalvoNia.ViewModels.Pages;
using ZalvoNia.Resources;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;

namespace ZalvoNia.ViewModels.Pages.Base
{
    public class RegisterScreenBasePageViewModel : BasePageViewModel
    {
        /// <summary>
        /// Starts at 1. handleNavigation overwrites it before switching, so a step outside 1 to 5
        /// is still recorded, although no page is shown for it.
        /// </summary>
        public static int CurrentRegistrationStep { get; set; } = 1;
        /// <summary>
        /// One shared instance that the registration pages fill in between steps; it is never
        /// replaced here.
        /// </summary>
        public static AccountRegisterBM MasterRegisterBM = new AccountRegisterBM();

        public override Task OnAppearing()
        {
            return base.OnAppearing();
        }

        public async Task handleNavigation(int registrationStep)
        {
            INavigationService navigationService = DI.Container.Resolve<INavigationService>();

            CurrentRegistrationStep = registrationStep;

            switch (registrationStep)
            {
                case 1:
                    await navigationService.ShowPageAsync(typeof(RegisterProfilePageViewModel), false);
                    break;
                case 2:
                    await navigationService.ShowPageAsync(typeof(RegisterScreenPageViewModel), false);
                    break;
                case 3:
                    await navigationService.ShowPageAsync(typeof(RegisterPinCodePageViewModel), false);
                    break;
                case 4:
                    // With no available biometric authentication the biometric pages are skipped
                    // and the user lands on ExploreScreen, as in step 5. Otherwise, a Fingerprint
                    // type gets the fingerprint page, and any other reported type, including None,
                    // gets the Face ID page.
                    var hardwareAuthExist = await IsHardwareAuthExist();

                    if (hardwareAuthExist)
                    {
                        if(await IsFingerprintAvailable())
                        {
                            await navigationService.ShowPageAsync(typeof(RegisterFingerprintPageViewModel), false);

                        }
                        else
                        {
                            await navigationService.ShowPageAsync(typeof(RegisterFaceIdPageViewModel), false);

                        }
                    }
                    else
                    {
                        await navigationService.ShowPageAsync(typeof(ExploreScreenPageViewModel), false);

                    }
                    break;
                case 5:
                    await navigationService.ShowPageAsync(typeof(ExploreScreenPageViewModel), false);
                    break;
            }
        }

        private async Task<bool> IsHardwareAuthExist()
        {
            // Calls IsAvailableAsync with no argument, so alternative authentication is not
            // allowed here, unlike the profile page's check, which passes true.
            return await CrossFingerprint.Current.IsAvailableAsync();
        }

        private async Task<bool> IsFingerprintAvailable()
        {
            return await CrossFingerprint.Current.GetAuthenticationTypeAsync() == AuthenticationType.Fingerprint;
        }

        /// <summary>
        /// Both flags default to false, so a call with no arguments turns both off. Each call
        /// overwrites both stored values, so a flag that is not passed is reset to false.
        /// </summary>
        public void SetAuthBool(bool isFaceId = false, bool isFingerprint = false)
        {
            IStorageService storageService = DI.Container.Resolve<IStorageService>();

            storageService.FaceIdEnabled = isFaceId;
            storageService.FingerprintEnabled = isFingerprint;
        }
    }
}
