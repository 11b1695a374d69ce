/*
 * Loads the cyber-risk level from the ISRE service and shapes it for the page. Each contributing
 * observable becomes a labelled doughnut slice, and the level and trend become an upper-case level
 * name, a trend text and an arrow image. GetArrowImage also sets the bar colour for the level, so
 * image and colour change together. OnAppearing reloads on every appearance, and any exception
 * during a load is caught and dropped, leaving the earlier values bound.
 */
using ZalvoNia.Attributes;
using ZalvoNia.Constants;
using ZalvoNia.Models;
using ZalvoNia.Resources;
using ZalvoNia.View.Pages;
using ZalvoNia.ViewModels.Charts;
using ZalvoNia.ViewModels.Pages.Base;
using Syncfusion.SfChart.XForms;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace ZalvoNia.ViewModels.Pages
{
    /// <summary>
    /// Bound to ISREPage through the Page attribute; the dialog service used below comes from the
    /// base class.
    /// </summary>
    [Page(typeof(ISREPage))]
    public class ISREPageViewModel : RiskIndexBasePageViewModel
    {
        #region Private Members
        private Interfaces.Services.IISREService _isreService;
        /// <summary>
        /// Static, so the doughnut collection reference is shared by all instances until
        /// LoadPageData replaces it with a new one.
        /// </summary>
        private static ObservableCollection<IsreChartViewModel> _chartData_DoughnutChartData = new ObservableCollection<IsreChartViewModel>();
        private static ObservableCollection<IsreChartViewModel> _chartData_BarChartData = new ObservableCollection<IsreChartViewModel>();

        private string _isreLevelArrowImage;
        private string _creLevelText;
        private string _creLevel;
        private Color _barChartColor;
        #endregion Private Members

        public ISREPageViewModel(
            Interfaces.Services.INavigationService navigationService,
            Interfaces.Services.IDialogService dialogService,
            Interfaces.Services.IStorageService storageService,
            Interfaces.Services.IISREService isreService)
            : base(navigationService, dialogService, storageService)
        {
            _isreService = isreService;

            PageTitle = StringResources.ISRE;
        }

        #region Properties

        public bool ShowBarChartGrid
        {
            get => false;
            set
            {
                RaisePropertyChanged(() => ShowBarChartGrid);
            }
        }

        public string CreLevelText
        {
            get
            {
                return _creLevelText;
            }
            set
            {
                _creLevelText = value;
                RaisePropertyChanged(() => CreLevelText);
            }
        }

        public string CreLevel
        {
            get
            {
                return _creLevel;
            }
            set
            {
                _creLevel = value;
                RaisePropertyChanged(() => CreLevel);
            }
        }

        public string IsreLevelArrowImage
        {
            get => _isreLevelArrowImage;
            set
            {
                _isreLevelArrowImage = value;
                RaisePropertyChanged(() => IsreLevelArrowImage);
            }
        }

        public Xamarin.Forms.Color ItemBackgroundColor => Constants.AppTheme.AppBackgroundColor;

        public Xamarin.Forms.Color ItemTextColor => Constants.AppTheme.PaletteColor1;

        public Xamarin.Forms.Color BarChartColor
        {
            get => _barChartColor;
            set
            {
                _barChartColor = value;
                RaisePropertyChanged(() => BarChartColor);
            }
        }

        public Xamarin.Forms.Color IsreAppBackgroundColor => Color.FromRgb(34, 40, 49);

        public ObservableCollection<Color> Colors_Isre => new ObservableCollection<Color>
        {
            AppTheme.ChartColorInformative,
            AppTheme.ChartColorMedium,
            AppTheme.ChartColorHigh,
            AppTheme.ChartColorCritical,
            AppTheme.PaletteColor3
        };

        public ObservableCollection<IsreChartViewModel> ChartData_DoughnutChartData
        {
            get { return _chartData_DoughnutChartData; }
            set
            {
                _chartData_DoughnutChartData = value;
                RaisePropertyChanged(() => ChartData_DoughnutChartData);
            }
        }


        #endregion Properties
        /// <summary>
        /// Reloads the level each time the page appears, so returning to it shows current data.
        /// </summary>
        public override async Task OnAppearing()
        {
            await LoadPageData();
        }

        /// <summary>
        /// Fetches the level once and rebuilds the doughnut data and level fields. Nothing changes
        /// unless the call succeeds and carries a result; on an unsuccessful call, the first
        /// reported error, if any, is shown in an alert.
        /// </summary>
        public async Task LoadPageData()
        {
            try
            {
                _dialogService.ShowLoading(StringResources.API_Loading_Text);
                var response = await _isreService.GetLevel();
                _dialogService.HideLoading();
                if ((response != null) && (response.IsSuccessful))
                {
                    if (response.Data != null && response.Data.Result != null)
                    {
                        _chartData_DoughnutChartData = new ObservableCollection<IsreChartViewModel>();
                        // Slices are added in ascending order of Value, so the smallest
                        // contributor comes first. An observable without a mapped label gets an
                        // empty label.
                        foreach (var observationResult in response.Data.Result.result.Observables.OrderBy(b => b.Value))
                        {
                            var observableLabel = GetObservableLabel(observationResult.Observable);
                            _chartData_DoughnutChartData.Add(
                                new IsreChartViewModel()
                                {
                                    Count = observationResult.Value.Value,
                                    Type = observableLabel
                                });
                        }
                        // Assigning the filled collection through the property raises the change
                        // notification; filling the field alone would not refresh the bound chart.
                        ChartData_DoughnutChartData = _chartData_DoughnutChartData;

                        CreLevelText = GetIsreText(response.Data.Result.result.Arrow);
                        // Upper-cased enum name, e.g. CRELevel.High shows as "HIGH".
                        CreLevel = response.Data.Result.result.RiskLevel.ToString().ToUpper();
                        // Also sets BarChartColor as a side effect of choosing the image.
                        IsreLevelArrowImage = GetArrowImage(response.Data.Result.result.RiskLevel, response.Data.Result.result.Arrow);
                    }
                }
                else
                {
                    if (response?.Data?.Errors != null)
                    {
                        if (response.Data.Errors.Count > 0)
                        {
                            await _dialogService.OkAlert(response.Data.Errors.FirstOrDefault());
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Final and any value not listed map to an empty string.
        /// </summary>
        private string GetObservableLabel(Observable observable)
        {
            string observableLabel = string.Empty;

            switch (observable)
            {
                case Observable.IndicatorsOfAttack:
                    observableLabel = "Indicators Attack";
                    break;
                case Observable.IncidentsOverdue:
                    observableLabel = "Overdue of Outstanding Incidents";
                    break;
                case Observable.LogAndEventDataCollected:
                    observableLabel = "Log & Event Data Collected";
                    break;
                case Observable.NumberAndClassificationOfAlerts:
                    observableLabel = "Number & Classification of Alerts";
                    break;
                case Observable.MissingPatches:
                    observableLabel = "Missing Reccomended & Security Patches";
                    break;
                case Observable.Final:
                default:
                    observableLabel = "";
                    break;
            }
            return observableLabel;
        }

        /// <summary>
        /// Sets BarChartColor to yellow for Medium, orange for High and red for Critical. Any arrow
        /// other than Downward, Unchanged included, gets the Up image of its level. Undefined gets
        /// the medium Up image and leaves the colour unchanged, and an unlisted level returns an
        /// empty string.
        /// </summary>
        private string GetArrowImage(CRELevel riskLevel, CREArrow arrow)
        {
            string isreImage = string.Empty;
            switch (riskLevel)
            {
                case CRELevel.Undefined:
                    isreImage = ImageResources.CreLevelMediumUp;
                    break;
                case CRELevel.Medium:
                    switch (arrow)
                    {
                        case CREArrow.Upward:
                            isreImage = ImageResources.CreLevelMediumUp;
                            break;
                        case CREArrow.Downward:
                            isreImage = ImageResources.CreLevelMediumDown;
                            break;
                        default:
                            isreImage = ImageResources.CreLevelMediumUp;
                            break;
                    }
                    BarChartColor = Color.Yellow;
                    break;
                case CRELevel.High:
                    switch (arrow)
                    {
                        case CREArrow.Upward:
                            isreImage = ImageResources.CreLevelHighUp;
                            break;
                        case CREArrow.Downward:
                            isreImage = ImageResources.CreLevelHighDown;
                            break;
                        default:
                            isreImage = ImageResources.CreLevelHighUp;
                            break;
                    }
                    BarChartColor = Color.Orange;
                    break;
                case CRELevel.Critical:
                    switch (arrow)
                    {
                        case CREArrow.Upward:
                            isreImage = ImageResources.CreLevelCriticalUp;
                            break;
                        case CREArrow.Downward:
                            isreImage = ImageResources.CreLevelCriticalDown;
                            break;
                        default:
                            isreImage = ImageResources.CreLevelCriticalUp;
                            break;
                    }
                    BarChartColor = Color.Red;
                    break;
            }

            return isreImage;
        }

        /// <summary>
        /// Maps the trend to its display text; an unlisted arrow value falls back to the upward
        /// text.
        /// </summary>
        private string GetIsreText(CREArrow arrow)
        {
            string isreText;

            switch (arrow)
            {
                case CREArrow.Upward:
                    isreText = StringResources.ArrowUpwards;
                    break;
                case CREArrow.Unchanged:
                    isreText = StringResources.ArrowUnchanged;
                    break;
                case CREArrow.Downward:
                    isreText = StringResources.ArrowDownwards;
                    break;
                default:
                    isreText = StringResources.ArrowUpwards;
                    break;
            }

            return isreText;
        }
    }
}
