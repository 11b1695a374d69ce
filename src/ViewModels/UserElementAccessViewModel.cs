/*
 * Holds, for binding, whether the user may use an element and the message to show. Both setters
 * raise change notifications on every assignment, even when the value is the same.
 */
using ZalvoNia.Constants;
using ZalvoNia.Customs;
using ZalvoNia.Enums;
using Xamarin.Forms;

namespace ZalvoNia.ViewModels
{
    public class UserElementAccessViewModel : ExtendedBindableObject
    {
        private bool _hasAccess;
        private string _messageText;

        public bool HasAccess
        {
            get { return _hasAccess; }
            set
            {
                _hasAccess = value;
                RaisePropertyChanged(() => HasAccess);
            }
        }

        public string MessageText
        {
            get { return _messageText; }
            set
            {
                _messageText = value;
                RaisePropertyChanged(() => MessageText);
            }
        }
    }
}
