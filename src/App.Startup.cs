using System;
using System.Threading.Tasks;
namespace ZalvoNia
{
    using Autofac;
    using Constants;
    using Essentials = Xamarin.Essentials;
    using global::ZalvoNia.Interfaces.Services;
    using global::ZalvoNia.Helpers;
    using global::ZalvoNia.View.Controls;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using View;
    public partial class App : Application
    {
        /// <summary>
        /// Executed before the app goes in the foregound.
        /// </summary>
        private async Task PrepareForegroundAsync()
        {
            MainPage = new ContentPage { BackgroundColor = AppTheme.PaletteColor1 };
            if (await CheckIfCompromised())
            {
                return;
            }
            IsNavigating = true;
            IStorageService storageService = ResolutionExtensions.Resolve<IStorageService>(DI.Container);
            storageService.CurrentMenu = string.Empty;
            if (string.IsNullOrEmpty(storageService.AuthToken))
            {
                //If we are not authenticated - welcome back screen
                AppNavigateNonAuthenticated();
                return;
            }
            await AppNavigateAuthenticated();
        }

        /// <summary>
        /// Builds the dark page layout with the decorative background image.
        /// </summary>
        private Grid CreateDarkPageLayout()
        {
            Grid grid = new Grid { BackgroundColor = (Color)Resources["DarkAppBackgroundColor"] };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            Image image = new Image
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Aspect = Aspect.AspectFill,
                Margin = new Thickness(0, 140, -230, -370),
                Source = "funky1.png"
            };
            Grid.SetColumn(image, 0);
            grid.Children.Add(image);
            ContentPresenter presenter = new ContentPresenter();
            Grid.SetColumn(presenter, 0);
            grid.Children.Add(presenter);
            return grid;
        }

        /// <summary>
        /// Builds the page layout with the navigation bar on top.
        /// </summary>
        private Grid CreateNavigationPageLayout()
        {
            Grid grid = new Grid { BackgroundColor = (Color)Resources["AppBackgroundColor"] };
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(65) });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            NavigationBarView navigationBar = new NavigationBarView();
            Grid.SetRow(navigationBar, 0);
            grid.Children.Add(navigationBar);
            ContentPresenter presenter = new ContentPresenter();
            Grid.SetRow(presenter, 1);
            grid.Children.Add(presenter);
            return grid;
        }
    }
}

namespace ZalvoNia.RefitInternalGenerated
{
    using System;

    /// <summary>
    /// The Refit Preserve attribute ensures that the class and its properties are not removed by the mobile linker.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Constructor | AttributeTargets.Delegate | AttributeTargets.Enum | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Struct)]
    internal sealed class PreserveAttribute : Attribute
    {
        /// <summary>
        /// Ensure that all methods of class are preserved.
        /// </summary>
        public bool AllMembers;

        /// <summary>
        /// If true, the class can still be removed if no other class uses it.
        /// </summary>
        public bool Conditional;
    }
}
