/*
 * Bindable list item holding an assignable's type, id, name and selection state. Each setter
 * raises PropertyChanged, even when the value is unchanged, so bound views refresh. NameColor is
 * computed from IsSelected and has no backing field. The IsSelected setter therefore raises
 * NameColor's change as well; without that second notification a bound label would keep its old
 * colour.
 */
using ZalvoNia.Constants;
using ZalvoNia.Customs;
using ZalvoNia.Enums;
using Xamarin.Forms;

namespace ZalvoNia.ViewModels
{
    public class AssignableViewModel : ExtendedBindableObject
    {
        private AssignableType _assignableType;
        private string _id;
        private string _name;
        private bool _isSelected;

        public AssignableType AssignableType
        {
            get { return _assignableType; }
            set
            {
                _assignableType = value;
                RaisePropertyChanged(() => AssignableType);
            }
        }

        public string Id
        {
            get { return _id; }
            set
            {
                _id = value;
                RaisePropertyChanged(() => Id);
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                RaisePropertyChanged(() => IsSelected);
                RaisePropertyChanged(() => NameColor);
            }
        }

        /// <summary>
        /// Gives PaletteColor3 when selected and PaletteColor1 otherwise, recomputed on each read.
        /// </summary>
        public Color NameColor => IsSelected ? Constants.AppTheme.PaletteColor3 : Constants.AppTheme.PaletteColor1;
    }
}
