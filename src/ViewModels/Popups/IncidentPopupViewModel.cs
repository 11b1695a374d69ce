/*
 * Shows one incident's details in a popup. Init copies an IncidentApiModel into bindable
 * properties, putting "-" in place of missing names, trimming the observation and appending each
 * comment as a CommentViewModel. The id and date setters also raise their display strings. The
 * severity picks one of four theme colours, which the view refreshes through ApplySeverityColor
 * and UpdateColor.
 */
using ZalvoNia.Attributes;
using ZalvoNia.Constants;
using ZalvoNia.Enums;
using ZalvoNia.Interfaces.Services;
using ZalvoNia.Models;
using ZalvoNia.Resources;
using ZalvoNia.UserControls;
using ZalvoNia.ViewModels.Pages;
using ZalvoNia.View.Popups;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace ZalvoNia.ViewModels.Popups
{
    [Page(typeof(IncidentPopup))]
    public class IncidentPopupViewModel : BasePopupViewModel
    {
        long _id;
        string _observation;
        DateTime _publishedDate;
        string _assignedFromName;
        string _assignedToName;
        DateTime _lastUpdatedDate;
        string _lastCommentBy;
        /// <summary>
        /// Init appends to this collection rather than replacing it, so it starts empty and gains
        /// one entry per comment of the model.
        /// </summary>
        ObservableCollection<CommentViewModel> _comments = new ObservableCollection<CommentViewModel>();

        Severity _severity;

        public IncidentPopupViewModel(INavigationService navigationService,
                                      IDialogService dialogService) : base(navigationService, dialogService)
        {

        }

        public long Id
        {
            get => _id;
            set
            {
                _id = value;
                RaisePropertyChanged(() => Id);
                // IdString reads the same field, so raising it here keeps the header in step, e.g.
                // id 42 shows "Incident ID: 42".
                RaisePropertyChanged(() => IdString);
            }
        }
        public string IdString => $"Incident ID: {_id}";
        public string Observation
        {
            get => _observation;
            set
            {
                _observation = value;
                RaisePropertyChanged(() => Observation);
            }
        }
        public DateTime PublishedDate
        {
            get => _publishedDate;
            set
            {
                _publishedDate = value;
                RaisePropertyChanged(() => PublishedDate);
                RaisePropertyChanged(() => PublishedDateString);
            }
        }
        /// <summary>
        /// ToLocalTime treats a date of unspecified kind as UTC before converting, then the
        /// resource pattern formats it.
        /// </summary>
        public string PublishedDateString => _publishedDate.ToLocalTime().ToString(StringResources.DateFormat_MMMddyyyy);
        public string AssignedFromName
        {
            get => _assignedFromName;
            set
            {
                _assignedFromName = value;
                RaisePropertyChanged(() => AssignedFromName);
            }
        }
        public string AssignedToName
        {
            get => _assignedToName;
            set
            {
                _assignedToName = value;
                RaisePropertyChanged(() => AssignedToName);
            }
        }
        public DateTime LastUpdatedDate
        {
            get => _lastUpdatedDate;
            set
            {
                _lastUpdatedDate = value;
                RaisePropertyChanged(() => LastUpdatedDate);
                RaisePropertyChanged(() => LastUpdatedDateString);
            }
        }
        /// <summary>
        /// Same conversion as the published date, applied to the last update.
        /// </summary>
        public string LastUpdatedDateString => _lastUpdatedDate.ToLocalTime().ToString(StringResources.DateFormat_MMMddyyyy);
        public string LastCommentBy
        {
            get => _lastCommentBy;
            set
            {
                _lastCommentBy = value;
                RaisePropertyChanged(() => LastCommentBy);
            }
        }

        public ObservableCollection<CommentViewModel> Comments
        {
            get => _comments;
            set
            {
                _comments = value;
                RaisePropertyChanged(() => Comments);
            }
        }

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
                    default:
                        // Any severity not named above falls back to the informative colour.
                        return AppTheme.ChartColorInformativeHex;
                }
            }
        }

        /// <summary>
        /// Set by the view and invoked once in Init after Severity changes, so the view can apply
        /// the colour for the new value.
        /// </summary>
        public Action ApplySeverityColor { get; set; }

        public void UpdateColor()
        {
            // Raising SeverityHex lets bindings on the colour re-read it.
            RaisePropertyChanged(() => SeverityHex);
        }
        #region commands
        public ICommand ClosePopupCommand => new Command(async () => await ClosePopup());
        #endregion

        public override Task Init(object parameter)
        {
            // Any other parameter type leaves every field at its default and still completes.
            if (parameter is IncidentApiModel incidentApiModel)
            {
                Id = incidentApiModel.Id;
                // Trim is called on Observation directly, so the model must carry a non-null
                // observation.
                Observation = incidentApiModel.Observation.Trim();//remove any whitespace or linebreak
                PublishedDate = incidentApiModel.PublishedDate;
                // "-" stands in for a missing name, so the view shows a placeholder instead of an
                // empty field.
                AssignedFromName = incidentApiModel.AssignedFromName ?? "-";
                AssignedToName = incidentApiModel.AssignedToName ?? "-";
                LastUpdatedDate = incidentApiModel.LastUpdatedDate;
                LastCommentBy = incidentApiModel.LastCommentBy ?? "-";

                // Severity is set before ApplySeverityColor runs so the hook sees the new value.
                Severity = incidentApiModel.Severity;
                ApplySeverityColor?.Invoke();

                // A null comment list leaves Comments untouched; each comment keeps its date and
                // text, and a missing author is shown as "-".
                if (incidentApiModel.Comments != null)
                    foreach (IncidentCommentApiModel comment in incidentApiModel.Comments)
                    {
                        Comments.Add(new CommentViewModel { CreatedDate = comment.CreatedDate, Comment = comment.Comment, CreatedBy = comment.CreatedBy ?? "-" });
                    }
            }

            return Task.CompletedTask;
        }
    }
}
