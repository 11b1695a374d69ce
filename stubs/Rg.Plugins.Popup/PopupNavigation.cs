// Stand-in for Rg.Plugins.Popup (not served here): the popup stack (PopupNavigation.Instance) and the
// INavigation extensions that push onto it and pop from it. Pushing parents the page to the Application
// (so its resources resolve) and sends Appearing; popping sends Disappearing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;

namespace Rg.Plugins.Popup.Services
{
    public interface IPopupNavigation
    {
        /// <summary>The open popups, bottom first: the last one is on top.</summary>
        IReadOnlyList<PopupPage> PopupStack { get; }

        Task PushAsync(PopupPage page, bool animate = true);

        Task PopAsync(bool animate = true);
    }

    public static class PopupNavigation
    {
        public static IPopupNavigation Instance { get; } = new PopupNavigationImpl();
    }

    internal class PopupNavigationImpl : IPopupNavigation
    {
        #region Fields

        private readonly object _lock = new object();
        private readonly List<PopupPage> _stack = new List<PopupPage>();

        #endregion

        public IReadOnlyList<PopupPage> PopupStack
        {
            get
            {
                lock (_lock)
                {
                    return _stack.ToArray();
                }
            }
        }

        // Completes at once (no animation): callers may wait on the UI thread.
        public Task PushAsync(PopupPage page, bool animate = true)
        {
            if (page == null)
                throw new ArgumentNullException(nameof(page));

            lock (_lock)
            {
                if (_stack.Contains(page))
                    throw new InvalidOperationException("The page is already in the popup stack.");

                _stack.Add(page);
            }

            if (Application.Current != null)
                page.Parent = Application.Current;

            page.SendAppearing();
            return Task.CompletedTask;
        }

        public Task PopAsync(bool animate = true)
        {
            PopupPage page;

            lock (_lock)
            {
                page = _stack.LastOrDefault();

                if (page == null)
                    throw new InvalidOperationException("No page in the popup stack.");

                _stack.RemoveAt(_stack.Count - 1);
            }

            page.SendDisappearing();
            page.Parent = null;
            return Task.CompletedTask;
        }
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    public static class NavigationExtensions
    {
        public static Task PushPopupAsync(this INavigation navigation, PopupPage page, bool animate = true)
        {
            return PopupNavigation.Instance.PushAsync(page, animate);
        }

        public static Task PopPopupAsync(this INavigation navigation, bool animate = true)
        {
            return PopupNavigation.Instance.PopAsync(animate);
        }
    }
}
