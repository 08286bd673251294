/*
 * Creates the Autofac container that App stores in AppContainer.Container. CreateContainer makes a
 * fresh builder, lets RegisterDependencies fill it, then builds it. Services are registered
 * against their interfaces, and view models are registered as their own concrete types. No
 * lifetime is given, so Autofac's default applies and every resolve constructs a new instance.
 */
using Autofac;
using DraveTo.Core.Services;
using DraveTo.Core.ViewModels;

namespace DraveTo.Forms
{
    public class AppSetup
    {
        /// <summary>
        /// Autofac allows Build only once per ContainerBuilder, so each call starts a new builder
        /// and returns a container independent of earlier ones.
        /// </summary>
        public IContainer CreateContainer()
        {
            var cb = new ContainerBuilder();
            RegisterDependencies(cb);
            var container = cb.Build();
            return container;
        }

        /// <summary>
        /// Virtual so that a subclass can add registrations. In Autofac the last registration for a
        /// service becomes its default, so an override that calls this base first and then
        /// registers its own type for an interface replaces that service.
        /// </summary>
        protected virtual void RegisterDependencies(ContainerBuilder cb)
        {
            //Services
            cb.RegisterType<SetupService>().As<ISetupService>();
            cb.RegisterType<DraveToService>().As<IDraveToService>();
            cb.RegisterType<LogService>().As<ILogService>();

            cb.RegisterType<ConfigurationService>().As<IConfigurationService>();
            cb.RegisterType<DashboardService>().As<IDashboardService>();
            cb.RegisterType<ClientService>().As<IClientService>();
            cb.RegisterType<ScheduleService>().As<IScheduleService>();
            cb.RegisterType<MessageService>().As<IMessageServcie>();
            cb.RegisterType<BroadcastScheduleService>().As<IBroadcastScheduleService>();
            cb.RegisterType<UserAccountService>().As<IUserAccountService>();
            cb.RegisterType<VitalService>().As<IVitalService>();
            cb.RegisterType<CDSService>().As<ICDSService>();

            //ViewModels
            cb.RegisterType<HomeViewModel>();
            // View models are registered without As, so they are resolved by their concrete type,
            // for example asking the container for SplashViewModel itself.
            cb.RegisterType<RegistrationViewModel>();
            cb.RegisterType<ClientListViewModel>();
            cb.RegisterType<SchedulesViewModel>();
            cb.RegisterType<SplashViewModel>();
            cb.RegisterType<LoginViewModel>();
            cb.RegisterType<ScheduleDetailsViewModel>();
            cb.RegisterType<AideTaskViewModel>();
            cb.RegisterType<SignatureViewModel>();
            cb.RegisterType<MessageViewModel>();
            cb.RegisterType<MessageSentViewModel>();
            cb.RegisterType<ClientProfileViewModel>();
            cb.RegisterType<ClientSchedulesViewModel>();
            cb.RegisterType<BreakTimeViewModel>();
            cb.RegisterType<ADLIADLViewModel>();
            cb.RegisterType<ShiftNoteViewModel>();
            cb.RegisterType<SettingsViewModel>();
            cb.RegisterType<LogReportViewModel>();
            cb.RegisterType<ClientImagesViewerViewModel>();
            cb.RegisterType<ClientPictureViewModel>();
            cb.RegisterType<BroadcastScheduleViewModel>();
            cb.RegisterType<UserAccountViewModel>();
            cb.RegisterType<VitalsViewModel>();
            cb.RegisterType<VitalsNewReadingViewModel>();
            cb.RegisterType<ClientRegistrationViewModel>();
            cb.RegisterType<DmasSurveyQuestionViewModel>();
            cb.RegisterType<CDSViewModel>();
            cb.RegisterType<PatientIdentifierViewModel>();
            cb.RegisterType<VoiceRecordingViewModel>();
            cb.RegisterType<CaregiverBadgeViewModel>();
        }
    }

    public static class AppContainer
    {
        /// <summary>
        /// Null until the App constructor assigns it from CreateContainer, so anything reading it
        /// earlier gets null.
        /// </summary>
        public static IContainer Container { get; set; }
    }
}
