/*
 * Lets the user pick a user or a group to assign an incident to, then sends the assignment. Init
 * unpacks an AssignableUsersApiModel into a master list of both kinds. The segment index decides
 * which kind ShowUsers copies, sorted by name, into the bound Assignable collection. Choosing an
 * entry marks it selected and enables the assign button through the derived SelectionMade,
 * ButtonOpacity and ButtonColor properties. Assign posts the incident id and the chosen id,
 * reports the outcome in an alert, and closes the popup with true on success.
 */
using ZalvoNia.Attributes;
using ZalvoNia.Constants;
using ZalvoNia.Enums;
using ZalvoNia.Interfaces.Services;
using ZalvoNia.Models;
using ZalvoNia.Resources;
using ZalvoNia.UserControls;
using ZalvoNia.ViewModels.Pages;
using ZalvoNia.ViewModels.UserControls;
using ZalvoNia.View.Popups;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace ZalvoNia.ViewModels.Popups
{
    [Page(typeof(AssignIncidentPopup))]
    public class AssignIncidentPopupViewModel : BasePopupViewModel
    {
        readonly IIncidentsService _incidentsService;
        long _incidentId;
        Severity _severity;
        int _userTypeIndex;
        /// <summary>
        /// Segment order matters: index 0 is the user segment and index 1 the group segment,
        /// matching the test in ShowUsers.
        /// </summary>
        ObservableCollection<CustomSegmentView> _userTypes = new ObservableCollection<CustomSegmentView>();
        AssignableViewModel _selectedItem;

        /// <summary>
        /// Master list of users and groups filled by Init; Assignable is always rebuilt from it
        /// instead of being edited in place.
        /// </summary>
        List<AssignableViewModel> _allAssignable = new List<AssignableViewModel>();
        ObservableCollection<AssignableViewModel> _assignable = new ObservableCollection<AssignableViewModel>();

        public AssignIncidentPopupViewModel(INavigationService navigationService,
                                            IDialogService dialogService,
                                            IIncidentsService incidentsService) : base(navigationService, dialogService)
        {
            _incidentsService = incidentsService;

            // The user segment is created as the selected one, matching the default UserTypeIndex
            // of 0, so users are listed first.
            UserTypes = new ObservableCollection<CustomSegmentView>
            {
                new CustomSegmentView(new CustomSegmentViewModel(StringResources.UserTypeUser, ImageResources.UserMenu, true, true)),
                new CustomSegmentView(new CustomSegmentViewModel(StringResources.UserTypeGroup, ImageResources.UserGroup, false, true))
            };
        }

        public long IncidentId
        {
            get => _incidentId;
            set
            {
                _incidentId = value;
                RaisePropertyChanged(() => IncidentId);
                // IncidentIdString is derived from the same field, so it is raised here too to
                // keep the header showing the current id.
                RaisePropertyChanged(() => IncidentIdString);
            }
        }
        public string IncidentIdString => $"Assign Incident ID: {_incidentId}";
        public int UserTypeIndex
        {
            get => _userTypeIndex;
            set
            {
                _userTypeIndex = value;
                RaisePropertyChanged(() => UserTypeIndex);
                // Switching segment refilters at once, and ShowUsers also clears the current
                // selection, so a user picked before switching to groups is not kept.
                ShowUsers();
            }
        }

        public ObservableCollection<CustomSegmentView> UserTypes
        {
            get => _userTypes;
            set
            {
                _userTypes = value;
                RaisePropertyChanged(() => UserTypes);
            }
        }

        public ObservableCollection<AssignableViewModel> Assignable
        {
            get => _assignable;
            set
            {
                _assignable = value;
                RaisePropertyChanged(() => Assignable);
            }
        }

        public AssignableViewModel SelectedItem
        {
            get => _selectedItem;
            set
            {
                _selectedItem = value;
                RaisePropertyChanged(() => SelectedItem);

                // Every item in the current list is unmarked before the new one is marked, so at
                // most one row shows as selected; setting null just clears all marks.
                foreach (AssignableViewModel item in Assignable)
                {
                    item.IsSelected = false;
                }

                if (SelectedItem != null)
                {
                    SelectedItem.IsSelected = true;
                }

                // The button state depends only on whether something is selected, so these three
                // are raised after each change of selection.
                RaisePropertyChanged(() => SelectionMade);
                RaisePropertyChanged(() => ButtonOpacity);
                RaisePropertyChanged(() => ButtonColor);
            }
        }

        public bool SelectionMade => _selectedItem != null;
        /// <summary>
        /// Half opacity shows the assign button as inactive until a row is chosen.
        /// </summary>
        public double ButtonOpacity => SelectionMade ? 1.0 : 0.5;
        public Color ButtonColor => SelectionMade ? AppTheme.PaletteColor3 : AppTheme.PaletteColor1;

        /// <summary>
        /// Hook set by the view; Init invokes it right after Severity is set so the view can
        /// repaint for the new severity.
        /// </summary>
        public Action ApplySeverityColor { get; set; }

        public Severity Severity
        {
            get => _severity;
            set
            {
                _severity = value;
                RaisePropertyChanged(() => Severity);
            }
        }

        public string SeverityHex
        {
            get
            {
                switch (Severity)
                {
                    case Severity.Informative:
                        return AppTheme.ChartColorInformativeHex;
                    case Severity.Medium:
                        return AppTheme.ChartColorMediumHex;
                    case Severity.High:
                        return AppTheme.ChartColorHighHex;
                    case Severity.Critical:
                        return AppTheme.ChartColorCriticalHex;
                    // Any severity outside the four named cases falls back to the informative
                    // colour.
                    default:
                        return AppTheme.ChartColorInformativeHex;
                }
            }
        }

        #region commands
        /// <summary>
        /// Each read of these properties builds a fresh Command wrapping the async call.
        /// </summary>
        public ICommand ClosePopupCommand => new Command(async () => await ClosePopup());
        public ICommand AssignCommand => new Command(async () => await Assign());
        #endregion

        public override Task Init(object parameter)
        {
            // Any other parameter type leaves the popup empty and still completes.
            if (parameter is AssignableUsersApiModel assignableUsers)
            {
                IncidentId = assignableUsers.IncidentId;

                Severity = assignableUsers.Severity;
                ApplySeverityColor?.Invoke();

                // Groups and users are read as key/value pairs, the key becoming Id and the value
                // Name; a null collection of either kind is skipped.
                if (assignableUsers.UserGroups != null)
                    foreach (var item in assignableUsers.UserGroups)
                    {
                        _allAssignable.Add(new AssignableViewModel { AssignableType = AssignableType.Group, Id = item.Key, Name = item.Value });
                    }

                if (assignableUsers.Users != null)
                    foreach (var item in assignableUsers.Users)
                    {
                        _allAssignable.Add(new AssignableViewModel { AssignableType = AssignableType.User, Id = item.Key, Name = item.Value});
                    }

                // Builds the first visible list from the current index, e.g. three users and two
                // groups at index 0 give the three users sorted by name.
                ShowUsers();
            }

            return Task.CompletedTask;
        }

        void ShowUsers()
        {
            // Cleared before Assignable is replaced so the old items lose their IsSelected mark
            // and the button returns to its inactive state.
            SelectedItem = null;

            // Index 0 shows users; any other index, not only 1, shows groups.
            if (UserTypeIndex == 0)
                Assignable = new ObservableCollection<AssignableViewModel>(_allAssignable.Where(x => x.AssignableType == AssignableType.User).OrderBy(x => x.Name));
            else
                Assignable = new ObservableCollection<AssignableViewModel>(_allAssignable.Where(x => x.AssignableType == AssignableType.Group).OrderBy(x => x.Name));
        }

        async Task Assign()
        {
            // Without a selection the command does nothing, so tapping the dimmed button has no
            // effect.
            if (SelectionMade)
            {
                _dialogService.ShowLoading(StringResources.API_Loading_Text);
                // The selected entry's Id is sent as AssignToUser whether the entry is a user or a
                // group.
                var response = await _incidentsService.Assign(new AssignIncidentBM
                                                        {
                                                            IncidentId = IncidentId,
                                                            AssignToUser = SelectedItem.Id
                                                        });
                // Loading is hidden before any branch, so the alerts below appear without the
                // loading overlay.
                _dialogService.HideLoading();

                // A transport failure (IsSuccessful false) ends here with no message; a
                // server-side refusal shows only the first error text, if there is one.
                if (response.IsSuccessful)
                {
                    if (response.Data.Succeed)
                    {
                        await _dialogService.OkAlert("Assignment of incident complete");
                        // Closes with true, unlike the base ClosePopup, which passes false.
                        await _navigationService.ClosePopupAsync(true);
                    }
                    else
                    {
                        if (response.Data.Errors?.Count > 0)
                            await _dialogService.OkAlert(response.Data.Errors[0]);
                    }
                }
            }
        }

        public void UpdateColor()
        {
            // Raises only SeverityHex, so bindings on the severity colour re-read it without
            // touching other properties.
            RaisePropertyChanged(() => SeverityHex);
        }
    }
}
