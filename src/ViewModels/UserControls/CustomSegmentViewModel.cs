/*
 * Models one tab of a segmented control with a name, an image and a selected flag. Changing the
 * flag switches the tab's current color and runs an optional OnSelected callback.
 */
using System;
using Xamarin.Forms;

namespace ZalvoNia.ViewModels.UserControls
{
    public class CustomSegmentViewModel : ZalvoNia.Customs.ExtendedBindableObject
    {
        bool _isSelected;
        private bool _enableSolidColor;
        public String SelectedColor { get; set; } = "#262626";
        public String UnselectedColor { get; set; } = "#39bcdc";

        public CustomSegmentViewModel(string name, string image, bool isSelected =false, bool hasUnselectedTintColor = true)
        {
            TabName = name;
            TabImage = image;
            // OnSelected is still unassigned while the constructor runs, so setting the initial
            // selection here fires no callback.
            IsSelected = isSelected;
            EnableUnselectedTint = hasUnselectedTintColor;
        }
        public string TabName { get; set; }
        public string TabImage { get; set; }
        public bool EnableUnselectedTint { get; set; }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                RaisePropertyChanged(() => IsSelected);
                RaisePropertyChanged(() => CurrentStateColor);
                OnSelected?.Invoke();
            }
        }

        //Using this for apply binding from attribute
        public Action OnSelected { set; get; }
        /// <summary>
        /// Returns SelectedColor when selected and UnselectedColor otherwise, so with the defaults
        /// a selected tab gives "#262626". The two color properties raise no notification, so
        /// changes to them reach bindings only on the next IsSelected assignment.
        /// </summary>
        public string CurrentStateColor
        {
            get
            {
                if (_isSelected)
                {
                    return SelectedColor;
                }
                else
                {
                    return UnselectedColor;
                }
            }
        }

    }
}
