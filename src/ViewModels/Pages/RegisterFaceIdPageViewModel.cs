/*
 * Backs the screen where the user opts in to face login. The constructor sets the auth type to Pin
 * and calls SetAuthBool(false, false). Choosing to enable calls SetAuthBool(true, false), updates
 * the message, waits for the user to dismiss a confirmation alert and then sets the auth type to
 * Both. Enabling and skipping both finish by calling handleNavigation with the same argument.
 */
using System;
using System.Net.Http;
using System.Resources;
using Xamarin.Forms;
using System.Windows.Input;
using ZalvoNia.Attributes;
using ZalvoNia.View.Pages;
using ZalvoNia.Constants;
using ZalvoNia.Interfaces;
using ZalvoNia.Enums;
using ZalvoNia.Resources;
using ZalvoNia.ViewModels.Pages.Base;
using ZalvoNia.Helpers;
using ZalvoNia.Interfaces.Services;
using ZalvoNia.Models;

using Xamarin.Forms.Internals;
using Refit;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;

namespace ZalvoNia.ViewModels.Pages
{
    [Page(typeof(RegisterFaceIdPage))]
    public class RegisterFaceIdPageViewModel : RegisterScreenBasePageViewModel
    {
        #region Private fields

        private readonly IDialogService _dialogService;
        private readonly INavigationService _navigationService;
        private readonly IStorageService _storageService;
        #endregion

        #region Public Properties
        /// <summary>
        /// The first prompt text. It is replaced after enabling, and the setter raises the change
        /// so the bound label updates.
        /// </summary>
        private string _faceIdMessage = "Enabling Face ID allows you quick and secure access to your account";
        public string FaceIdMessage
        {
            get
            {
                return _faceIdMessage;
            }
            set
            {

                _faceIdMessage = value;
                RaisePropertyChanged(() => FaceIdMessage);
            }
        }

        /// <summary>
        /// Runs HandleFingerPrint, the enable path. Each read returns a new Command.
        /// </summary>
        public ICommand SubmitCommand
        {
            get
            {
                return new Command(HandleFingerPrint);
            }
        }

        public ICommand SkipCommand
        {
            get
            {
                return new Command(HandleSkipCommand);
            }
        }

        /// <summary>
        /// Skipping keeps the Pin auth type and the SetAuthBool(false, false) call made by the
        /// constructor.
        /// </summary>
        private async void HandleSkipCommand()
        {
            await handleNavigation(5);
        }
        #endregion

        #region ~
        public RegisterFaceIdPageViewModel(INavigationService navigationService, IStorageService storageService, IDialogService dialogService)
        {
            _dialogService = dialogService;
            _navigationService = navigationService;
            _storageService = storageService;
            // Starts from the not-enabled state, so leaving by skip keeps Pin as the auth type.
            SetAuthBool(false, false);
            _storageService.AuthType = AuthType.Pin;
        }
        #endregion

        #region Private Methods

        private async void HandleFingerPrint()
        {
           SetAuthBool(true, false);
           FaceIdMessage = "Your face ID login has been allowed. Use the faceID to unlock your application next time.";
           // The alert is awaited, so the auth type changes to Both and navigation happens only
           // after the user dismisses it.
           await _dialogService.OkAlert("Your preference has been saved");
            _storageService.AuthType = AuthType.Both;
            await handleNavigation(5);
        }
        #endregion
    }
}
