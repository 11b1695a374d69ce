// Stand-in for Rg.Plugins.Popup (not served here): PopupPage and the ScaleAnimation that the popups' XAML sets.
// Nothing is animated: the animation keeps what the XAML sets. The page is shown through PopupNavigation.
using System;
using Xamarin.Forms;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Animations;

namespace Rg.Plugins.Popup.Enums
{
    public enum MoveAnimationOptions
    {
        Center,
        Top,
        Bottom,
        Left,
        Right
    }
}

namespace Rg.Plugins.Popup.Animations
{
    public class ScaleAnimation
    {
        public MoveAnimationOptions PositionIn { get; set; }

        public MoveAnimationOptions PositionOut { get; set; }

        public double ScaleIn { get; set; } = 1;

        public double ScaleOut { get; set; } = 1;

        public uint DurationIn { get; set; }

        public uint DurationOut { get; set; }

        public Easing EasingIn { get; set; } = Easing.Linear;

        public Easing EasingOut { get; set; } = Easing.Linear;

        public bool HasBackgroundAnimation { get; set; }
    }
}

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public ScaleAnimation Animation { get; set; }

        /// <summary>Raised when the user taps outside the popup's content.</summary>
        public event EventHandler BackgroundClicked;

        /// <summary>A tap outside the popup's content (the host calls this).</summary>
        public void SendBackgroundClick()
        {
            BackgroundClicked?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Not handled by default, so the back button closes the popup.</summary>
        protected override bool OnBackButtonPressed()
        {
            return false;
        }
    }
}
