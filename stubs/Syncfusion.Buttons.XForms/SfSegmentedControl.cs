// Stand-in for Syncfusion.Buttons.XForms (not served here): SfSegmentedControl shows each ItemsSource entry as
// one segment child (a View entry as it is, anything else as a Label of its text), each wrapped in a
// ContentView whose tap selects it. SelectionChanged is raised when SelectedIndex moves to an existing segment.

using System;
using System.Collections;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace Syncfusion.XForms.Buttons
{
    public enum SegmentDisplayMode
    {
        Text,
        Image,
        ImageWithText
    }

    public enum SelectionIndicatorPosition
    {
        Top,
        Bottom,
        Fill
    }

    public class SelectionIndicatorSettings
    {
        public Color Color { get; set; }

        public SelectionIndicatorPosition Position { get; set; }

        public double StrokeThickness { get; set; }
    }

    /// <summary>
    /// This carries no data here, whereas Syncfusion's SelectionChanged arguments give the new
    /// index and value, so handlers in this stub can only learn the choice from the control's
    /// SelectedIndex.
    /// </summary>
    public class SelectionChangedEventArgs : EventArgs
    {
    }

    public class SfSegmentedControl : StackLayout
    {
        #region Bindable properties

        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(SfSegmentedControl), null, propertyChanged: OnItemsSourceChanged);

        public static readonly BindableProperty SelectedIndexProperty =
            BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(SfSegmentedControl), -1, BindingMode.TwoWay,
                propertyChanged: OnSelectedIndexChanged);

        #endregion

        private INotifyCollectionChanged _observed;

        public SfSegmentedControl()
        {
            Orientation = StackOrientation.Horizontal;
        }

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        #region Properties

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        /// <summary>The selected segment; setting it is what a user's tap on segment N does.</summary>
        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        /// <summary>
        /// This and the four properties below are only stored: indicator, display mode, border,
        /// segment height and visible count change nothing here, while Syncfusion uses them to size
        /// and draw the segments.
        /// </summary>
        public SelectionIndicatorSettings SelectionIndicatorSettings { get; set; } = new SelectionIndicatorSettings();

        public SegmentDisplayMode DisplayMode { get; set; }

        public Color BorderColor { get; set; }

        public double SegmentHeight { get; set; }

        public int VisibleSegmentsCount { get; set; }

        #endregion

        private static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (SfSegmentedControl)bindable;
            if (control._observed != null)
            {
                control._observed.CollectionChanged -= control.OnCollectionChanged;
            }
            control._observed = newValue as INotifyCollectionChanged;
            if (control._observed != null)
            {
                control._observed.CollectionChanged += control.OnCollectionChanged;
            }
            control.Rebuild();
        }

        private static void OnSelectedIndexChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (SfSegmentedControl)bindable;
            var index = (int)newValue;
            if (index >= 0 && index < control.Children.Count)
            {
                control.SelectionChanged?.Invoke(control, new SelectionChangedEventArgs());
            }
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Rebuild();
        }

        private void Rebuild()
        {
            foreach (var child in Children)
            {
                ((ContentView)child).Content = null;
            }
            Children.Clear();
            if (ItemsSource == null)
            {
                return;
            }

            var index = 0;
            foreach (var item in ItemsSource)
            {
                var segmentIndex = index++;
                var segment = new ContentView { Content = item as View ?? new Label { Text = item?.ToString() } };
                segment.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => SelectedIndex = segmentIndex) });
                Children.Add(segment);
            }
        }
    }
}
