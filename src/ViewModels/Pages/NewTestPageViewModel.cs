/*
 * Backs a test risk page whose alert data is fixed. The constructor builds four SVG option buttons
 * and fills the first alert series and its legend with four severity counts, and nothing later
 * changes them. ChartData_NoOfAlerts2 is created but left empty, and UserProfileOptionIndex is
 * only stored and announced for the view to bind to. There is no loading step, so everything the
 * page shows exists as soon as the view model is constructed.
 */
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;

using ZalvoNia.Interfaces.Services;
using ZalvoNia.ViewModels.Pages.Base;
using ZalvoNia.Attributes;
using ZalvoNia.View.Pages;
using ZalvoNia.Helpers;
using ZalvoNia.Resources;

using ZalvoNia.Models;
using FFImageLoading.Svg.Forms;
using ZalvoNia.Constants;

using Rg.Plugins.Popup.Services;

namespace ZalvoNia.ViewModels.Pages
{
    [Page(typeof(NewTestPage))]
    public class NewTestPageViewModel : BaseNavigationPageViewModel
    {
        #region Public Properties

        /// <summary>
        /// Selected option position as set by the view. It is not range-checked against
        /// UserProfileOptions, and the change is raised on every set even when the value is the
        /// same.
        /// </summary>
        private int _userProfileOptionIndex;
        public int UserProfileOptionIndex
        {
            get
            {
                return _userProfileOptionIndex;
            }
            set
            {
                _userProfileOptionIndex = value;
                RaisePropertyChanged(() => UserProfileOptionIndex);
            }
        }

        /// <summary>
        /// Filled in the constructor in the order of the RiskAlertAll, RiskAlertOntime,
        /// RiskAlertOverdue and RiskAlertOvertime resources, all tinted with PaletteColor3Hex.
        /// </summary>
        private ObservableCollection<SvgCachedImage> _userProfileOptions;
        public ObservableCollection<SvgCachedImage> UserProfileOptions
        {
            get
            {
                return _userProfileOptions;
            }
            set
            {
                _userProfileOptions = value;
                RaisePropertyChanged(() => UserProfileOptions);
            }
        }

        private ObservableCollection<Charts.AlertItemChartViewModel> _chartData_NoOfAlerts1;
        public ObservableCollection<Charts.AlertItemChartViewModel> ChartData_NoOfAlerts1
        {
            get
            {
                return _chartData_NoOfAlerts1;
            }
            set
            {
                _chartData_NoOfAlerts1 = value;
                RaisePropertyChanged(() => ChartData_NoOfAlerts1);
            }
        }

        private ObservableCollection<Charts.AlertItemChartViewModel> _chartData_NoOfAlerts2;
        public ObservableCollection<Charts.AlertItemChartViewModel> ChartData_NoOfAlerts2
        {
            get
            {
                return _chartData_NoOfAlerts2;
            }
            set
            {
                _chartData_NoOfAlerts2 = value;
                RaisePropertyChanged(() => ChartData_NoOfAlerts2);
            }
        }

        private ObservableCollection<Charts.ChartLegendViewModel> _legendData_NoOfIncidents;
        public ObservableCollection<Charts.ChartLegendViewModel> LegendData_NoOfIncidents
        {
            get
            {
                return _legendData_NoOfIncidents;
            }
            set
            {
                _legendData_NoOfIncidents = value;
                RaisePropertyChanged(() => LegendData_NoOfIncidents);
            }
        }
        #endregion

        #region ~

        public NewTestPageViewModel(
            INavigationService navigationService,
            IDialogService dialogService,
            IStorageService storageService,
            IThreatIntelligenceService threatIntelligenceService
            ) : base(navigationService, dialogService, storageService)
        {
            // Backing fields are created first because the block below calls Clear and Add on the
            // collections through their getters. Without this, the first Clear would throw a
            // NullReferenceException.
            _userProfileOptions = new ObservableCollection<SvgCachedImage>();
            _chartData_NoOfAlerts1 = new ObservableCollection<Charts.AlertItemChartViewModel>();
            _chartData_NoOfAlerts2 = new ObservableCollection<Charts.AlertItemChartViewModel>();
            _legendData_NoOfIncidents = new ObservableCollection<Charts.ChartLegendViewModel>();

            PageTitle = StringResources.Risk_Index;

            // Assigned through the setter, which replaces the empty collection created a few lines
            // above and raises a change notification.
            UserProfileOptions = new ObservableCollection<SvgCachedImage>()
            {
                UtilityHelper.ReturnSVGImageButton(ImageResources.RiskAlertAll, AppTheme.PaletteColor3Hex),
                UtilityHelper.ReturnSVGImageButton(ImageResources.RiskAlertOntime, AppTheme.PaletteColor3Hex),
                UtilityHelper.ReturnSVGImageButton(ImageResources.RiskAlertOverdue, AppTheme.PaletteColor3Hex),
                UtilityHelper.ReturnSVGImageButton(ImageResources.RiskAlertOvertime, AppTheme.PaletteColor3Hex)
            };

            {
                // Clear does nothing on the new collection. The four Add calls give the series the
                // order low, medium, high, critical, with counts 5124, 2154, 7089 and 3990.
                ChartData_NoOfAlerts1.Clear();
                ChartData_NoOfAlerts1.Add(new Charts.AlertItemChartViewModel
                {
                    Type = "low",
                    Count = 5124
                });
                ChartData_NoOfAlerts1.Add(new Charts.AlertItemChartViewModel
                {
                    Type = "medium",
                    Count = 2154
                });
                ChartData_NoOfAlerts1.Add(new Charts.AlertItemChartViewModel
                {
                    Type = "high",
                    Count = 7089
                });
                ChartData_NoOfAlerts1.Add(new Charts.AlertItemChartViewModel
                {
                    Type = "critical",
                    Count = 3990
                });

                // Legend labels repeat the counts as text, so changing a count in the series above
                // means editing the matching label here too. For example, the high entry reads
                // "High: 7089".
                LegendData_NoOfIncidents.Clear();
                LegendData_NoOfIncidents.Add(new Charts.ChartLegendViewModel
                {
                    Type = "Low: 5124",
                    Color = Color.DarkOrange
                });
                LegendData_NoOfIncidents.Add(new Charts.ChartLegendViewModel
                {
                    Type = "Medium: 2154",
                    Color = Color.Black
                });
                LegendData_NoOfIncidents.Add(new Charts.ChartLegendViewModel
                {
                    Type = "High: 7089",
                    Color = Color.IndianRed
                });
                LegendData_NoOfIncidents.Add(new Charts.ChartLegendViewModel
                {
                    Type = "Critical: 3990",
                    Color = Color.SeaGreen
                });
            }
        }
        #endregion
    }
}
