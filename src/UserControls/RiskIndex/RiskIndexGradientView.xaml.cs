/*
 * Shows a risk index as a percentage label above a two-color gradient. When an auth token is
 * stored, the cached score is drawn first, then a fresh score is fetched, cached and drawn again.
 * A failed result that carries errors shows its first error in an alert. Each draw picks a start
 * and end color from ten fixed levels and replaces the gradient child of gradientStack.
 */
using Autofac;
using ZalvoNia.Helpers;
using ZalvoNia.Interfaces;
using ZalvoNia.Interfaces.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalvoNia.UserControls.RiskIndex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RiskIndexGradientView : ContentView
    {
        /// <summary>
        /// These are resolved when the object is created, before the constructor body runs, so the
        /// container must already be built by then.
        /// </summary>
        IStorageService _storageService = DI.Container.Resolve<IStorageService>();
        IRiskIndexService _riskIndexService = DI.Container.Resolve<IRiskIndexService>();
        IDialogService _dialogService = DI.Container.Resolve<IDialogService>();

        string _colorLevel1 = "#45A33C";
        string _colorLevel2 = "#7DAF3C";
        string _colorLevel3 = "#B4BC3B";
        string _colorLevel4 = "#ECC83B";
        string _colorLevel5 = "#F2BC42";
        string _colorLevel6 = "#F9AF49";
        string _colorLevel7 = "#FFA350";
        string _colorLevel8 = "#FF8B50";
        string _colorLevel9 = "#FF7451";
        string _colorLevel10 = "#FF5C51";

        public RiskIndexGradientView()
        {
            InitializeComponent();

            if (Device.RuntimePlatform == "iOS" && DependencyService.Get<IPlatformInfo>().IsNotched)
            {
                bottomText.Margin = new Thickness(5, 5, 18, 5);
            }

            // LoadControlData is async void, so the constructor returns before the request
            // finishes and cannot await it.
            LoadControlData();
        }

        public async void LoadControlData()
        {
            if (!string.IsNullOrWhiteSpace(_storageService.AuthToken))
            {
                // The cached score gives the view content while the request runs. A null cached
                // score shows "Loading...".
                ShowRiskScoreData(_storageService.RiskScore);

                var riskScoreRes = await _riskIndexService.GetRiskScore();
                // If the request itself fails, no alert is shown and the cached value stays on
                // screen.
                if (riskScoreRes.IsSuccessful)
                {
                    if (riskScoreRes.Data.Succeed)
                    {
                        _storageService.RiskScore = riskScoreRes.Data.Result;

                        ShowRiskScoreData(riskScoreRes.Data.Result);
                    }
                    else
                    {
                        // With a null Errors list, the null-conditional count is null and the
                        // comparison is false, so no alert is shown.
                        if (riskScoreRes.Data.Errors?.Count > 0)
                            await _dialogService.OkAlert(riskScoreRes.Data.Errors[0]);
                    }
                }
            }
        }

        private void ShowRiskScoreData(Models.RiskScoreApiModel riskScore)
        {
            if(riskScore == null)
            {
                // -1 is the sentinel that both helpers read as "no score yet".
                HandlePercentageStartColor(-1);
                return;
            }

            HandlePercentageStartColor(riskScore.RiskIndex);
        }

        /// <summary>
        /// Each bucket includes its upper bound. For example, 0.35 fails the 0.3 test and lands in
        /// the 0.4 bucket, giving level 2 to level 7. A negative value and the 0.5 bucket both use
        /// the full level 1 to level 10 range. NaN fails every comparison and falls to the last
        /// branch.
        /// </summary>
        void HandlePercentageStartColor(double riskIndex)
        {
            string startColor = string.Empty;
            string endColor = string.Empty;

            if (riskIndex < 0)
            {
                startColor = _colorLevel1;
                endColor = _colorLevel10;
            }
            else if (riskIndex <= 0.1)
            {
                startColor = _colorLevel1;
                endColor = _colorLevel2;
            }
            else if (riskIndex <= 0.2)
            {
                startColor = _colorLevel1;
                endColor = _colorLevel3;
            }
            else if (riskIndex <= 0.3)
            {
                startColor = _colorLevel3;
                endColor = _colorLevel5;
            }
            else if (riskIndex <= 0.4)
            {
                startColor = _colorLevel2;
                endColor = _colorLevel7;
            }
            else if (riskIndex <= 0.5)
            {
                startColor = _colorLevel1;
                endColor = _colorLevel10;
            }
            else if (riskIndex <= 0.6)
            {
                startColor = _colorLevel2;
                endColor = _colorLevel7;
            }
            else if (riskIndex <= 0.7)
            {
                startColor = _colorLevel4;
                endColor = _colorLevel8;
            }
            else if (riskIndex <= 0.8)
            {
                startColor = _colorLevel6;
                endColor = _colorLevel8;
            }
            else if (riskIndex <= 0.9)
            {
                startColor = _colorLevel7;
                endColor = _colorLevel9;
            }
            else
            {
                startColor = _colorLevel9;
                endColor = _colorLevel10;
            }

            RiskLevelPercentageString(riskIndex);

            AddGradientView(Color.FromHex(startColor), Color.FromHex(endColor));
        }

        void RiskLevelPercentageString(double riskIndex)
        {
            string percentageString = string.Empty;

            if (riskIndex >= 0)
            {
                // For example, 0.456 becomes 45.6, which rounds to "46 %". Any value at or above 1
                // clamps to "100 %". Math.Round rounds halves to even, so 0.125 gives 12.5, which
                // becomes "12 %".
                double p = riskIndex * 100;
                if (p >= 100)
                {
                    p = 100;
                }

                percentageString = ((int)Math.Round(p)).ToString() + " %";
            }
            else
            {
                // NaN also reaches this branch because NaN >= 0 is false.
                percentageString = "Loading...";
            }

            bottomText.Text = percentageString;
        }

        void AddGradientView(Color startColor, Color endColor)
        {
            var gradientView = new GradientView()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                StartColor = startColor,
                EndColor = endColor
            };

            // Clearing first keeps exactly one gradient in the stack across repeated redraws.
            gradientStack.Children.Clear();
            gradientStack.Children.Add(gradientView);
        }
    }
}
