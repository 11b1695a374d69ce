/*
 * Holds the heading and detail text for one row of a threat-level detail list, and derives the
 * row's background and padding from its position. The setters for Index and FinalRow also raise a
 * notification for the property derived from them, so bound colour and padding update when either
 * one changes.
 */
using ZalvoNia.Constants;

using ZalvoNia.Customs;
using Xamarin.Forms;

namespace ZalvoNia.ViewModels.Pages
{
    public class ThreatLevelDetailViewModel : ExtendedBindableObject
    {
        #region Fields

        private string _headingText;
        private string _detailText;

        private int _index;
        private bool _finalRow;

        #endregion Fields

        #region Properties

        public string HeadingText
        {
            get { return _headingText; }
            set
            {
                _headingText = value;
                RaisePropertyChanged(() => HeadingText);
            }
        }

        public string DetailText
        {
            get { return _detailText; }
            set
            {
                _detailText = value;
                RaisePropertyChanged(() => DetailText);
            }
        }

        public int Index
        {
            get { return _index; }
            set
            {
                _index = value;
                RaisePropertyChanged(() => Index);
                RaisePropertyChanged(() => ItemBackgroundColor);
            }
        }

        public bool FinalRow
        {
            get { return _finalRow; }
            set
            {
                _finalRow = value;
                RaisePropertyChanged(() => FinalRow);
                RaisePropertyChanged(() => ItemPadding);
            }
        }

        /// <summary>
        /// Even rows use PaletteColor2 and odd rows use AppBackgroundColor, so indexes 0, 1, 2
        /// alternate between the two.
        /// </summary>
        public Color ItemBackgroundColor
        {
            get
            {
                if (Index % 2 == 0)
                    return AppTheme.PaletteColor2;
                return AppTheme.AppBackgroundColor;
            }
        }

        /// <summary>
        /// The final row gets 1 on all four sides. Other rows get a bottom of 0, following
        /// Thickness(left, top, right, bottom).
        /// </summary>
        public Thickness ItemPadding
        {
            get
            {
                if (FinalRow)
                    return new Thickness(1);
                return new Thickness(1, 1, 1, 0);
            }
        }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// DetailText is not set here and stays null until it is assigned.
        /// </summary>
        public ThreatLevelDetailViewModel(string headingText, int index, bool finalRow)
        {
            HeadingText = headingText;
            Index = index;
            FinalRow = finalRow;
        }

        #endregion Constructors
    }
}
