using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalvoNia.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegisterDotProcess : StackLayout
    {
        /// <summary>
        /// Color of filled circle
        /// </summary>
        public static readonly BindableProperty FillColorProperty =
            BindableProperty.Create(nameof(FillColor), typeof(Color), typeof(RegisterDotProcess), Constants.AppTheme.AppBackgroundColor, BindingMode.TwoWay);

        /// <summary>
        /// Color of unfilled circle
        /// </summary>
        public static readonly BindableProperty UnFilledColorProperty =
            BindableProperty.Create(nameof(UnFilledColor), typeof(Color), typeof(RegisterDotProcess), Constants.AppTheme.PaletteColor3, BindingMode.TwoWay);

        /// <summary>
        /// Number of dots to be filled 
        /// </summary>
        public static readonly BindableProperty FilledDotsProperty =
            BindableProperty.Create(nameof(FilledDots), typeof(int), typeof(RegisterDotProcess), 0, BindingMode.TwoWay, propertyChanged: HandleBindingPropertyChangedDelegate);

        /// <summary>
        /// Total number of dots
        /// </summary>
        public static readonly BindableProperty SizeOfDotsProperty =
            BindableProperty.Create(nameof(SizeOfDots), typeof(int), typeof(RegisterDotProcess), 0, BindingMode.TwoWay);

        /// <summary>
        /// Distance between dots
        /// </summary>
        public static readonly BindableProperty GapBetweenDotsProperty =
            BindableProperty.Create(nameof(GapBetweenDots), typeof(int), typeof(RegisterDotProcess), 15, BindingMode.TwoWay);

        /// <summary>
        /// Dot height and width
        /// </summary>
        public static readonly BindableProperty WidthHeightProperty =
            BindableProperty.Create(nameof(WidthHeight), typeof(int), typeof(RegisterDotProcess), 10, BindingMode.TwoWay);

        /// <summary>
        /// Default constructor
        /// </summary>
        public RegisterDotProcess()
        {
            InitializeComponent();
        }

        /// <summary>
        /// When binding context changed, should refresh dots
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            initCircles();
        }

        /// <summary>
        /// Generate dots 
        /// </summary>
        private void initCircles()
        {
            registerDotStack.Children.Clear();
            for (int i = 1; i <= SizeOfDots; i++)
            {
                registerDotStack.Spacing = GapBetweenDots;
                Color color = UnFilledColor;
                if (i <= FilledDots)
                {
                    color = FillColor;
                }
                var frame = new Frame()
                {
                    HeightRequest = WidthHeight,
                    WidthRequest = WidthHeight,
                    CornerRadius = WidthHeight / 2,
                    Padding = 0,
                    Margin = 0,
                    HasShadow = false,
                    BackgroundColor = color
                };
                registerDotStack.Children.Add(frame);
            }
        }

        /// <summary>
        /// Color of filled dots
        /// </summary>
        public Color FillColor
        {
            get { return (Color)GetValue(FillColorProperty); }
            set { SetValue(FillColorProperty, value); }
        }

        /// <summary>
        /// Color of unfilled dots
        /// </summary>
        public Color UnFilledColor
        {
            get { return (Color)GetValue(UnFilledColorProperty); }
            set { SetValue(UnFilledColorProperty, value); }
        }

        /// <summary>
        /// Total number of filled dots
        /// </summary>
        public int FilledDots
        {
            get { return (int)GetValue(FilledDotsProperty); }
            set { SetValue(FilledDotsProperty, value); }
        }

        /// <summary>
        /// Total number of dots
        /// </summary>
        public int SizeOfDots
        {
            get { return (int)GetValue(SizeOfDotsProperty); }
            set { SetValue(SizeOfDotsProperty, value); }
        }

        /// <summary>
        /// Refresh the dots when the number of filled dots changes
        /// </summary>
        /// <param name="bindable"></param>
        /// <param name="oldValue"></param>
        /// <param name="newValue"></param>
        static void HandleBindingPropertyChangedDelegate(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as RegisterDotProcess).initCircles();
        }

        /// <summary>
        /// Distance between every dots
        /// </summary>
        public int GapBetweenDots
        {
            get { return (int)GetValue(GapBetweenDotsProperty); }
            set { SetValue(GapBetweenDotsProperty, value); }
        }

        /// <summary>
        /// Dot Height and Width
        /// </summary>
        public int WidthHeight
        {
            get { return (int)GetValue(WidthHeightProperty); }
            set { SetValue(WidthHeightProperty, value); }
        }
    }
}
