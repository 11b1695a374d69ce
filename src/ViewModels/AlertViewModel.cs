/*
 * Holds the display text for a risk alert screen in five string properties. Each setter raises
 * PropertyChanged only when the new value differs from the stored one. The constructor seeds fixed
 * values, so a bound page shows the title "Risk Index", level "High" and value "80" until
 * something overwrites them.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;

namespace ZalvoNia.ViewModels
{
    class AlertViewModel : INotifyPropertyChanged
    {
        private string pageTitle;
        private string riskLevelVal;
        private string riskDesc;
        private string riskLevel;
        private string riskLevelTitle;

        public string PageTitle
        {
            set
            {
                // String != compares contents, so assigning an equal string again, such as the
                // same title, raises no event.
                if (pageTitle != value)
                {
                    pageTitle = value;
                    OnPropertyChanged(nameof(PageTitle));
                }
            }
            get
            {
                return pageTitle;
            }
        }

        public string RiskLevelVal
        {
            set
            {
                if (riskLevelVal != value)
                {
                    riskLevelVal = value;
                    OnPropertyChanged(nameof(RiskLevelVal));
                }
            }
            get
            {
                return riskLevelVal;
            }
        }

        public string RiskDesc
        {
            set
            {
                if (riskDesc != value)
                {
                    riskDesc = value;
                    OnPropertyChanged(nameof(RiskDesc));
                }
            }
            get
            {
                return riskDesc;
            }
        }

        public string RiskLevel
        {
            set
            {
                if (riskLevel != value)
                {
                    riskLevel = value;
                    OnPropertyChanged(nameof(RiskLevel));
                }
            }
            get
            {
                return riskLevel;
            }
        }

        public string RiskLevelTitle
        {
            set
            {
                if (riskLevelTitle != value)
                {
                    riskLevelTitle = value;
                    OnPropertyChanged(nameof(RiskLevelTitle));
                }
            }
            get
            {
                return riskLevelTitle;
            }
        }

        public AlertViewModel()
        {
            // Every backing field starts null, so each assignment here passes its setter's
            // inequality check. No handler can be attached yet, so these events reach no one.
            PageTitle = "Risk Index";
            RiskLevelVal = "80";
            RiskLevel = "High";
            RiskLevelTitle = "Level :";
            RiskDesc = "An attack is highly likely";
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// With no subscribers PropertyChanged is null, and the null-conditional call does nothing.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
