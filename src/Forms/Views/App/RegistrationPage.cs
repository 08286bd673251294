/*
 * Builds a caregiver registration form bound to a RegistrationViewModel, registers the device, and
 * routes the user onward. The constructor hides the navigation bar and lays out the controls, and
 * OnAppearing asks the view model for the user list each time the page shows. Pressing register
 * checks connectivity and stores the entered ids in Settings. It then calls the view model to
 * register, and on success loads user info and a session before replacing the main page. Tapping
 * back-to-login opens the account chooser or the login page, depending on how many stored users
 * come back.
 */
using System;
using DraveTo.Core.Infras;
using DraveTo.Core.Models.DataModels;
using DraveTo.Core.Utility;
using DraveTo.Core.ViewModels;
using DraveTo.Forms.CustomControls;
using DraveTo.Forms.Helpers;
using DraveTo.Views;
using DraveTo.Views.Helps;
using Xamarin.Forms;
using Color = Xamarin.Forms.Color;

namespace DraveTo.Forms.Views.App
{
    public class RegistrationPage : BaseView<RegistrationViewModel>
    {
        public RegistrationPage()
        {
            try
            {
                NavigationPage.SetHasNavigationBar(this, false);
                // Initilize catches its own exceptions, so this try mainly guards
                // SetHasNavigationBar.
                Initilize();


            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("RegistrationPage", "Constructor", ex);
            }
        }

        /// <summary>
        /// Because this is async void, nothing awaits it; any failure after the await must be
        /// caught here or it would be unobserved.
        /// </summary>
        protected override async void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                // The returned list is discarded here, and the call repeats on every appearance,
                // not only the first.
                await ViewModel.GetUserlist();
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("RegistrationPage", "OnAppearing", ex);
            }
        }

        protected override void OnDisappearing()
        {
            try
            {
                base.OnDisappearing();
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("RegistrationPage", "OnDisappearing", ex);
            }

        }


        public void Initilize()
        {
            try
            {
                CalrarelImage logoimg = new CalrarelImage("_ic_braremex_logo_small.png")
                {
                    Aspect = Aspect.AspectFit
                };

                var logo = new CalrarelVerticalStackContent(logoimg)
                {
                    VerticalOptions = LayoutOptions.Fill,
                    Padding = new Thickness(40, 15, 40, 15)
                };

                var lblReferenceNo = new CalrarelLabel(NamedSize.Medium, "Reference No", false, true);
                // A numeric keyboard fits this field because btnRegister_Clicked passes
                // ReferenceNo through Convert.ToInt32 into COMPANY_ID.
                var txtReferenceNo = new CalrarelEntry("ReferenceNo", 150, "Reference No")
                {
                    Keyboard = Keyboard.Numeric,
                    PlaceholderColor = Device.OnPlatform(Color.Black, Color.White, Color.White),
                    TextColor = Device.OnPlatform(Color.Black, Color.White, Color.White)
                };

                var vReferenceNo = new CalrarelVerticalStackContent(lblReferenceNo, txtReferenceNo);




                var lblUserName = new CalrarelLabel(NamedSize.Medium, "Caregiver ID", false, true);
                // The Caregiver ID is read back as ViewModel.UserName and converted to
                // CAREGIVER_ID, so it must also be numeric.
                var txtUserName = new CalrarelEntry("UserName", 150, "Caregiver ID")
                {
                    Keyboard = Keyboard.Numeric,
                    PlaceholderColor = Device.OnPlatform(Color.Black, Color.White, Color.White),
                    TextColor = Device.OnPlatform(Color.Black, Color.White, Color.White)
                };

                var vUserName = new CalrarelVerticalStackContent(lblUserName, txtUserName);

                var lblPassword = new CalrarelLabel(NamedSize.Medium, "Password", false, true);
                var txtPassword = new CalrarelEntry("Password", 150, "Password")
                {
                    PlaceholderColor = Device.OnPlatform(Color.Black, Color.White, Color.White),
                    IsPassword = true,
                    TextColor = Device.OnPlatform(Color.Black, Color.White, Color.White)
                };
                var vPassword = new CalrarelVerticalStackContent(false, lblPassword, txtPassword);

                CalrarelButtonFullWidth btnRegister = new CalrarelButtonFullWidth("REGISTER CAREGIVER");
                // Enabled state follows IsButtonEnable while text color follows IsValid through
                // ButtonDisableConverter, so two separate view model properties drive the button's
                // look.
                btnRegister.SetBinding(IsEnabledProperty, new Binding("IsButtonEnable", BindingMode.OneWay));
                btnRegister.SetBinding(Button.TextColorProperty, new Binding("IsValid", BindingMode.OneWay,
                     converter: new ButtonDisableConverter()));
                btnRegister.BackgroundColor = BrareMexColor.ButtonBlueColor.ToFormsColor();
                btnRegister.Clicked += btnRegister_Clicked;


                CalrarelCheckBox chkAcknowledge = new CalrarelCheckBox("I agree with terms and conditions", "IsAcknowledged", false, false);
                // TwoWay binding so ticking the box writes IsAcknowledged back to the view model,
                // not just displays it.
                chkAcknowledge.SetBinding(CalrarelCheckBox.IsCheckedProperty,
                   new Binding("IsAcknowledged", BindingMode.TwoWay));


                var lblTerms = new CalrarelLabel(NamedSize.Small, "   Terms and Conditions");
                var tapAcknowledge = new TapGestureRecognizer();
                lblTerms.GestureRecognizers.Add(tapAcknowledge);
                // The terms page is pushed modally, so this page and its typed values stay
                // underneath.
                tapAcknowledge.Tapped += async (s, e) =>
                {
                    await Navigation.PushModalAsync(new TermsConditionPage());
                };
                // The catch handlers below report BrareMexException text through
                // ViewModel.ProgressMessage, which this red label is created with.
                var lblErrorMessage = new CalrarelLabel(NamedSize.Medium, "ProgressMessage", true, false);
                lblErrorMessage.TextColor = Color.Red;
                var indicator = new CalrarelActivityIndicator(true)
                {
                    Color = Color.White
                };

                // Visibility and spinning both follow IsBusy, so the indicator shows only while a
                // registration is in flight.
                indicator.SetBinding(CalrarelActivityIndicator.IsVisibleProperty, "IsBusy");
                indicator.SetBinding(CalrarelActivityIndicator.IsRunningProperty, "IsBusy");

                var progressLayout = new CalrarelVerticalStackContent(indicator);

                CalrarelLabel lblBackToLogin = new CalrarelLabel(NamedSize.Medium, "Back to Login", false, false, true)
                {
                    TextColor = Color.White,
                    FontSize = 18
                };
                // Shown only when OtherUserloginVisible is true in the view model.
                lblBackToLogin.SetBinding(CalrarelLabel.IsVisibleProperty, new Binding("OtherUserloginVisible", mode: BindingMode.OneWay));
                lblBackToLogin.LineBreakMode = LineBreakMode.WordWrap;
                lblBackToLogin.HorizontalOptions = LayoutOptions.CenterAndExpand;
                lblBackToLogin.VerticalOptions = LayoutOptions.Start;
                var loginback = new TapGestureRecognizer();
                lblBackToLogin.GestureRecognizers.Add(loginback);
                loginback.Tapped += Loginback_Tapped;


                // Argument order sets the on-screen order: Caregiver ID, password, then reference
                // number, which differs from the order the controls are built above.
                CalrarelVerticalStackContent stackMain = new CalrarelVerticalStackContent
                (
                    logo,
                    vUserName,
                    vPassword,
                    vReferenceNo,
                    chkAcknowledge,
                    lblTerms,
                    progressLayout,
                    btnRegister,
                    lblErrorMessage,
                    lblBackToLogin
                );


                var panel = new CalrarelSection(content: stackMain);

                Content = new CalrarelScrollView(panel);
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("RegistrationPage", "Initilize", ex);
            }
        }

        /// <summary>
        /// Registration runs only when the view model reports IsValid and is not already busy.
        /// IsBusy is set for the duration, and both catch blocks reset it so the button and
        /// indicator recover after a failure.
        /// </summary>
        async void btnRegister_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Connectivity is checked before anything else; the thrown BrareMexException lands
                // in the first catch, which shows its message via ProgressMessage.
                if (!await CheckInternet())
                    throw new BrareMexException((int)ExceptionType.NoInternet);


                // The IsBusy check makes repeated taps do nothing while a previous request has not
                // finished.
                if (ViewModel.IsValid && !ViewModel.IsBusy)
                {
                    ViewModel.IsBusy = true;                    
                    // Settings are written before the server call, so they keep these values even
                    // if registration fails. Convert.ToInt32 turns "0042" into 42, but empty,
                    // non-numeric or out-of-range text throws and ends in the general catch.
                    Settings.Current.CAREGIVER_ID = Convert.ToInt32(ViewModel.UserName);
                    Settings.Current.COMPANY_ID = Convert.ToInt32(ViewModel.ReferenceNo);
                    TResult res = await ViewModel.RegisterUserAsync();
                    if (res.Code.Equals((int)ServiceResponseCode.SUCCESS))
                    {

                         // User info and then the session are loaded in sequence before
                         // IS_CLIENT_CENTRIC is read to pick the next page.
                         await ViewModel.GetUserInfo();
                      
                        await ViewModel.SetSession();
                        // A caregiver-centric setup goes straight to the home page; a
                        // client-centric one is sent to the login page instead.
                        if (!Settings.Current.IS_CLIENT_CENTRIC())
                        {
                            // On WinPhone the home page is pushed onto the current stack without
                            // animation; elsewhere it becomes the new root, discarding this page.
                            if (Device.OS == TargetPlatform.WinPhone)
                            {
                                await PushAsync(new HomePageNew(), false);
                            }
                            else
                                Application.Current.MainPage = new NavigationPage(new HomePageNew());
                        }
                        else
                        {
                            Application.Current.MainPage = new NavigationPage(new LoginPage(false));
                        }
                    }
                    else
                    {
                        // On a non-success code, the inline message is cleared and the server's
                        // message is shown in a dialog instead.
                        ViewModel.ProgressMessage = "";
                        ShowMessage("Error", res.Message);
                    }





                    // Reached on both the success and failure paths, so the button is usable again
                    // if this page is still shown.
                    ViewModel.IsBusy = false;


                }
            }
            catch (BrareMexException ex)
            {
                ViewModel.IsBusy = false;
                ViewModel.ProgressMessage = ex.Message;
            }
            catch (Exception ex)
            {
                ViewModel.IsBusy = false;
                ProcessExceptionMessage("RegistrationPage", "btnRegister_Clicked", ex);
            }


        }

       


        /// <summary>
        /// Leaves the registration form for an existing-account page; it is ignored while
        /// registration is running.
        /// </summary>
        async void Loginback_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (!await CheckInternet())
                    throw new BrareMexException((int)ExceptionType.NoInternet);

                // Prevents leaving the page in the middle of a registration request.
                if (ViewModel.IsBusy)
                    return;

                var users = await ViewModel.GetUserlist();

                // A null list leaves the user on this page with no message.
                if (users != null)
                {

                    // More than one stored user opens the account chooser; zero or one opens the
                    // plain login page.
                    if (users.Count > 1)
                    {
                        if (Device.OS == TargetPlatform.WinPhone)
                        {
                            await PushAsync(new UserAccountPage(false), false);
                        }
                        else
                            Application.Current.MainPage = new NavigationPage(new UserAccountPage(false));
                    }
                    else
                    {
                        if (Device.OS == TargetPlatform.WinPhone)
                        {
                            await PushAsync(new LoginPage(false), false);
                        }
                        else
                            Application.Current.MainPage = new NavigationPage(new LoginPage(false));
                    }
                }

            }
            catch (BrareMexException ex)
            {
                ViewModel.IsBusy = false;
                ViewModel.ProgressMessage = ex.Message;
            }
            catch (Exception ex)
            {
                ViewModel.IsBusy = false;
                // The error is logged under the name btnbackTologin_Clicked rather than this
                // handler's name.
                ProcessExceptionMessage("RegistrationPage", "btnbackTologin_Clicked", ex);
            }
        }
    }
}
