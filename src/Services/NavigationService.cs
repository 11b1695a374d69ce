/*
 * Navigation for a Xamarin.Forms app. Pages are built from view-model types through their
 * PageAttribute, and their view models are resolved from the Autofac container. Pages are pushed
 * and popped on the stack of the visible page, and popups are shown through the Rg.Plugins.Popup
 * extensions. GetPage walks from Application.Current.MainPage through MasterDetailPage.Detail and
 * NavigationPage.CurrentPage to the visible page, and it records that page in the static
 * CurrentPage on every call. Init hooks each new page's Appearing and Disappearing events to its
 * view model. ShowPageAsync(Type, bool) replaces the whole root with a fresh MasterDetailPage.
 */
using System;
using System.Reflection;
using System.Threading.Tasks;
using Autofac;
using ZalvoNia.Attributes;
using ZalvoNia.Helpers;
using ZalvoNia.Interfaces.Controls;
using ZalvoNia.Interfaces.Services;
using ZalvoNia.Resources;
using ZalvoNia.View.Controls;
using ZalvoNia.View.Pages;
using ZalvoNia.ViewModels.Pages;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace ZalvoNia.Services
{
    public class NavigationService : INavigationService
    {
        #region Properties

        /// <summary>
        /// Static, so it is shared by every instance, and only GetPage assigns it. It holds
        /// whichever page GetPage resolved last, not necessarily the one on screen.
        /// </summary>
        public static Page CurrentPage { get; set; }

        #endregion

        #region Variables

        /// <summary>
        /// Resolved from DI.Container when the service is constructed, so IDialogService must
        /// already be registered by then.
        /// </summary>
        private readonly IDialogService dialogService = DI.Container.Resolve<IDialogService>();

        #endregion

        #region Functions

        /// <summary>
        /// For a TabbedPage, each child is wired recursively before the tabbed page itself, so
        /// afterwards CurrentPage holds the last page resolved from the last child. Each call adds
        /// another pair of handlers, so a page passed through Init twice runs its view model's
        /// hooks twice. The returned task is always already completed.
        /// </summary>
        private static Task Init(Page page)
        {
            page = GetPage(page);

            if (page is TabbedPage tabbedPage)
                foreach (var item in tabbedPage.Children)
                    Init(item);

            var viewModel = page.BindingContext as BasePageViewModel;

            page.Appearing += async (sender, args) => await viewModel.OnAppearing();
            page.Disappearing += async (sender, args) => await viewModel.OnDisappearing();

            return Task.CompletedTask;
        }

        /// <summary>
        /// A MasterDetailPage is unwrapped recursively through Detail, but a NavigationPage only
        /// yields its CurrentPage once. For example, a MasterDetailPage whose Detail is a
        /// NavigationPage showing page X resolves to X. Any other page is returned as it is.
        /// </summary>
        private static Page GetPage(Page page)
        {
            switch (page)
            {
                case MasterDetailPage mdp:
                    page = GetPage(mdp.Detail);
                    break;
                case NavigationPage np:
                    page = np.CurrentPage;
                    break;
            }

            CurrentPage = page;
            return page;
        }

        #region Private Functions

        /// <summary>
        /// The attribute is looked up on the view-model type, without inheritance, and its Type is
        /// created through its parameterless constructor. If that type is not a Page, the result is
        /// null. The view model is only resolved when the page did not set its own BindingContext
        /// while being constructed.
        /// </summary>
        private Page CreatePage<TViewModel>() where TViewModel : BasePageViewModel
        {
            var pageAttribute = typeof(TViewModel).GetCustomAttribute<PageAttribute>(false);

            if (pageAttribute == null)
                throw new Exception(TemplateRenderer.Render(NavigationResources.PageMissing, new {PageAttribute = nameof(PageAttribute)}));

            if (pageAttribute.Type == null)
                throw new Exception(TemplateRenderer.Render(NavigationResources.PageTypeMissing, new {PageAttribute = nameof(PageAttribute), Property = nameof(pageAttribute.Type)}));

            var page = Activator.CreateInstance(pageAttribute.Type) as Page;

            if (page != null && page.BindingContext == null)
                page.BindingContext = DI.Container.Resolve<TViewModel>();

            return page;
        }

        /// <summary>
        /// Same steps as the generic overload, but the given type must be the view-model type that
        /// carries PageAttribute, because the container resolves that same type.
        /// </summary>
        private Page CreatePage(Type type)
        {
            var pageAttribute = type.GetCustomAttribute<PageAttribute>(false);

            if (pageAttribute == null)
                throw new Exception(TemplateRenderer.Render(NavigationResources.PageMissing, new {PageAttribute = nameof(PageAttribute)}));

            if (pageAttribute.Type == null)
                throw new Exception(TemplateRenderer.Render(NavigationResources.PageTypeMissing, new {PageAttribute = nameof(PageAttribute), Property = nameof(pageAttribute.Type)}));

            var page = Activator.CreateInstance(pageAttribute.Type) as Page;

            if (page != null && page.BindingContext == null)
                page.BindingContext = DI.Container.Resolve(type);

            return page;
        }

        #endregion

        #endregion

        /// <summary>
        /// Wires the whole tree under the current MainPage; ShowPageAsync(Type, bool) calls it
        /// after replacing the root.
        /// </summary>
        public Task Init() => Init(Application.Current.MainPage);

        #region INavigationService Implementation

        /// <summary>
        /// The new page is created and wired before the menu check. If MainPage is null, it is
        /// dropped without being shown. Because GetPage runs again after Init, CurrentPage ends up
        /// holding the page under the pushed one. menuEnabled sets swiping to the flyout menu, and
        /// the push is not animated.
        /// </summary>
        public Task ShowPageAsync<TViewModel>(bool menuEnabled = true) where TViewModel : BasePageViewModel
        {
            var page = CreatePage<TViewModel>();

            Init(page);

            var currentPage = Application.Current.MainPage;

            if (currentPage is MasterDetailPage detailPage)
                detailPage.IsGestureEnabled = menuEnabled;

            if (currentPage == null)
                return Task.CompletedTask;

            currentPage = GetPage(currentPage);

            return currentPage.Navigation.PushAsync(page, false);
        }

        /// <summary>
        /// The parameter reaches the view model's Init before the push, so the data is set before
        /// OnAppearing can run. A BindingContext that is not a BasePageViewModel silently skips it.
        /// </summary>
        public Task ShowPageWithDataAsync<TViewModel>(object parameter, bool menuEnabled = true) where TViewModel : BasePageViewModel
        {
            var page = CreatePage<TViewModel>();

            Init(page);

            var viewModel = page.BindingContext as BasePageViewModel;

            viewModel?.Init(parameter);

            var currentPage = Application.Current.MainPage;

            if (currentPage is MasterDetailPage detailPage)
                detailPage.IsGestureEnabled = menuEnabled;

            if (currentPage == null)
                return Task.CompletedTask;

            currentPage = GetPage(currentPage);

            return currentPage.Navigation.PushAsync(page, false);
        }

        /// <summary>
        /// Every page of the old stack is discarded. The new page becomes the content of an
        /// AppNavigationPage inside a new MasterDetailPage with MasterDetailPageMaster as its menu.
        /// Init() then wires whatever GetPage resolves from the new root.
        /// </summary>
        public Task ShowPageAsync(Type type, bool menuEnabled)
        {
            var page = CreatePage(type);

            Application.Current.MainPage = new MasterDetailPage
                                           {
                                               Detail = new AppNavigationPage(page),
                                               Master = new MasterDetailPageMaster(),
                                               IsGestureEnabled = menuEnabled
                                           };

            return Init();
        }

        /// <summary>
        /// Resolves the page to pop from in the same way as GetPage, but only one level deep, and
        /// it leaves CurrentPage unchanged. The pop is animated only when animated is true.
        /// </summary>
        public Task ClosePageAsync(bool animated)
        {
            var page = Application.Current.MainPage;

            if (page == null)
                return Task.CompletedTask;

            switch (page)
            {
                case NavigationPage navigationPage:
                    page = navigationPage.CurrentPage;
                    break;

                case MasterDetailPage mdp:
                {
                    if (mdp.Detail is NavigationPage detailNavigationPage)
                        page = detailNavigationPage.CurrentPage;
                    else
                        page = mdp.Detail;

                    break;
                }
            }

            return page.Navigation.PopAsync(animated);
        }

        /// <summary>
        /// With the usual MasterDetailPage and navigation-page root, this removes every page above
        /// the root of the detail stack.
        /// </summary>
        public Task CloseAllPagesAsync(bool animated)
        {
            var page = Application.Current.MainPage;

            if (page == null)
                return Task.CompletedTask;

            page = GetPage(page);

            return page.Navigation.PopToRootAsync(animated);
        }

        /// <summary>
        /// Pages for popups must derive from PopupPage. For any other type, `as` passes null to
        /// PushPopupAsync. Unlike page navigation, the flyout gesture setting is left untouched.
        /// </summary>
        public Task ShowPopupAsync<TViewModel>() where TViewModel : BasePageViewModel
        {
            var page = CreatePage<TViewModel>();

            Init(page);

            var currentPage = Application.Current.MainPage;

            if (currentPage == null)
                return Task.CompletedTask;

            currentPage = GetPage(currentPage);

            return currentPage.Navigation.PushPopupAsync(page as PopupPage);
        }

        /// <summary>
        /// Like ShowPopupAsync, but the view model receives the parameter before the popup is
        /// pushed.
        /// </summary>
        public Task ShowPopupWithDataAsync<TViewModel>(object parameter) where TViewModel : BasePageViewModel
        {
            var page = CreatePage<TViewModel>();
            Init(page);

            var viewModel = page.BindingContext as BasePageViewModel;
            viewModel?.Init(parameter);

            var currentPage = Application.Current.MainPage;

            if (currentPage == null)
                return Task.CompletedTask;

            currentPage = GetPage(currentPage);

            return currentPage.Navigation.PushPopupAsync(page as PopupPage);
        }

        /// <summary>
        /// When refreshParentpage is true, the page under the popup gets OnPopupClose before the
        /// popup is removed, if it implements INavigationPage. In the NavigationPage case the pop
        /// then goes through that inner page's Navigation. In the MasterDetailPage case, and
        /// whenever refreshParentpage is false, it goes through MainPage's Navigation.
        /// </summary>
        public Task ClosePopupAsync(bool refreshParentpage)
        {
            var page = Application.Current.MainPage;

            if (page == null)
                return Task.CompletedTask;

            if (refreshParentpage)
            {
                switch (page)
                {
                    case NavigationPage navigationPage:
                        page = navigationPage.CurrentPage;
                        if (page is INavigationPage currentNavigationPage)
                            currentNavigationPage.OnPopupClose();
                        break;

                    case MasterDetailPage mdp:
                    {
                        if (mdp.Detail is NavigationPage detailNavigationPage)
                            if (detailNavigationPage.CurrentPage != null)
                                if (detailNavigationPage.CurrentPage is INavigationPage navigationPage)
                                    navigationPage.OnPopupClose();

                        break;
                    }
                }
            }

            return page.Navigation.PopPopupAsync();
        }

        /// <summary>
        /// Appends rather than replaces, so calling it twice with " (3)" on "Alerts" gives "Alerts
        /// (3) (3)". As a side effect, CurrentPage is updated through GetPage.
        /// </summary>
        public Task AppendToTitle(string value)
        {
            GetPage(Application.Current.MainPage).Title += value;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Slides the flyout menu open; this does nothing when the root is not a MasterDetailPage.
        /// </summary>
        public Task OpenMasterDetailPage()
        {
            if (Application.Current.MainPage is MasterDetailPage masterPage)
                masterPage.IsPresented = true;

            return Task.CompletedTask;
        }

        /// <summary>
        /// Hides the flyout menu; this does nothing when the root is not a MasterDetailPage.
        /// </summary>
        public Task CloseMasterDetailPage()
        {
            if (Application.Current.MainPage is MasterDetailPage masterPage)
                masterPage.IsPresented = false;

            return Task.CompletedTask;
        }

        #endregion
    }
}
