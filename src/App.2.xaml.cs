using System;
using ZalvoNia.Constants;
using ZalvoNia.Contracts;
using ZalvoNia.StubModel.LocalData.Cache.Interface;
using ZalvoNia.View;
using Syncfusion.Licensing;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ZalvoNia
{
    public partial class App : Application
    {
        readonly ICoreManager _coreManager;
        readonly IDataCache _cache;

        public App(
            ICoreManager coreManager,
            IFactoryView viewFactory,
            IDataCache cache
            )
        {
            SetUiTheme();
            InitializeComponent();

            _coreManager = coreManager;
            _cache = cache;


            MainPage = viewFactory.ProduceView<IntroPage>();
        }

        void SetUiTheme()
        {
            SyncfusionLicenseProvider.RegisterLicense(Settings.SyncFusionApiKey); //Make SyncFusion Free Version Usable
            this.Resources = this.Resources ?? new ResourceDictionary();
            if (Preferences.Get(Settings.DarkMode, Settings.EMPTY_STRING) == Settings.EMPTY_STRING ||
                int.Parse(Preferences.Get(Settings.DarkMode, Settings.EMPTY_STRING)) == 0)
            {
                Application.Current.UserAppTheme = OSAppTheme.Light;
                Resources.MergedWith = typeof(Themes.Light.BaseLightTheme);
            }
            else
            {
                Application.Current.UserAppTheme = OSAppTheme.Dark;
                Resources.MergedWith = typeof(Themes.Dark.BaseDarkTheme);
            }
        }
        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
            
        }

        protected override void OnResume()
        {
        }
    }
}
