/*
 * Tints a list item's severity image to match its bound incident. When the binding context becomes
 * an IncidentItemViewModel, the view stores a callback on it that recomputes the severity colour
 * and reloads the image with that tint, then runs it once. The view model can call the callback
 * again later to re-tint.
 */
using ZalvoNia.ViewModels.Pages;
using FFImageLoading.Transformations;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalvoNia.View.Templates
{
	public partial class IncidentListItemContentView : ContentView
	{
		public static readonly BindableProperty CellBackgroundColorProperty = BindableProperty.Create("CellBackgroundColor", typeof(Color), typeof(IncidentListItemContentView), null, BindingMode.OneWay, null, null, null, null, null);

		public IncidentListItemContentView()
		{
			this.InitializeComponent();
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();
			// Any other or null context leaves the view unchanged.
			IncidentItemViewModel incident = BindingContext as IncidentItemViewModel;
			if (incident == null)
			{
				return;
			}
			// Assigning replaces any callback set earlier, so only the most recently bound view
			// reacts.
			incident.ApplySeverityColor = (() =>
			{
				incident.UpdateColor();
				severityLogo.Transformations.Add(new TintTransformation()
				{
					EnableSolidColor = true,
					HexColor = incident.SeverityHex,
				});
				// Reloading makes the image redraw with the new tint.
				severityLogo.ReloadImage();
			});
			// Running it immediately tints the image as soon as it is bound.
			incident.ApplySeverityColor?.Invoke();
		}

		public Color CellBackgroundColor
		{
			get { return (Color)GetValue(CellBackgroundColorProperty); }
			set { SetValue(CellBackgroundColorProperty, value); }
		}
	}
}
