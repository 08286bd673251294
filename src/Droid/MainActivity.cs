/*
 * Starts the app on Android as its single launcher activity, reused when already on top of the
 * stack. It sets up current-activity tracking and Xamarin.Forms, registers the platform services,
 * then loads the shared App.
 */
namespace DraveTo.Droid
{
    using Android.App;
    using Android.Content.PM;
    using Android.OS;
    using DraveTo.Core.Services;
    using DraveTo.Droid.NativeService.AndroidDialogService;
    using DraveTo.Droid.Services;
    using DraveTo.Forms;
    using DraveTo.NativeServices;
    using DraveTo.NativeServices.UserDialogService;
    using Plugin.CurrentActivity;
    using Xamarin.Forms;
    using Xamarin.Forms.Platform.Android;

    [Activity(Label = "DraveTo", MainLauncher = true, LaunchMode = LaunchMode.SingleTop)]
    public class MainActivity : FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Initialized first so that AndroidUtils.GetActivityContext returns this activity.
            CrossCurrentActivity.Current.Init(this, bundle);
            Forms.Init(this, bundle);
            // Registered before LoadApplication, so they are available while the App is built.
            DependencyService.Register<INativeService, DroidNativeService>();
            DependencyService.Register<IAudioService, DroidAudioService>();
            DependencyService.Register<IUserDialogService, UserDialogService>();
            DependencyService.Get<INativeService>().GetAppVersion();
            LoadApplication(new App(new Setup()));
        }
    }
}
