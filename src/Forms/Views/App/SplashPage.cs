/*
 * Shows the splash logo and a spinner while deciding which page opens the app. OnAppearing loads
 * the stored users and waits one second. It then asks the view model for the device status and
 * maps that status plus Settings flags to a page. A launch from a notification with an unexpired
 * session is treated as ACTIVE. The chosen page replaces the main page, or is pushed on WinPhone.
 */
using System;
using System.Threading.Tasks;
using DraveTo.Core.Infras;
using DraveTo.Core.Utility;
using DraveTo.Core.ViewModels;
using DraveTo.Forms.CustomControls;
using DraveTo.Forms.Helpers;
using Xamarin.Forms;

namespace DraveTo.Forms.Views.App
{
    public class SplashPage : BaseView<SplashViewModel>
    {
        public SplashPage()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            var imgLogo = new CalrarelImage("_ic_splash_logo.png");
            imgLogo.VerticalOptions = LayoutOptions.CenterAndExpand;
            imgLogo.HorizontalOptions = LayoutOptions.CenterAndExpand;
            // The logo is visible only while IsBusy, which OnAppearing sets before routing and
            // clears afterwards.
            imgLogo.SetBinding(CalrarelImage.IsVisibleProperty, new Binding("IsBusy"));

            var activityIndicator = new CalrarelActivityIndicator(false)
            {
                Color = BrareMexColor.ThemeDarkColor.ToFormsColor(),
                IsRunning = true
            };

            // iOS gets an empty stack with neither logo nor indicator; Android and WinPhone get
            // both.
            var imgStack = Device.OnPlatform(
                                    new CalrarelVerticalStackContent(false),
                                    new CalrarelVerticalStackContent
                                    (
                                        false,
                                        imgLogo,
                                        activityIndicator
                                    ),
                                    new CalrarelVerticalStackContent
                                    (
                                        false,
                                        imgLogo,
                                        activityIndicator
                                    )
                                );

            imgStack.VerticalOptions = LayoutOptions.FillAndExpand;
            imgStack.HorizontalOptions = LayoutOptions.FillAndExpand;
            imgStack.Padding = 0;
            imgStack.Spacing = 10;
            imgStack.BackgroundColor = BrareMexColor.ThemeDarkColor.ToFormsColor();

            this.Content = imgStack;
        }

        protected override async void OnAppearing()
        {
            try
            {
                base.OnAppearing();

                ViewModel.IsBusy = true;

                var userlist = await ViewModel.GetUserList();

                // This fixed delay keeps the splash on screen at least one second longer than the
                // user list load takes.
                await Task.Delay(1000);
                DeviceStatus deviceStats = await ViewModel.GetDeviceStatusAsync();
                Page page = null;


                if (Settings.Current.IS_NOTIFICATION_MESSAGE)
                {// this condition is to login from notification clinc

                    // If the session has not timed out, the fetched status is overridden to ACTIVE
                    // so the user lands on the home page.
                    if (!Settings.Current.Sessiontimeout())
                    {
                        deviceStats = DeviceStatus.ACTIVE;

                    }

                    // The flag is cleared either way, so the override applies only once per
                    // notification.
                    Settings.Current.IS_NOTIFICATION_MESSAGE = false;


                }




                switch (deviceStats)
                {
                    case DeviceStatus.NOT_REGISTERED:

                        page = new ServiceSelectorPage();

                        break;
                    case DeviceStatus.LOGGED_OUT:

                        if (Settings.Current.IS_CLIENT_CENTRIC())
                        {
                            page = new CheckAccessForClientPage();
                        }
                        else
                        {
                            // Ids supplied by a notification open a login page prefilled with
                            // them. Both are then reset to 0 so later launches fall back to the
                            // user-count rule.
                            if (Settings.Current.NOTI_CAREGIVER_ID > 0 && Settings.Current.NOTI_COMPANY_ID > 0)
                            {
                                page = new LoginPage(false, Settings.Current.NOTI_CAREGIVER_ID, Settings.Current.NOTI_COMPANY_ID);
                                Settings.Current.NOTI_CAREGIVER_ID = 0;
                                Settings.Current.NOTI_COMPANY_ID = 0;
                            }
                            else if (userlist.Count > 1)
                            {
                                page = new UserAccountPage(false);
                            }
                            else
                            {
                                page = new LoginPage(false);
                            }

                        }
                        break;

                    case DeviceStatus.ACTIVE:


                        // When SignOutIfSessionExpired reports true, no page is chosen here and
                        // the notification flag is cleared.
                        if (await SignOutIfSessionExpired())
                        {
                            Settings.Current.IS_NOTIFICATION_MESSAGE = false;
                        }
                        else
                            page = new NavigationPage(new HomePageNew());
                        break;
                }

                // On WinPhone the chosen page is wrapped in a NavigationPage and pushed without
                // animation; other platforms replace the main page outright.
                if (Device.OS == TargetPlatform.WinPhone)
                {
                    await PushAsync(new NavigationPage(page), false);
                }
                else
                    Application.Current.MainPage = page;


                ViewModel.IsBusy = false;
            }
            catch (Exception ex)
            {
                // On any failure the spinner state is reset and the exception is only logged, so
                // no navigation happens.
                ViewModel.IsBusy = false;
                WriteExceptionLog(ex);
            }
        }
    }
}
