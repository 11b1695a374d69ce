/*
 * Holds one threat indicator row for a list: an integer type and four string values, each of which
 * raises a change notification when set. EntryValue1Image derives an icon from the text of
 * EntryValue1.
 */
using ZalvoNia.Resources;
using ZalvoNia.ViewModels.Pages.Base;

namespace ZalvoNia.ViewModels.Pages
{
    public class ThreatIntelligenceListDataViewModel : BasePageViewModel
    {
        /// <summary>
        /// Backing field for EntryType; the constructor writes it directly.
        /// </summary>
        private int _entryType;
        private string _entryValue1;
        private string _entryValue2;
        private string _entryValue3;
        private string _entryValue4;

        public int EntryType
        {
            get
            { return _entryType; }
            set
            {
                _entryType = value;
                RaisePropertyChanged(() => EntryType);
            }
        }

        public string EntryValue1
        {
            get
            { return _entryValue1; }
            set
            {
                _entryValue1 = value;
                RaisePropertyChanged(() => EntryValue1);
            }
        }

        /// <summary>
        /// Chosen by exact, case-sensitive comparison: "IP", "SourceIP" and "DestinationIP" give
        /// the IP icon, "Url" and "Domain" the web icon, the four email names the mail icon, and
        /// anything else, null included, the hash icon. Setting EntryValue1 raises no notification
        /// for this property, so a bound image changes only when it is read again.
        /// </summary>
        public string EntryValue1Image
        {
            get
            {
                if (EntryValue1 == "IP" || EntryValue1 == "SourceIP" || EntryValue1 == "DestinationIP")
                    return ImageResources.IP;
                else if (EntryValue1 == "Url" || EntryValue1 == "Domain")
                    return ImageResources.WWW;
                else if (EntryValue1 == "EmailFrom" || EntryValue1 == "EmailTo" || EntryValue1 == "Email" || EntryValue1 == "Email_Subject")
                    return ImageResources.MAIL;
                else
                    return ImageResources.HASH;
            }
        }

        public string EntryValue2
        {
            get
            { return _entryValue2; }
            set
            {
                _entryValue2 = value;
                RaisePropertyChanged(() => EntryValue2);
            }
        }

        public string EntryValue3
        {
            get
            { return _entryValue3; }
            set
            {
                _entryValue3 = value;
                RaisePropertyChanged(() => EntryValue3);
            }
        }

        public string EntryValue4
        {
            get
            { return _entryValue4; }
            set
            {
                _entryValue4 = value;
                RaisePropertyChanged(() => EntryValue4);
            }
        }

        /// <summary>
        /// Writes the backing fields instead of the properties, so creating a row fires no change
        /// notifications; values are stored as given, null included.
        /// </summary>
        public ThreatIntelligenceListDataViewModel(int type, string value1, string value2, string value3, string value4)
        {
            _entryType = type;
            _entryValue1 = value1;
            _entryValue2 = value2;
            _entryValue3 = value3;
            _entryValue4 = value4;
        }
    }
}
