/*
 * Holds a correlation rule's id, name and count for binding, and offers the count as a grouped
 * display string. Each setter stores its value and raises change for that property.
 */
using ZalvoNia.Attributes;
using ZalvoNia.Interfaces.Services;
using ZalvoNia.Models;
using ZalvoNia.Constants;
using Xamarin.Forms;
using ZalvoNia.Enums;
using ZalvoNia.Helpers;

namespace ZalvoNia.ViewModels.Pages
{
    public class AlertsCorrelationViewModel : BasePageViewModel
    {

        string _correlationRuleId;
        public string CorrelationRuleId
        {
            get => _correlationRuleId;
            set
            {
                _correlationRuleId = value;
                RaisePropertyChanged(() => CorrelationRuleId);
            }
        }

        string _correlationRuleName;
        public string CorrelationRuleName
        {
            get => _correlationRuleName;
            set
            {
                _correlationRuleName = value;
                RaisePropertyChanged(() => CorrelationRuleName);
            }
        }

        long _correlationCount;
        public long CorrelationCount
        {
            get => _correlationCount;
            set
            {
                _correlationCount = value;
                RaisePropertyChanged(() => CorrelationCount);
            }
        }

        public string CorrelationCountString
        {
            // The format groups thousands and drops the pattern's decimal part for a whole number,
            // so 1234567 reads "1,234,567" and 0 reads "0". The separator comes from the current
            // culture.
            get { return _correlationCount.ToString("###,###,###,###,##0.##"); }
        }

        public AlertsCorrelationViewModel()
        {
        }
    }
}
