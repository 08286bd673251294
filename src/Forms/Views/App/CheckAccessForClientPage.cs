    /*
     * Splash-style page that asks the view model whether this client still has access, then picks
     * the app's next root page from the response. OnAppearing shows the logo while IsBusy is true
     * and awaits CheckAccessForClientAsync. It maps the response code to a LoginPage or a
     * SplashPage, and for two specific codes it unregisters the user first. The chosen page then
     * replaces the main page, or on Windows Phone it is pushed inside a NavigationPage.
     */
    using System;
using Xamarin.Forms;
using DraveTo.Core.Utility;
using DraveTo.Core.ViewModels;
using DraveTo.Forms.CustomControls;
using DraveTo.Forms.Helpers;
using DraveTo.Core.Models.JSON;

namespace DraveTo.Forms.Views.App
{
    public class CheckAccessForClientPage:BaseView<SplashViewModel>
{
        public CheckAccessForClientPage()
        {
            NavigationPage.SetHasNavigationBar(this, false);

            var appLogoImage = new CalrarelImage("_ic_splash_logo.png")
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };

            // The logo is visible only while the view model's IsBusy is true, and OnAppearing sets
            // that flag around the access check.
            appLogoImage.SetBinding(IsVisibleProperty, new Binding(nameof(ViewModel.IsBusy)));

            var spinner = new CalrarelActivityIndicator()
            {
                Color = BrareMexColor.ThemeDarkColor.ToFormsColor(),
                IsRunning = true
            };

            // OnPlatform takes its values in the order iOS, Android, then other platforms. iOS
            // gets an empty themed stack, while Android and the rest show the logo above the
            // spinner.
            var stackContainer = Device.OnPlatform<CalrarelVerticalStackContent>(
                     /*iOS*/new CalrarelVerticalStackContent(false),
                    /*Android*/ new CalrarelVerticalStackContent(false, appLogoImage, spinner)
                               , new CalrarelVerticalStackContent(false, appLogoImage, spinner)

                    );
            stackContainer.VerticalOptions = LayoutOptions.FillAndExpand;
            stackContainer.HorizontalOptions = LayoutOptions.FillAndExpand;
            stackContainer.Padding = 0;
            stackContainer.Spacing = 10;
            stackContainer.BackgroundColor = BrareMexColor.ThemeDarkColor.ToFormsColor();
            this.Content = stackContainer;
        }


        protected override async void OnAppearing()
        {
            try
            {
                base.OnAppearing();
            
                ViewModel.IsBusy = true;
                Xamarin.Forms.Page page = null;
                JAuthenticateRespose result = await ViewModel.CheckAccessForClientAsync();
               
                // On success, the client-centric setting sends the user to LoginPage, and without
                // it to SplashPage.
                if (result.Error.ResponseCode == (int)ServiceResponseCode.SUCCESS)
                {

                    if (Core.Utility.Settings.Current.IS_CLIENT_CENTRIC())
                    {
                        page = new LoginPage(false, 0, 0);
                    }
                    else
                        page = new SplashPage();

                }
                else
                {

                    try
                    {
                        // Codes 107 and 105 both unregister the user, show an alert, reset
                        // REG_CLIENT_ID to 0 and fall back to SplashPage. They differ only in the
                        // alert: 107 shows a fixed message and 105 shows the server's message.
                        if (result.Error.ResponseCode.Equals(107))
                        {

                            await ViewModel.UnRegisterUser();
                            await DisplayAlert("Error", "Your account has been unregistered from " + Core.Infras.Constants.APPLICATION_NAME + ". Please contact the administrator", "Register");

                            await ViewModel.UnRegisterUser();
                            DraveTo.Core.Utility.Settings.Current.REG_CLIENT_ID = 0;

                            page = new SplashPage();
                        }
                        else if (result.Error.ResponseCode.Equals(105))
                        {
                            await ViewModel.UnRegisterUser();
                            await DisplayAlert("Error", result.Error.Message, "Re-register");
                            await ViewModel.UnRegisterUser();
                            DraveTo.Core.Utility.Settings.Current.REG_CLIENT_ID = 0;
                            page = new SplashPage();
                        }
                        else
                        {
                            // Any other failure code shows the server message only when one is
                            // present, and always goes to LoginPage.
                            if (!string.IsNullOrEmpty(result.Error.Message))
                                await DisplayAlert("Error", result.Error.Message, "OK");
                            page = new LoginPage(false, 0, 0);
                        }
                    }
                    catch (Exception ex)
                    {
                        ProcessExceptionMessage("CheckAccessForClientPage", "ProcessLoginResponse", ex);
                    }
                }
              
                // Windows Phone pushes the page wrapped in a NavigationPage with no animation.
                // Every other platform swaps Application.MainPage, which replaces the whole
                // navigation stack.
                if (Device.OS == TargetPlatform.WinPhone)
                {
                    await PushAsync(new NavigationPage(page), false);
                }
                else
                    Xamarin.Forms.Application.Current.MainPage = page;
                ViewModel.IsBusy = false;
            }
            catch (Exception ex)
            {
                // A throw anywhere above, for example from a null result or Error, lands here.
                // IsBusy is cleared so the logo hides, the exception is logged, and no navigation
                // happens.
                ViewModel.IsBusy = false;
                WriteExceptionLog(ex);
            }
        
    }
}
}
