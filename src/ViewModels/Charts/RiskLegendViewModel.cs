/*
 * Bindable legend row holding an indicator color, a heading and a value text, with setters that
 * raise change notifications for bindings. The indicator color drives two derived read-only
 * properties, so its setter raises notifications for them as well.
 */
using Xamarin.Forms;
using ZalvoNia.Constants;

namespace ZalvoNia.ViewModels.Charts
{
    public class RiskLegendViewModel : ZalvoNia.Customs.ExtendedBindableObject
    {
        #region IndicatorColor

        private Color _indicatorColor;

        public Color IndicatorColor
        {
            get { return _indicatorColor; }
            set
            {
                _indicatorColor = value;
                // IndicatorVisible and ValueTextColor are computed from IndicatorColor and have no
                // setters, so bindings learn of their change only through these calls.
                RaisePropertyChanged(() => IndicatorColor);
                RaisePropertyChanged(() => IndicatorVisible);
                RaisePropertyChanged(() => ValueTextColor);
            }
        }

        #endregion

        #region Heading
        private string _headingText;
        public string HeadingText
        {
            get => _headingText;
            set
            {
                _headingText = value;
                RaisePropertyChanged(() => HeadingText);
            }
        }

        #endregion

        #region ValueText
        private string _valueText;
        public string ValueText
        {
            get => _valueText;
            set
            {
                _valueText = value;
                RaisePropertyChanged(() => ValueText);
            }
        }

        public bool IndicatorVisible { get => IndicatorColor != Color.Transparent; }
        #endregion

        public Color ValueTextColor
        {
            // Falls back to PaletteColor1 when no indicator is shown; for example, a Transparent
            // indicator gives PaletteColor1 text, and a red indicator gives red text.
            get => IndicatorColor == Color.Transparent ? AppTheme.PaletteColor1 : IndicatorColor;
        }

        public RiskLegendViewModel()
        {
            // Fields are set directly, so no notifications are raised, and a Transparent start
            // means the indicator is hidden at first.
            _indicatorColor = Color.Transparent;
            _headingText = string.Empty;
            _valueText = string.Empty;
        }
    }
}
