// Stand-in for Syncfusion.SfComboBox.XForms (not served here): SfComboBox is an Entry showing the selected
// item's text, followed by a suggestion Label (tap selects it) for each DataSource item that starts with the
// typed text. Typing an item's full text (any case) selects it; other text clears the selection.

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.XForms.ComboBox
{
    public enum SuggestionBoxPlacement
    {
        Top,
        Bottom
    }

    public class SfComboBox : StackLayout
    {
        #region Bindable properties

        public static readonly BindableProperty DataSourceProperty =
            BindableProperty.Create(nameof(DataSource), typeof(IEnumerable), typeof(SfComboBox), null, propertyChanged: OnChanged);

        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(SfComboBox), null, BindingMode.TwoWay, propertyChanged: OnSelectedItemChanged);

        #endregion

        private readonly Entry _entry = new Entry();
        private readonly StackLayout _suggestions = new StackLayout { Spacing = 0 };

        public SfComboBox()
        {
            Spacing = 0;
            _entry.TextChanged += OnTextChanged;
            Children.Add(_entry);
            Children.Add(_suggestions);
        }

        #region Properties

        public IEnumerable DataSource
        {
            get => (IEnumerable)GetValue(DataSourceProperty);
            set => SetValue(DataSourceProperty, value);
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        /// <summary>
        /// IsEditableMode and the plain properties after it, up to DropDownItemFontFamily, are only
        /// stored in this stub and change nothing on screen. In Syncfusion's control,
        /// IsEditableMode left false makes the box pick-only, while here the entry always takes
        /// typed text.
        /// </summary>
        public bool IsEditableMode { get; set; }

        public bool EnableSelectionIndicator { get; set; }

        public bool ShowBorder { get; set; }

        public Color BorderColor { get; set; }

        public SuggestionBoxPlacement SuggestionBoxPlacement { get; set; }

        public string DropDownItemFontFamily { get; set; }

        public string FontFamily
        {
            get => _entry.FontFamily;
            set => _entry.FontFamily = value;
        }

        public Color TextColor
        {
            get => _entry.TextColor;
            set => _entry.TextColor = value;
        }

        #endregion

        private static void OnChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((SfComboBox)bindable).UpdateSuggestions();
        }

        private static void OnSelectedItemChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var comboBox = (SfComboBox)bindable;
            var text = newValue?.ToString() ?? string.Empty;
            if (newValue != null && !string.Equals(comboBox._entry.Text, text, StringComparison.OrdinalIgnoreCase))
            {
                comboBox._entry.Text = text;
            }
            comboBox.UpdateSuggestions();
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            var text = e.NewTextValue?.Trim() ?? string.Empty;
            SelectedItem = Items().FirstOrDefault(item => string.Equals(item?.ToString(), text, StringComparison.OrdinalIgnoreCase));
            UpdateSuggestions();
        }

        private void UpdateSuggestions()
        {
            _suggestions.Children.Clear();
            var text = _entry.Text?.Trim();
            if (SelectedItem != null || string.IsNullOrEmpty(text))
            {
                return;
            }
            foreach (var item in Items().Where(item => item?.ToString().StartsWith(text, StringComparison.OrdinalIgnoreCase) == true))
            {
                var suggestion = new Label { Text = item.ToString() };
                suggestion.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => SelectedItem = item) });
                _suggestions.Children.Add(suggestion);
            }
        }

        private IEnumerable<object> Items()
        {
            return DataSource?.Cast<object>() ?? Enumerable.Empty<object>();
        }
    }
}
