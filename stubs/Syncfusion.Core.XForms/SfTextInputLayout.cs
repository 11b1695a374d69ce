// Stand-in for Syncfusion.Core.XForms (not served here): SfTextInputLayout, a layout whose children are
// its Hint (a Label), its InputView (the Entry, Editor or other view put inside it) and, when HasError,
// its ErrorText (a Label). Colours, container and corner settings are kept; nothing is drawn for them.

using Xamarin.Forms;

namespace Syncfusion.XForms.TextInputLayout
{
    public enum ContainerType
    {
        Filled,
        Outlined,
        None
    }

    public enum ViewPosition
    {
        Inside,
        Outside
    }

    [ContentProperty(nameof(InputView))]
    public class SfTextInputLayout : StackLayout
    {
        #region Bindable properties

        public static readonly BindableProperty HintProperty =
            BindableProperty.Create(nameof(Hint), typeof(string), typeof(SfTextInputLayout), null, propertyChanged: OnShownChanged);

        public static readonly BindableProperty ShowHintProperty =
            BindableProperty.Create(nameof(ShowHint), typeof(bool), typeof(SfTextInputLayout), true, propertyChanged: OnShownChanged);

        public static readonly BindableProperty HasErrorProperty =
            BindableProperty.Create(nameof(HasError), typeof(bool), typeof(SfTextInputLayout), false, propertyChanged: OnShownChanged);

        public static readonly BindableProperty ErrorTextProperty =
            BindableProperty.Create(nameof(ErrorText), typeof(string), typeof(SfTextInputLayout), null, propertyChanged: OnShownChanged);

        public static readonly BindableProperty ErrorColorProperty =
            BindableProperty.Create(nameof(ErrorColor), typeof(Color), typeof(SfTextInputLayout), Color.Red, propertyChanged: OnShownChanged);

        public static readonly BindableProperty FocusedColorProperty =
            BindableProperty.Create(nameof(FocusedColor), typeof(Color), typeof(SfTextInputLayout), Color.Default);

        public static readonly BindableProperty UnfocusedColorProperty =
            BindableProperty.Create(nameof(UnfocusedColor), typeof(Color), typeof(SfTextInputLayout), Color.Default);

        public static readonly BindableProperty ContainerTypeProperty =
            BindableProperty.Create(nameof(ContainerType), typeof(ContainerType), typeof(SfTextInputLayout), ContainerType.Filled);

        public static readonly BindableProperty LeadingViewPositionProperty =
            BindableProperty.Create(nameof(LeadingViewPosition), typeof(ViewPosition), typeof(SfTextInputLayout), ViewPosition.Inside);

        public static readonly BindableProperty TrailingViewPositionProperty =
            BindableProperty.Create(nameof(TrailingViewPosition), typeof(ViewPosition), typeof(SfTextInputLayout), ViewPosition.Inside);

        public static readonly BindableProperty OutlineCornerRadiusProperty =
            BindableProperty.Create(nameof(OutlineCornerRadius), typeof(double), typeof(SfTextInputLayout), 0d);

        public static readonly BindableProperty ShowHelperTextProperty =
            BindableProperty.Create(nameof(ShowHelperText), typeof(bool), typeof(SfTextInputLayout), true);

        #endregion

        private readonly Label _hintLabel = new Label();
        private readonly Label _errorLabel = new Label { IsVisible = false };
        private View _inputView;

        public SfTextInputLayout()
        {
            Spacing = 0;
            Children.Add(_hintLabel);
            Children.Add(_errorLabel);
            UpdateShown();
        }

        #region Properties

        /// <summary>The view the user types into; it sits between the hint and the error label.</summary>
        public View InputView
        {
            get => _inputView;
            set
            {
                if (_inputView != null)
                {
                    Children.Remove(_inputView);
                }
                _inputView = value;
                if (value != null)
                {
                    Children.Insert(1, value);
                }
            }
        }

        public string Hint
        {
            get => (string)GetValue(HintProperty);
            set => SetValue(HintProperty, value);
        }

        public bool ShowHint
        {
            get => (bool)GetValue(ShowHintProperty);
            set => SetValue(ShowHintProperty, value);
        }

        public bool HasError
        {
            get => (bool)GetValue(HasErrorProperty);
            set => SetValue(HasErrorProperty, value);
        }

        public string ErrorText
        {
            get => (string)GetValue(ErrorTextProperty);
            set => SetValue(ErrorTextProperty, value);
        }

        public Color ErrorColor
        {
            get => (Color)GetValue(ErrorColorProperty);
            set => SetValue(ErrorColorProperty, value);
        }

        public Color FocusedColor
        {
            get => (Color)GetValue(FocusedColorProperty);
            set => SetValue(FocusedColorProperty, value);
        }

        public Color UnfocusedColor
        {
            get => (Color)GetValue(UnfocusedColorProperty);
            set => SetValue(UnfocusedColorProperty, value);
        }

        public ContainerType ContainerType
        {
            get => (ContainerType)GetValue(ContainerTypeProperty);
            set => SetValue(ContainerTypeProperty, value);
        }

        public ViewPosition LeadingViewPosition
        {
            get => (ViewPosition)GetValue(LeadingViewPositionProperty);
            set => SetValue(LeadingViewPositionProperty, value);
        }

        public ViewPosition TrailingViewPosition
        {
            get => (ViewPosition)GetValue(TrailingViewPositionProperty);
            set => SetValue(TrailingViewPositionProperty, value);
        }

        public double OutlineCornerRadius
        {
            get => (double)GetValue(OutlineCornerRadiusProperty);
            set => SetValue(OutlineCornerRadiusProperty, value);
        }

        /// <summary>
        /// This is only stored, and no helper text is shown at all, while in Syncfusion it decides
        /// whether the helper text line under the input is shown.
        /// </summary>
        public bool ShowHelperText
        {
            get => (bool)GetValue(ShowHelperTextProperty);
            set => SetValue(ShowHelperTextProperty, value);
        }

        public Color ContainerBackgroundColor { get; set; }

        /// <summary>
        /// This is only stored and no toggle is added, while in Syncfusion, when true, it adds a
        /// button that shows or hides the text of a password entry.
        /// </summary>
        public bool EnablePasswordVisibilityToggle { get; set; }

        #endregion

        private static void OnShownChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((SfTextInputLayout)bindable).UpdateShown();
        }

        /// <summary>
        /// The hint is a fixed label above the input, shown when ShowHint is true and Hint has
        /// visible text, while Syncfusion shows the hint inside the container and moves it up when
        /// the input gets focus or text.
        /// </summary>
        private void UpdateShown()
        {
            _hintLabel.Text = Hint?.Trim();
            _hintLabel.IsVisible = ShowHint && !string.IsNullOrWhiteSpace(Hint);
            _errorLabel.Text = ErrorText;
            _errorLabel.TextColor = ErrorColor;
            _errorLabel.IsVisible = HasError && !string.IsNullOrWhiteSpace(ErrorText);
        }
    }
}
