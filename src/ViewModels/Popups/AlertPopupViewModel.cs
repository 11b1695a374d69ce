/*
 * Supplies the text for the alert popup: a description, a last-fired value and a correlation rule
 * name, each with a notifying setter. Init fills these by copying them from another
 * AlertPopupViewModel passed in as its parameter. ClosePopupCommand runs the base class's
 * ClosePopup when executed.
 */
using System;
using System.Windows.Input;
using ZalvoNia.Attributes;
using ZalvoNia.Interfaces.Services;
using ZalvoNia.Resources;
using ZalvoNia.View.Popups;
using Xamarin.Forms;

namespace ZalvoNia.ViewModels.Popups
{
    [Page(typeof(AlertPopup))]
    public class AlertPopupViewModel:BasePopupViewModel
    {
        private string _description;
        private string _lastFired;
        private string _correlationRuleName;

        /// <summary>
        /// Each read of this property creates a new Command wrapping an awaited call to ClosePopup.
        /// </summary>
        public ICommand ClosePopupCommand => new Command(async () => await ClosePopup());

        public string Description
        {
            get => _description;
            set
            {
                _description = value;
                RaisePropertyChanged(() => Description);
            }
        }
        public string LastFired
        {
            get => _lastFired;
            set
            {
                _lastFired = value;
                RaisePropertyChanged(() => LastFired);
            }
        }

        public string CorrelationRuleName
        {
            get => _correlationRuleName;
            set
            {
                _correlationRuleName = value;
                RaisePropertyChanged(() => CorrelationRuleName);
            }
        }

        public AlertPopupViewModel()
        {}

        public AlertPopupViewModel(INavigationService navigationService,
            IDialogService dialogService) : base(navigationService, dialogService)
        {
        }

        public override System.Threading.Tasks.Task Init(object parameter)
        {
            // A parameter of any other type, or null, fails the pattern match, so all three
            // properties keep their current values.
            if (parameter is AlertPopupViewModel alert)
            {
                Description = alert.Description;
                LastFired = alert.LastFired;
                CorrelationRuleName = alert.CorrelationRuleName;
            }
            // Nothing here awaits, so an already completed task is returned.
            return System.Threading.Tasks.Task.CompletedTask;
        }
    }
}
