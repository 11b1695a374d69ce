// Stand-in for Syncfusion.SfChart.XForms (not served here): SfChart, its series, axes, data markers, colour
// model, title, legend and behaviours keep what they are given (series keep ItemsSource and binding paths) and
// pass the chart's BindingContext down so their bindings work, but nothing is drawn (no renderer), so no
// selection or axis-label events are raised.

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;

// The selection and label events are kept for the handlers the XAML wires; with nothing drawn, none fires.
#pragma warning disable CS0067

namespace Syncfusion.SfChart.XForms
{
    #region Enums

    public enum ChartColorPalette
    {
        Metro,
        Custom
    }

    public enum LabelContent
    {
        YValue,
        Percentage
    }

    public enum DataMarkerType
    {
        None,
        Ellipse
    }

    public enum DataMarkerLabelPosition
    {
        Auto,
        Inner
    }

    public enum DataMarkerPosition
    {
        Auto,
        Center
    }

    public enum DoughnutCapStyle
    {
        BothFlat,
        BothCurve
    }

    /// <summary>
    /// Syncfusion's enum also has Cardinal and Clamped, so XAML that names either of them fails to
    /// parse against this stub.
    /// </summary>
    public enum SplineType
    {
        Natural,
        Monotonic
    }

    /// <summary>
    /// Syncfusion's enum also has Fit and Hide, so XAML that names either of them fails to parse
    /// against this stub.
    /// </summary>
    public enum EdgeLabelsDrawingMode
    {
        Center,
        Shift
    }

    public enum LabelPlacement
    {
        OnTicks,
        BetweenTicks
    }

    /// <summary>
    /// Syncfusion's enum also has Seconds, Minutes, Hours, Days, Months and Years, so XAML that
    /// sets any of those units fails to parse against this stub.
    /// </summary>
    public enum DateTimeIntervalType
    {
        Auto,
        Milliseconds
    }

    #endregion

    #region Tree

    /// <summary>Passes a parent's BindingContext to the chart parts it holds (single parts or collections).</summary>
    internal sealed class ChartTree : BindableObject
    {
        internal static void Pass(BindableObject parent, params object[] children)
        {
            foreach (var child in children)
            {
                if (child is BindableObject part)
                {
                    SetInheritedBindingContext(part, parent.BindingContext);
                }
                else if (child is IEnumerable parts)
                {
                    foreach (var item in parts)
                    {
                        Pass(parent, item);
                    }
                }
            }
        }

        internal static ObservableCollection<T> Collection<T>(BindableObject parent)
        {
            var collection = new ObservableCollection<T>();
            collection.CollectionChanged += (sender, e) => Pass(parent, e.NewItems);
            return collection;
        }
    }

    #endregion

    #region Chart

    [ContentProperty(nameof(Series))]
    public class SfChart : View
    {
        private ChartAxis _primaryAxis;
        private ChartAxis _secondaryAxis;
        private ChartTitle _title;
        private ChartLegend _legend;

        public SfChart()
        {
            Series = new ChartSeriesCollection();
            Series.CollectionChanged += (sender, e) => ChartTree.Pass(this, e.NewItems);
            ChartBehaviors = ChartTree.Collection<ChartBehavior>(this);
        }

        public event EventHandler<ChartSelectionEventArgs> SelectionChanged;

        public event EventHandler<ChartSelectionChangingEventArgs> SelectionChanging;

        public ChartSeriesCollection Series { get; }

        public ObservableCollection<ChartBehavior> ChartBehaviors { get; }

        public ChartAxis PrimaryAxis
        {
            get => _primaryAxis;
            set => ChartTree.Pass(this, _primaryAxis = value);
        }

        public ChartAxis SecondaryAxis
        {
            get => _secondaryAxis;
            set => ChartTree.Pass(this, _secondaryAxis = value);
        }

        public ChartTitle Title
        {
            get => _title;
            set => ChartTree.Pass(this, _title = value);
        }

        public ChartLegend Legend
        {
            get => _legend;
            set => ChartTree.Pass(this, _legend = value);
        }

        public Thickness ChartPadding { get; set; }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            ChartTree.Pass(this, Series, ChartBehaviors, _primaryAxis, _secondaryAxis, _title, _legend);
        }
    }

    public class ChartSeriesCollection : ObservableCollection<ChartSeries>
    {
    }

    public class ChartSelectionEventArgs : EventArgs
    {
        public int SelectedDataPointIndex { get; set; }
    }

    public class ChartSelectionChangingEventArgs : EventArgs
    {
    }

    public class ChartTitle : BindableObject
    {
        public string Text { get; set; }

        public TextAlignment TextAlignment { get; set; }
    }

    public class ChartLegend : BindableObject
    {
        public bool IsVisible { get; set; } = true;

        public bool IsIconVisible { get; set; } = true;
    }

    /// <summary>A point for a series' ItemsSource; XValue and YValue are the binding paths to use.</summary>
    public class ChartDataPoint
    {
        public ChartDataPoint(object xValue, double yValue)
        {
            XValue = xValue;
            YValue = yValue;
        }

        public object XValue { get; set; }

        public double YValue { get; set; }
    }

    #endregion

    #region Series

    public abstract class ChartSeries : BindableObject
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(ChartSeries), null);

        public static readonly BindableProperty ColorProperty =
            BindableProperty.Create(nameof(Color), typeof(Color), typeof(ChartSeries), Color.Default);

        private ChartDataMarker _dataMarker;
        private ChartColorModel _colorModel;

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public Color Color
        {
            get => (Color)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }

        public string XBindingPath { get; set; }

        public string YBindingPath { get; set; }

        public string Label { get; set; }

        public bool EnableTooltip { get; set; }

        public bool EnableAnimation { get; set; }

        public double AnimationDuration { get; set; }

        public bool EnableDataPointSelection { get; set; }

        public Color SelectedDataPointColor { get; set; }

        /// <summary>
        /// This is a plain value here: setting it neither selects nor highlights a point and raises
        /// no event, while in Syncfusion it selects that point when EnableDataPointSelection is on.
        /// </summary>
        public int SelectedDataPointIndex { get; set; } = -1;

        public DataTemplate TooltipTemplate { get; set; }

        public ChartDataMarker DataMarker
        {
            get => _dataMarker;
            set => ChartTree.Pass(this, _dataMarker = value);
        }

        public ChartColorModel ColorModel
        {
            get => _colorModel;
            set => ChartTree.Pass(this, _colorModel = value);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            ChartTree.Pass(this, _dataMarker, _colorModel);
        }
    }

    public class BarSeries : ChartSeries
    {
        public double Width { get; set; } = 0.8;

        public DataMarkerPosition DataMarkerPosition { get; set; }
    }

    public class StackingBarSeries : ChartSeries
    {
        public CornerRadius CornerRadius { get; set; }
    }

    public class SplineSeries : ChartSeries
    {
        public SplineType SplineType { get; set; }
    }

    public class SplineAreaSeries : ChartSeries
    {
    }

    public class DoughnutSeries : ChartSeries
    {
        public static readonly BindableProperty MaximumValueProperty =
            BindableProperty.Create(nameof(MaximumValue), typeof(double), typeof(DoughnutSeries), double.NaN);

        public double MaximumValue
        {
            get => (double)GetValue(MaximumValueProperty);
            set => SetValue(MaximumValueProperty, value);
        }

        public DoughnutCapStyle CapStyle { get; set; }

        public bool IsStackedDoughnut { get; set; }

        public double Spacing { get; set; }

        public bool ExplodeOnTouch { get; set; }

        public double ExplodeRadius { get; set; }
    }

    public class FunnelSeries : ChartSeries
    {
        public bool ExplodeOnTouch { get; set; }

        public double GapRatio { get; set; }

        public double MinWidth { get; set; }

        public Color StrokeColor { get; set; }

        public double StrokeWidth { get; set; }
    }

    public class ChartColorModel : BindableObject
    {
        public static readonly BindableProperty CustomBrushesProperty =
            BindableProperty.Create(nameof(CustomBrushes), typeof(IList<Color>), typeof(ChartColorModel), null);

        public IList<Color> CustomBrushes
        {
            get => (IList<Color>)GetValue(CustomBrushesProperty);
            set => SetValue(CustomBrushesProperty, value);
        }

        public ChartColorPalette Palette { get; set; }
    }

    public class ChartDataMarker : BindableObject
    {
        public static readonly BindableProperty MarkerColorProperty =
            BindableProperty.Create(nameof(MarkerColor), typeof(Color), typeof(ChartDataMarker), Color.Default);

        public Color MarkerColor
        {
            get => (Color)GetValue(MarkerColorProperty);
            set => SetValue(MarkerColorProperty, value);
        }

        public bool ShowLabel { get; set; } = true;

        public bool ShowMarker { get; set; }

        public LabelContent LabelContent { get; set; }

        public DataTemplate LabelTemplate { get; set; }

        public DataMarkerLabelStyle LabelStyle { get; set; }

        public DataMarkerType MarkerType { get; set; }

        public Color MarkerBorderColor { get; set; }

        public double MarkerBorderWidth { get; set; }

        public double MarkerWidth { get; set; }

        public double MarkerHeight { get; set; }
    }

    public class DataMarkerLabelStyle
    {
        public DataMarkerLabelPosition LabelPosition { get; set; }

        public double OffsetY { get; set; }
    }

    #endregion

    #region Axes

    public class ChartAxisLabelEventArgs : EventArgs
    {
        public string LabelContent { get; set; }
    }

    public abstract class ChartAxis : BindableObject
    {
        public static readonly BindableProperty IsVisibleProperty =
            BindableProperty.Create(nameof(IsVisible), typeof(bool), typeof(ChartAxis), true);

        public static readonly BindableProperty ShowMajorGridLinesProperty =
            BindableProperty.Create(nameof(ShowMajorGridLines), typeof(bool), typeof(ChartAxis), true);

        public event EventHandler<ChartAxisLabelEventArgs> LabelCreated;

        public bool IsVisible
        {
            get => (bool)GetValue(IsVisibleProperty);
            set => SetValue(IsVisibleProperty, value);
        }

        public bool ShowMajorGridLines
        {
            get => (bool)GetValue(ShowMajorGridLinesProperty);
            set => SetValue(ShowMajorGridLinesProperty, value);
        }

        public bool ShowMinorGridLines { get; set; }

        public bool ShowTrackballInfo { get; set; }

        public bool OpposedPosition { get; set; }

        public EdgeLabelsDrawingMode EdgeLabelsDrawingMode { get; set; }

        public ChartAxisTitle Title { get; set; }
    }

    public class ChartAxisTitle
    {
        public string Text { get; set; }
    }

    public class CategoryAxis : ChartAxis
    {
        public LabelPlacement LabelPlacement { get; set; }
    }

    public class NumericalAxis : ChartAxis
    {
        public double Minimum { get; set; } = double.NaN;
    }

    public class DateTimeAxis : ChartAxis
    {
        public double Interval { get; set; } = double.NaN;

        public DateTimeIntervalType IntervalType { get; set; }

        public double AutoScrollingDelta { get; set; } = double.NaN;
    }

    #endregion

    #region Behaviors

    /// <summary>
    /// A behaviour here only holds its settings, while Syncfusion's tooltip, trackball and zoom-pan
    /// behaviours respond to touches on the plotted chart, and this stub plots nothing.
    /// </summary>
    public abstract class ChartBehavior : BindableObject
    {
    }

    public class ChartTooltipBehavior : ChartBehavior
    {
        public Color BackgroundColor { get; set; }

        public Color BorderColor { get; set; }

        public double BorderWidth { get; set; }

        public Color TextColor { get; set; }

        public double FontSize { get; set; }

        public Thickness Margin { get; set; }

        public int Duration { get; set; }
    }

    public class ChartTrackballBehavior : ChartBehavior
    {
        public bool ShowLabel { get; set; }

        public bool ShowLine { get; set; }
    }

    public class ChartZoomPanBehavior : ChartBehavior
    {
        public bool EnableSelectionZooming { get; set; }
    }

    #endregion
}
