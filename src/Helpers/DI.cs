/*
 * Builds the app's Autofac container once, registering view models under their own types and
 * services under their interfaces, and exposes it through a static property for later resolution.
 * Init must run before anything reads Container. No lifetime is set on any registration, so
 * Autofac's default applies: each resolve builds a fresh instance, including of services.
 */
using Autofac;
using ZalvoNia.Interfaces.Services;
using ZalvoNia.Services;
using ZalvoNia.ViewModels;
using ZalvoNia.ViewModels.Pages;
using ZalvoNia.ViewModels.Popups;

namespace ZalvoNia.Helpers
{
    public static class DI
    {
        /// <summary>
        /// Stays null until Init has run, so resolving earlier throws a NullReferenceException.
        /// Only Init can assign it.
        /// </summary>
        public static IContainer Container { get; private set; }


        /// <summary>
        /// Each call builds a new container from scratch and replaces the one in Container.
        /// Instances already resolved from the old container are unaffected.
        /// </summary>
        public static void Init()
        {
            var builder = new ContainerBuilder();

            // ViewModels
            builder.RegisterType<PinCodePageViewModel>();
            // View models are registered only as their own concrete types, so callers resolve them
            // by class, for example Container.Resolve<LoginPageViewModel>().
            builder.RegisterType<CreatePinCodePageViewModel>();
            builder.RegisterType<LoginPageViewModel>();
            builder.RegisterType<DashboardViewModel>();
            builder.RegisterType<ChangePasswordPageViewModel>();
            builder.RegisterType<LandingPageViewModel>();
            builder.RegisterType<RegisterProfilePageViewModel>();
            builder.RegisterType<RegisterScreenPageViewModel>();
            builder.RegisterType<ExploreScreenPageViewModel>();
            builder.RegisterType<ThreatAlertPageViewModel>();
            builder.RegisterType<ThreatIntelligencePageViewModel>();
            builder.RegisterType<MasterDetailPageViewModel>();
            builder.RegisterType<MasterDetailPageMasterViewModel>();
            builder.RegisterType<RiskIndexPageViewModel>();
            builder.RegisterType<AlertsMainPageViewModel>();
            builder.RegisterType<IncidentsFunnelPageViewModel>();
            builder.RegisterType<IncidentsMainPageViewModel>();
            builder.RegisterType<ContactUsPageViewModel>();
            builder.RegisterType<UserProfilePageViewModel>();
            builder.RegisterType<ISREPageViewModel>();
            builder.RegisterType<PinLoginWarningPopupViewModel>();
            builder.RegisterType<RegisterFingerprintPageViewModel>();
            builder.RegisterType<RegisterPinCodePageViewModel>();
            builder.RegisterType<RegisterFaceIdPageViewModel>();
            builder.RegisterType<ResetPasswordPageViewModel>();
            builder.RegisterType<NewTestPageViewModel>();
            builder.RegisterType<NewTestPage2ViewModel>();
            builder.RegisterType<ConfirmPinPopupViewModel>();
            builder.RegisterType<FingerprintLoginPopupViewModel>();
            builder.RegisterType<AlertPopupViewModel>();
            builder.RegisterType<IncidentPopupViewModel>();
            builder.RegisterType<AssignIncidentPopupViewModel>();
            builder.RegisterType<ForgotPasswordPopupViewModel>();

            // Services
            builder.RegisterType<NavigationService>().As<INavigationService>();
            // As<T>() exposes each service only through its interface. Resolving a concrete class
            // such as StorageService directly fails because AsSelf is not added.
            builder.RegisterType<StorageService>().As<IStorageService>();
            builder.RegisterType<DialogService>().As<IDialogService>();
            builder.RegisterType<ThreatIntelligenceService>().As<IThreatIntelligenceService>();
            builder.RegisterType<FunnelService>().As<IFunnelService>();
            builder.RegisterType<AlertsService>().As<IAlertsService>();
            builder.RegisterType<CorrelationRuleService>().As<ICorrelationRuleService>();
            builder.RegisterType<IncidentsService>().As<IIncidentsService>();
            builder.RegisterType<AccountService>().As<IAccountService>();
            builder.RegisterType<SettingsService>().As<ISettingsService>();
            builder.RegisterType<RiskIndexService>().As<IRiskIndexService>();
            builder.RegisterType<ISREService>().As<IISREService>();
            builder.RegisterType<ContactService>().As<IContactService>();
            builder.RegisterType<RegionService>().As<IRegionService>();

            // Model
            builder.RegisterType<IncidentItemViewModel>();

            // Registrations are fixed once Build returns. Adding a type later means editing this
            // method and calling Init again.
            Container = builder.Build();
        }


    }
}
