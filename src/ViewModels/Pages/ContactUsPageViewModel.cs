/*
 * Contact page. Subject and Text fields are sent with the stored username as the email, and three
 * commands open phone, web and mail links built from fixed contact properties. After a successful
 * send, the server's message is shown and this page type is shown again. When the request fails to
 * reach the server, the user can retry, which calls ContactUs again.
 */
using ZalvoNia.Attributes;
using ZalvoNia.Customs;
using ZalvoNia.Helpers;
using ZalvoNia.Interfaces.Services;
using ZalvoNia.Models;
using ZalvoNia.Resources;
using ZalvoNia.View.Pages;
using ZalvoNia.ViewModels.Pages.Base;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace ZalvoNia.ViewModels.Pages
{
    [Page(typeof(ContactUsPage))]
    public class ContactUsPageViewModel : BaseNavigationPageViewModel
    {
        private readonly IContactService _contactService;

        /// <summary>
        /// Fixed values that are shown on the page and used to build the tel, https and mailto
        /// links.
        /// </summary>
        public string ContactPhoneNumber { get; } = "+000 00000000";
        public string ContactWebAddress { get; } = "www.contact.example";
        public string ContactEMailAddress { get; } = "info@contact.example";

        private ValidatableObject<string> _subject = new ValidatableObject<string>();
        private ValidatableObject<string> _text = new ValidatableObject<string>();

        /// <summary>
        /// Gates the three link commands; it starts as true.
        /// </summary>
        private bool _actionsEnabled = true;

        public ValidatableObject<string> Subject
        {
            get { return _subject; }
            set
            {
                _subject = value;
                RaisePropertyChanged(() => Subject);
            }
        }

        public ValidatableObject<string> Text
        {
            get { return _text; }
            set
            {
                _text = value;
                RaisePropertyChanged(() => Text);
            }
        }

        /// <summary>
        /// Each read of these properties creates a new Command.
        /// </summary>
        public ICommand ContactUsCommand => new Command(async () => await ContactUs());
        public ICommand ContactPhoneCommand => new Command(ContactPhone);
        public ICommand ContactWWWCommand => new Command(ContactWWW);
        public ICommand ContactMailCommand => new Command(ContactMail);

        public ContactUsPageViewModel(INavigationService navigationService, IStorageService storageService, IDialogService dialogService, IContactService contactService) : base(navigationService, dialogService, storageService)
        {
            _contactService = contactService;

            PageTitle = StringResources.ContactUs;
            AddValidationRules();
        }

        private void AddValidationRules()
        {
            // Attaches inline validators to the two fields.
            Subject.Validator = InlineValidationHelper.ContactUsSubjectValidator;
            Text.Validator = InlineValidationHelper.ContactUsTextValidator;
        }

        private bool ValidationPassed()
        {
            // Submission is gated only on both fields being non-blank; the validators attached in
            // AddValidationRules are not run here.
            if (string.IsNullOrWhiteSpace(Subject.Value) || string.IsNullOrWhiteSpace(Text.Value))
            {
                _dialogService.Toast("To submit this message please enter both fields");
                return false;
            }

            return true;
        }


        private async Task ContactUs()
        {
            if (ValidationPassed())
            {
                _dialogService.ShowLoading();
                // The sender's email is the stored username, not a field on this page.
                RefitResponse<ZalvoNiaResponse<ContactUsApiModel>> response = await _contactService.Send(new ContactUsBM()
                {
                    Email = _storageService.Username,
                    Subject = Subject.Value,
                    Text = Text.Value
                });
                _dialogService.HideLoading();

                if (response.IsSuccessful)
                {
                    if (response.Data.Succeed)
                    {
                        await _dialogService.OkAlert(response.Data.Result.Message);
                        // This page type is shown only after the user dismisses the server's
                        // message.
                        await _navigationService.ShowPageAsync(typeof(ContactUsPageViewModel), true);
                    }
                    else
                    {
                        // Only the first error message is shown, and a failed result with no
                        // errors shows nothing.
                        if (response.Data.Errors?.Count > 0)
                            await _dialogService.OkAlert(response.Data.Errors[0]);
                    }
                }
                else if (await _dialogService.Confirm(StringResources.ErrorMessage_Offline, StringResources.Retry, StringResources.Cancel))
                {
                    // Each retry runs the blank-field check and the loading indicator again, and
                    // declining keeps the fields as they are.
                    await ContactUs();
                }

            }
        }

        private void ContactPhone()
        {
            if (_actionsEnabled)
                Device.OpenUri(new Uri("tel:" + ContactPhoneNumber));
        }

        private void ContactWWW()
        {
            // The https scheme is added here because ContactWebAddress holds only the host.
            if (_actionsEnabled)
                Device.OpenUri(new Uri("https://" + ContactWebAddress));
        }

        private void ContactMail()
        {
            if (_actionsEnabled)
                Device.OpenUri(new Uri("mailto:" + ContactEMailAddress));
        }
    }
}
