// Stand-in for Plugin.InputKit (not served here): CheckBox, a row of a box and its Text label. A tap on it
// (its TapGestureRecognizer) toggles IsChecked, which binds two-way.
using Xamarin.Forms;

namespace Plugin.InputKit.Shared.Controls
{
    public class CheckBox : StackLayout
    {
        public enum CheckType
        {
            Box,
            Check
        }

        #region Fields

        private readonly BoxView _box = new BoxView { VerticalOptions = LayoutOptions.Center };
        private readonly Label _label = new Label { VerticalOptions = LayoutOptions.Center };
        private Color _color = Color.Accent;
        private Color _boxBackgroundColor = Color.Default;

        #endregion

        public static readonly BindableProperty IsCheckedProperty =
            BindableProperty.Create(nameof(IsChecked), typeof(bool), typeof(CheckBox), false, BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) => ((CheckBox)bindable).UpdateBox());

        public CheckBox()
        {
            Orientation = StackOrientation.Horizontal;
            Children.Add(_box);
            Children.Add(_label);
            GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => IsChecked = !IsChecked) });
            BoxSizeRequest = 20;
            UpdateBox();
        }

        #region Properties

        public bool IsChecked
        {
            get => (bool)GetValue(IsCheckedProperty);
            set => SetValue(IsCheckedProperty, value);
        }

        public string Text
        {
            get => _label.Text;
            set => _label.Text = value;
        }

        public Color TextColor
        {
            get => _label.TextColor;
            set => _label.TextColor = value;
        }

        public string FontFamily
        {
            get => _label.FontFamily;
            set => _label.FontFamily = value;
        }

        /// <summary>The box's colour when checked.</summary>
        public Color Color
        {
            get => _color;
            set { _color = value; UpdateBox(); }
        }

        /// <summary>The box's colour when not checked.</summary>
        public Color BoxBackgroundColor
        {
            get => _boxBackgroundColor;
            set { _boxBackgroundColor = value; UpdateBox(); }
        }

        public double BoxSizeRequest
        {
            get => _box.WidthRequest;
            set { _box.WidthRequest = value; _box.HeightRequest = value; }
        }

        /// <summary>
        /// Type is stored, but UpdateBox ignores it, so every type draws as a filled box. In
        /// InputKit, the type changes the mark drawn when checked.
        /// </summary>
        public CheckType Type { get; set; }

        #endregion

        private void UpdateBox()
        {
            _box.Color = IsChecked ? _color : _boxBackgroundColor;
        }
    }
}
