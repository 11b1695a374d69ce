/*
 * Builds the app's side menu page in code: a logo strip on top and a scrollable list of nine rows
 * below, all bound by path to a view model taken from the DI container. The constructor builds the
 * view tree first and then sets the view model as BindingContext. Every bound command, text color
 * and visibility path is resolved against that view model. Rows come from shared builders that
 * tint icons with a palette color from the application resources.
 */
using ZalvoNia.Helpers;
using ZalvoNia.Resources;
using ZalvoNia.UserControls;
using ZalvoNia.ViewModels.Pages;
using Autofac;
using FFImageLoading.Transformations;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalvoNia.View.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MasterDetailPageMaster : ContentPage
    {
        private MasterDetailPageMasterViewModel viewModel;

        public MasterDetailPageMaster()
        {
            InitializeComponent();
            // Bindings created while building the tree have no source until this assignment; from
            // here every path resolves against the resolved view model.
            BindingContext = viewModel = DI.Container.Resolve<MasterDetailPageMasterViewModel>();
        }

        /// <summary>
        /// Tapping the logo runs CloseMenuCommand; the user profile row shows only while
        /// IsAuthenticatedUser is true, and the logout row binds its icon and text instead of
        /// fixing them.
        /// </summary>
        private void InitializeComponent()
        {
            ControlTemplate = (ControlTemplate)GetResource("DarkThemePage");
            NavigationPage.SetHasNavigationBar(this, false);
            SetValue(NavigationPage.BarTextColorProperty, Color.White);
            Title = " ";

            var root = new Grid();
            root.RowDefinitions.Add(new RowDefinition { Height = new GridLength(80) });
            root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var logo = new FFImageControl
            {
                Margin = new Thickness(20, 35, 20, 20),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Aspect = Aspect.AspectFit
            };
            Grid.SetRow(logo, 0);
            logo.SetValue(FFImageControl.ResourceIdProperty, ImageResources.Logo);
            var closeTap = new TapGestureRecognizer();
            closeTap.SetBinding(TapGestureRecognizer.CommandProperty, "CloseMenuCommand");
            logo.GestureRecognizers.Add(closeTap);
            root.Children.Add(logo);

            var menu = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            for (int i = 0; i < 9; i++)
            {
                menu.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }

            menu.Children.Add(CreateMenuRow(0, "IsreCommand", ImageResources.IsreLevel, StringResources.ISRE, "ColorStateOfIsre"));
            menu.Children.Add(CreateMenuRow(1, "ThreatAlertCommand", ImageResources.ThreatAlert, StringResources.Threat_Alert, "ColorStateOfThreatAlert"));
            menu.Children.Add(CreateMenuRow(2, "FunnelCommand", ImageResources.Funnel, StringResources.Incidents_Funnel, "ColorStateOfIncidentsGraph"));
            menu.Children.Add(CreateMenuRow(3, "IncidentsCommand", ImageResources.Incidents, StringResources.Incidents, "ColorStateOfIncidents"));
            menu.Children.Add(CreateMenuRow(4, "AlertsCommand", ImageResources.Alerts, StringResources.Alerts, "ColorStateOfAlerts"));
            menu.Children.Add(CreateMenuRow(5, "ThreatIntelligenceCommand", ImageResources.ThreatIntelligence, StringResources.Threat_Intelligence, "ColorStateOfThreatIntel"));

            var userProfileRow = CreateMenuRow(6, "UserProfileCommand", ImageResources.UserMenu, StringResources.UserProfile, "ColorStateOfUserProfile");
            userProfileRow.SetBinding(IsVisibleProperty, "IsAuthenticatedUser");
            menu.Children.Add(userProfileRow);

            menu.Children.Add(CreateMenuRow(7, "ContactUsCommand", ImageResources.ContactUs, StringResources.ContactUs, "ColorStateOfContactUs"));

            var logoutIcon = CreateTintedImage(30);
            logoutIcon.SetBinding(FFImageControl.ResourceIdProperty, "LogoutImage");
            var logoutLabel = CreateMenuLabel("ColorStateOfLogout");
            logoutLabel.SetBinding(Label.TextProperty, "LogoutText");
            menu.Children.Add(CreateMenuRow(8, "LogoutCommand", logoutIcon, logoutLabel));

            var scroll = new ScrollView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = menu
            };
            Grid.SetRow(scroll, 1);
            root.Children.Add(scroll);

            Content = root;
        }

        /// <summary>
        /// Icon and text are fixed here; only the label's text color stays bound.
        /// </summary>
        private static Grid CreateMenuRow(int row, string commandPath, string iconResourceId, string text, string textColorPath)
        {
            var icon = CreateTintedImage(30);
            icon.SetValue(FFImageControl.ResourceIdProperty, iconResourceId);
            var label = CreateMenuLabel(textColorPath);
            label.Text = text;
            return CreateMenuRow(row, commandPath, icon, label);
        }

        /// <summary>
        /// Columns are weighted 1:8:1 for icon, label and arrow. The tap sits on the whole row
        /// grid, not just the label, and row becomes the Grid.Row inside the menu.
        /// </summary>
        private static Grid CreateMenuRow(int row, string commandPath, FFImageControl icon, Label label)
        {
            var grid = new Grid { Margin = new Thickness(10, 4, 4, 4) };
            Grid.SetRow(grid, row);
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(8, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
            grid.GestureRecognizers.Add(tap);

            Grid.SetColumn(icon, 0);
            grid.Children.Add(icon);

            Grid.SetColumn(label, 1);
            grid.Children.Add(label);

            // The arrow is 10 wide against the icon's 30 but gets the same tint.
            var arrow = CreateTintedImage(10);
            arrow.SetValue(FFImageControl.ResourceIdProperty, ImageResources.ArrowRight);
            Grid.SetColumn(arrow, 2);
            grid.Children.Add(arrow);

            return grid;
        }

        private static FFImageControl CreateTintedImage(double width)
        {
            var image = new FFImageControl
            {
                WidthRequest = width,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFit
            };
            // EnableSolidColor paints the image in the palette color.
            image.Transformations.Add(new TintTransformation
            {
                HexColor = (string)GetResource("PaletteColor3Hex"),
                EnableSolidColor = true
            });
            return image;
        }

        private static Label CreateMenuLabel(string textColorPath)
        {
            var label = new Label
            {
                Margin = new Thickness(4, 0, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Start,
                Style = (Style)GetResource("DefaultPrimaryLabel")
            };
            label.SetBinding(Label.TextColorProperty, textColorPath);
            return label;
        }

        private static object GetResource(string key)
        {
            // Needs Application.Current and every looked-up key to exist before any builder here
            // runs.
            return Application.Current.Resources[key];
        }
    }
}
