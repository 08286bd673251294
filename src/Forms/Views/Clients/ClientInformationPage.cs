/*
 * Builds the client details screen as a tabbed page for one client number: Profile, Schedule and
 * Directions tabs are always added, and a Shift Notes tab is added only when a setting allows it.
 * A separate content-page base, BasePage1, sets a blue background and an empty title, and offers
 * alert helpers and a way to disable a form. The tabbed page has its own network check, which runs
 * the native availability call on a background task and alerts when offline. It also has an
 * exception handler that passes errors to Utils.ProcessException and shows an error alert only
 * when that call returns true.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;

using DLToolkit.Forms.Controls;

using DraveTo.Core.ViewModels;
using DraveTo.Core.Utility;
using DraveTo.Core.Infras;
using DraveTo.Core.Models.DataModels;
using DraveTo.Forms.ListCells;
using DraveTo.Forms.CustomControls;
using DraveTo.Forms.NativeServices;
namespace DraveTo.Forms.Views.Clients
{
    public class BasePage1 : ContentPage
    {

        protected bool IsInNavigation;

        public BasePage1()
        {
            BackgroundColor = Color.Blue;
            Title = "";
        }
         
        public bool IsViewLoaded { get; set; }

        protected override void OnAppearing()
        {
            // Any exception from the base call is swallowed, so appearing never fails here.
            try
            {
                base.OnAppearing();
            }
            catch (Exception) { }
        }

        protected Task ShowMessage(string title, string msg)
        {
            return DisplayAlert(title, msg, "OK");
        }


        /// <summary>
        /// DisplayAlert takes the accept text before the cancel text, so Continue is the accept
        /// button. The callback runs only when Continue is pressed and the callback is non-null;
        /// pressing Cancel does nothing.
        /// </summary>
        public async Task ShowMessage(string title, string message, string Cancel, string Continue, Action afterHideCallback)
        {

            var r = await DisplayAlert(title, message, Continue,Cancel);
            if (r)
            {
                if (afterHideCallback != null)
                {
                    afterHideCallback();
                }
            }
        }

        /// <summary>
        /// Only a StackLayout set directly as Content, or one inside a ScrollView, is found. Any
        /// other root layout is left enabled. Disabling the stack also disables the controls inside
        /// it.
        /// </summary>
        public void DisableForm()
        {
            StackLayout lay = null;
            var scrollView = Content as ScrollView;
            if (scrollView != null)
                lay = scrollView.Content as StackLayout;
            else
                lay = Content as StackLayout;
            if (lay != null)
                lay.IsEnabled = false;
        }
    }


    public class ClientInformationPage : TabbedPage
    {
        public int Clientno { get; set; }
        /// <summary>
        /// Tabs appear in the order they are added. A failure is logged and shown through
        /// ProcessExceptionMessage, then rethrown so the code creating the page still sees it.
        /// </summary>
        public ClientInformationPage(int ClientNo)
        {
            try
            {
                Title = "Client Details";
                

                // Device.OnPlatform picks its first argument on iOS, so only iOS gets a tab icon.
                // Android and Windows Phone get an empty string.
                Children.Add(new ClientProfilePage(ClientNo) { BackgroundColor = Color.White, Title = "Profile", Icon = Device.OnPlatform("_ic_tab_clients.png", "", "") });

                Children.Add(new ClientSchedulePage(ClientNo) { BackgroundColor = Color.White, Title = "Schedule", Icon = Device.OnPlatform("_ic_tab_schedules.png", "", "") });

                Children.Add(new DraveTo.Views.Clients.ClientDirectionPage(ClientNo) { BackgroundColor = Color.White, Title = "Directions", Icon = Device.OnPlatform("_ic_tab_schedules.png", "", "") });

                // With IS_SHOW_CLIENT_SHIFTNOTES false, the page has three tabs; with it true, it
                // has four.
                if (Core.Utility.Settings.Current.IS_SHOW_CLIENT_SHIFTNOTES)
                {
                    Children.Add(new ClientShiftNotesPage(ClientNo) { BackgroundColor = Color.White, Title = "Shift Notes", Icon = Device.OnPlatform("_ic_tab_schedules.png", "", "") });
                }
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("ClientInformationPage", "Constructor", ex);
                throw;
            }
        }

        protected override void OnAppearing()
        {
            try
            {
                base.OnAppearing();
            }
            
            catch (Exception)
            {
                throw;
            }
        }

        protected Task<bool> IsNetworkAvailable()
        {
			// Task.Run moves the native check onto a thread-pool thread, so the caller can await
			// it without blocking the UI thread.
			return Task.Run(() => DependencyService.Get<Core.Services.INativeService>().IsNetworkAvailable());
        }

        /// <summary>
        /// Returns false when there is no connection, after the user dismisses the alert. If the
        /// check itself throws, hasInternet stays false, so the result is also false.
        /// </summary>
        protected async Task<bool> CheckInternet()
        {
            bool hasInternet = false;
            try
            {
                hasInternet = await IsNetworkAvailable();
                if (!hasInternet)
                   await   DisplayAlert("Network unavailable", Constants.APPLICATION_NAME + "needs to access internet. Please check wireless settings and turn on the service.", "OK");
            }
            
            catch (Exception ee)
            {
                ProcessExceptionMessage("ClientInformation", "CheckInternet", ee);
            }
            return hasInternet;
        }

        /// <summary>
        /// The alert is shown only when Utils.ProcessException returns true. The method returns
        /// true in every case.
        /// </summary>
        public bool ProcessExceptionMessage(string Module, string Func, Exception ex)

        {
            if (Utils.ProcessException(Module, Func, ex))
            {
                ShowMessage(Utils.ErrorTitle, Utils.ErrorMessage);
            }

            return true;
        }

        protected bool ShowMessage(string title, string msg)
        {
            // The alert is started but not awaited, so this returns true before the user dismisses
            // it.
            this.DisplayAlert(title, msg, "OK");
            return true;
        }
    }
}
