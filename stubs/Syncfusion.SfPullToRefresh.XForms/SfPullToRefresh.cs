// Stand-in for Syncfusion.SfPullToRefresh.XForms (not served here): SfPullToRefresh holds its PullableContent
// as its Content. There is no touch here: a "pull" is StartRefresh(), which sets IsRefreshing and raises
// Refreshing; Refreshed is raised once IsRefreshing goes back to false.

using System;
using Xamarin.Forms;

namespace Syncfusion.SfPullToRefresh.XForms
{
    [ContentProperty(nameof(PullableContent))]
    public class SfPullToRefresh : ContentView
    {
        public static readonly BindableProperty IsRefreshingProperty =
            BindableProperty.Create(nameof(IsRefreshing), typeof(bool), typeof(SfPullToRefresh), false, BindingMode.TwoWay,
                propertyChanged: OnIsRefreshingChanged);

        private bool _pulled;

        public event EventHandler Refreshing;

        public event EventHandler Refreshed;

        #region Properties

        public View PullableContent
        {
            get => Content;
            set => Content = value;
        }

        public bool IsRefreshing
        {
            get => (bool)GetValue(IsRefreshingProperty);
            set => SetValue(IsRefreshingProperty, value);
        }

        public double PullingThreshold { get; set; }

        public double RefreshContentHeight { get; set; }

        public double RefreshContentThreshold { get; set; }

        public double RefreshContentWidth { get; set; }

        #endregion

        /// <summary>What a user's pull does: starts a refresh unless one is running.</summary>
        public void StartRefresh()
        {
            if (IsRefreshing || !IsEnabled)
            {
                return;
            }
            _pulled = true;
            IsRefreshing = true;
            Refreshing?.Invoke(this, EventArgs.Empty);
        }

        private static void OnIsRefreshingChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var pullToRefresh = (SfPullToRefresh)bindable;
            if (!(bool)newValue && pullToRefresh._pulled)
            {
                pullToRefresh._pulled = false;
                pullToRefresh.Refreshed?.Invoke(pullToRefresh, EventArgs.Empty);
            }
        }
    }
}
