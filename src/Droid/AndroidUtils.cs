/*
 * Queues actions onto the UI thread without waiting, and returns the activity CrossCurrentActivity
 * currently tracks as a Context.
 */
namespace DraveTo.Droid
{
    using System;
    using Android.Content;
    using Plugin.CurrentActivity;

    public static class AndroidUtils
    {
        public static void RequestMainThread(Action action) => Xamarin.Forms.Device.BeginInvokeOnMainThread(action);

        public static Context GetActivityContext() => CrossCurrentActivity.Current.Activity;
    }
}
