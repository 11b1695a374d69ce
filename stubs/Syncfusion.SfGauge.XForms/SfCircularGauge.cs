// Stand-in for Syncfusion.SfGauge.XForms (not served here): SfCircularGauge keeps its scales, ranges, pointers
// and tick settings and passes its BindingContext down so bound values (pointer Value, range EndValue) arrive,
// but nothing is drawn (no renderer).

using System.Collections;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Syncfusion.SfGauge.XForms
{
    public enum NeedleType
    {
        Bar,
        Triangle
    }

    public enum RangeCap
    {
        None,
        Start,
        End,
        Both
    }

    /// <summary>Passes a parent's BindingContext to the gauge parts it holds.</summary>
    internal sealed class GaugeTree : BindableObject
    {
        internal static void Pass(BindableObject parent, IEnumerable children)
        {
            foreach (var child in children ?? new object[0])
            {
                if (child is BindableObject part)
                {
                    SetInheritedBindingContext(part, parent.BindingContext);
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

    public class SfCircularGauge : View
    {
        public SfCircularGauge()
        {
            Scales = GaugeTree.Collection<Scale>(this);
        }

        public ObservableCollection<Scale> Scales { get; }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            GaugeTree.Pass(this, Scales);
        }
    }

    public class Scale : BindableObject
    {
        public Scale()
        {
            Ranges = GaugeTree.Collection<Range>(this);
            Pointers = GaugeTree.Collection<Pointer>(this);
        }

        public ObservableCollection<Range> Ranges { get; }

        public ObservableCollection<Pointer> Pointers { get; }

        /// <summary>
        /// StartValue, EndValue and Interval are plain properties in this stub, so XAML can set
        /// them but a binding cannot target them; in Syncfusion's Scale they are bindable
        /// properties.
        /// </summary>
        public double StartValue { get; set; }

        public double EndValue { get; set; } = 100;

        public double Interval { get; set; }

        public double StartAngle { get; set; }

        public double SweepAngle { get; set; }

        public double RadiusFactor { get; set; }

        public Color RimColor { get; set; }

        public double RimThickness { get; set; }

        public bool ShowLabels { get; set; } = true;

        public bool ShowTicks { get; set; } = true;

        public TickSettings MajorTickSettings { get; set; }

        public TickSettings MinorTickSettings { get; set; }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            GaugeTree.Pass(this, Ranges);
            GaugeTree.Pass(this, Pointers);
        }
    }

    public class TickSettings
    {
        public Color Color { get; set; }

        public double Length { get; set; }

        public double Offset { get; set; }

        public double Thickness { get; set; }
    }

    public class Range : BindableObject
    {
        public static readonly BindableProperty EndValueProperty =
            BindableProperty.Create(nameof(EndValue), typeof(double), typeof(Range), 0d);

        public double EndValue
        {
            get => (double)GetValue(EndValueProperty);
            set => SetValue(EndValueProperty, value);
        }

        public double StartValue { get; set; }

        public double Offset { get; set; }

        public double Thickness { get; set; }

        public ObservableCollection<GaugeGradientStop> GradientStops { get; } = new ObservableCollection<GaugeGradientStop>();
    }

    public class GaugeGradientStop
    {
        public Color Color { get; set; }

        public double Value { get; set; }
    }

    public abstract class Pointer : BindableObject
    {
        public static readonly BindableProperty ValueProperty =
            BindableProperty.Create(nameof(Value), typeof(double), typeof(Pointer), 0d);

        public double Value
        {
            get => (double)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public Color Color { get; set; }

        public double Thickness { get; set; }

        public double AnimationDuration { get; set; }
    }

    public class RangePointer : Pointer
    {
        public bool EnableAnimation { get; set; }

        public double Offset { get; set; }

        public RangeCap RangeCap { get; set; }
    }

    public class NeedlePointer : Pointer
    {
        public NeedleType Type { get; set; }

        public double LengthFactor { get; set; }

        public Color KnobColor { get; set; }

        public double KnobRadius { get; set; }

        public Color KnobStrokeColor { get; set; }

        public double KnobStrokeWidth { get; set; }
    }
}
