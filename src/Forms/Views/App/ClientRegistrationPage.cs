/*
 * Builds a client registration form in code and binds its entries, checkbox, button and progress
 * widgets to ClientRegistrationViewModel properties by name. The constructor calls Initialize,
 * which assembles the layout. The register button's click handler checks connectivity, then calls
 * the view model's registration, user-info and session methods in that order before replacing or
 * pushing the next page. The handler sets and clears the view model's IsBusy flag, and the
 * activity indicator is shown while it is true.
 */
using System;
using DraveTo.Core.Utility;
using DraveTo.Core.ViewModels;
using DraveTo.Forms.CustomControls;
using DraveTo.Forms.Helpers;
using DraveTo.Views.Helps;
using Xamarin.Forms;

namespace DraveTo.Forms.Views.App
{
    public class ClientRegistrationPage : BaseView<ClientRegistrationViewModel>
    {
        public ClientRegistrationPage()
        {
            Initialize();
        }

        /// <summary>
        /// Any exception while building the controls is caught. If it happens before the final
        /// assignment, Content is never set and the page shows nothing.
        /// </summary>
        private void Initialize()
        {
            try
            {
                var imgLogo = new CalrarelImage("_ic_braremex_logo_small.png")
                {
                    Aspect = Aspect.AspectFit
                };

                var logoLayout = new CalrarelVerticalStackContent(imgLogo)
                {
                    VerticalOptions = LayoutOptions.Fill,
                    Padding = new Thickness(40, 15, 40, 15)
                };

                var lblReferenceNo = new CalrarelLabel(NamedSize.Medium, "Reference No");
                // The Reference No entry writes into the view model's CompanyID property.
                // Device.OnPlatform takes iOS, Android and Windows Phone values in that order, so
                // text is black on iOS and white elsewhere.
                var txtReferenceNo = new CalrarelEntry(nameof(ViewModel.CompanyID), 150, "Reference No")
                {
                    Keyboard = Keyboard.Numeric,
                    PlaceholderColor = Device.OnPlatform(Color.Black,Color.White,Color.White),
                    TextColor = Device.OnPlatform(Color.Black,Color.White,Color.White)
                };
                var referenceNoLayout = new CalrarelVerticalStackContent(lblReferenceNo,txtReferenceNo);
                var lblClientID = new CalrarelLabel(NamedSize.Medium, "Client ID");
                // The Client ID entry binds to the LoginID property, not to a property named after
                // the label.
                var txtClientID = new CalrarelEntry(nameof(ViewModel.LoginID), 150, "Client ID")
                {
                    Keyboard = Keyboard.Numeric,
                    PlaceholderColor = Device.OnPlatform(Color.Black, Color.White, Color.White),
                    TextColor = Device.OnPlatform(Color.Black,Color.White,Color.White)
                };

                var clientIdLayout = new CalrarelVerticalStackContent(lblClientID, txtClientID);

                var lblPassword = new CalrarelLabel(NamedSize.Medium, "Password");
                var txtPassword = new CalrarelEntry(nameof(ViewModel.Password), 150, "Password")
                {
                    PlaceholderColor = Device.OnPlatform(Color.Black, Color.White, Color.White),
                    IsPassword = true,
                    TextColor = Device.OnPlatform(Color.Black,Color.White,Color.White)
                };
                // Unlike the other two field sections, this one is built with a leading false
                // argument.
                var passwordLayout = new CalrarelVerticalStackContent(false, lblPassword, txtPassword);

                var btnRegister = new CalrarelButtonFullWidth("REGISTER CLIENT");
                // The enabled state follows IsButtonEnable, while the text color follows IsValid
                // through ButtonDisableConverter. These are two separate properties, and the click
                // handler checks IsValid again on its own.
                btnRegister.SetBinding(IsEnabledProperty,nameof(ViewModel.IsButtonEnable),BindingMode.OneWay);
                btnRegister.SetBinding(Button.TextColorProperty,nameof(ViewModel.IsValid),BindingMode.OneWay, new ButtonDisableConverter());
                btnRegister.BackgroundColor = BrareMexColor.ButtonBlueColor.ToFormsColor();
                btnRegister.Clicked += BtnRegister_Clicked;

                var chkAcknowledge = new CalrarelCheckBox("I agree with terms and conditions",
                    nameof(ViewModel.IsAcknowledged), false, false);

                // TwoWay is needed so that ticking the box writes IsAcknowledged back into the
                // view model.
                chkAcknowledge.SetBinding(BrareMexCheckBox.IsCheckedProperty,nameof(ViewModel.IsAcknowledged),BindingMode.TwoWay);

                var termsLabel = new CalrarelLabel(NamedSize.Small,"   Terms and Conditions");
                var gestureRecognizer = new TapGestureRecognizer();
                termsLabel.GestureRecognizers.Add(gestureRecognizer);
                // The terms page opens modally over this page, so whatever was typed stays in
                // place when it is closed.
                gestureRecognizer.Tapped += async (s, e) =>
                {
                    await Navigation.PushModalAsync(new TermsConditionPage());
                };


                var lblProcessMessage = new CalrarelLabel(NamedSize.Medium,nameof(ViewModel.ProgressMessage), true)
                {
                    TextColor = Color.Red
                };

                var loadingIndicator = new CalrarelActivityIndicator(true)
                {
                    Color = Color.White
                };
                // Visibility and spinning both follow the same IsBusy flag, so the indicator
                // appears only while a registration call is in flight.
                loadingIndicator.SetBinding(IsVisibleProperty, "IsBusy");
                loadingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsBusy");
                var progressLayout = new CalrarelVerticalStackContent(loadingIndicator);

                // The argument order sets the on-screen order from top to bottom: client ID,
                // password, then reference number, even though the reference controls are created
                // first.
                var containerLayout = new CalrarelVerticalStackContent(logoLayout, clientIdLayout, passwordLayout, referenceNoLayout,
                    chkAcknowledge, termsLabel, progressLayout, btnRegister, lblProcessMessage);

                var containerSection = new CalrarelSection(false, containerLayout, verticalOptions: true);

                Content = new CalrarelScrollView(containerSection);
            }
            catch (Exception ex)
            {
                // The exception is reported under the names "LoginPage" and "InitializeLoginView",
                // so log entries from this page carry those labels.
                ProcessExceptionMessage("LoginPage", "InitializeLoginView", ex);
            }
        }
        
        private async void BtnRegister_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Throwing BrareMexException routes the failure to the first catch, which puts its
                // message in ProgressMessage rather than in a dialog.
                if (!await CheckInternet())
                {
                    throw new BrareMexException((int)ExceptionType.NoInternet);
                }

                // While a request is running, IsBusy makes repeated taps do nothing. An invalid
                // form also does nothing, without showing a message.
                if (ViewModel.IsValid && !ViewModel.IsBusy)
                {
                    ViewModel.IsBusy = true;
                    var res = await ViewModel.RegisterClientAsync();
                    
                    if (res.Code.Equals((int)ServiceResponseCode.SUCCESS))
                    {
                        // User info is loaded and the session is stored before navigating, so the
                        // next page starts with both in place.
                        await ViewModel.GetUserInfo();
                        await ViewModel.SetSession();
                        // Outside client-centric mode the user goes to HomePageNew. On Windows
                        // Phone it is pushed onto the current stack, while other platforms replace
                        // MainPage with a new navigation root.
                        if (!Settings.Current.IS_CLIENT_CENTRIC())
                        {
                            if (Device.OS == TargetPlatform.WinPhone)
                            {
                                await PushAsync(new HomePageNew(), false);
                            }
                            else
                                Application.Current.MainPage = new NavigationPage(new HomePageNew());
                        }
                        else
                        {
                            // In client-centric mode, a successful registration leads back to a
                            // fresh LoginPage built with false.
                            Application.Current.MainPage = new NavigationPage(new LoginPage(false));
                        }
                    }
                    else if(res.Code.Equals(117))
                    {
                        // Response code 117 shows a fixed credentials message instead of the
                        // server's text.
                        ViewModel.ProgressMessage = "";
                        ShowMessage("Error", "Invalid Client ID or Password.!!!");
                    }
                    else
                    {
                        ViewModel.ProgressMessage = "";
                        ShowMessage("Error", res.Message);
                    }

                    // IsBusy is cleared after every response code, including success, where
                    // MainPage may already have been replaced.
                    ViewModel.IsBusy = false;
                }
            }
            catch (BrareMexException ex)
            {
                // An exception from the connectivity check or from any view model call clears
                // IsBusy, which hides the indicator and lets the user tap again.
                ViewModel.IsBusy = false;
                ViewModel.ProgressMessage = ex.Message;
            }
            catch(Exception ex)
            {
                ViewModel.IsBusy = false;
                ProcessExceptionMessage("ClientRegistrationPage", "btnRegister_Clicked" , ex);
            }
        }
    }
}
