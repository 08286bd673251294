/*
 * Runs the sign-in screen. Initialize builds a scrolling form whose controls bind to
 * LoginViewModel, with some fields shown or hidden by Settings.Current.IS_CLIENT_CENTRIC(). Each
 * time the page appears it loads user details and, if that succeeds, the user list, then shows a
 * pending session-timeout alert. A login tap or the password field's Completed event validates
 * input, stores company and caregiver ids in Settings, and calls the view model's login. On
 * success it handles any app-update prompt, saves the token and session, and opens the home page;
 * on failure ProcessLoginResponse handles the error code.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using DraveTo.Core.Infras;
using DraveTo.Core.Models.JSON;
using DraveTo.Core.Utility;
using DraveTo.Core.ViewModels;
using DraveTo.Forms.CustomControls;
using DraveTo.Forms.Helpers;
using Xamarin.Forms;
using DraveTo.Core.Services;

namespace DraveTo.Forms.Views.App
{
    public class LoginPage : BaseView<LoginViewModel>
    {
        private readonly bool _isOpenedAsModel;
        /// <summary>
        /// Passed to ViewModel.GetUserDetails on every OnAppearing; stays 0 when the constructor
        /// default is used.
        /// </summary>
        private readonly int _caregiverId;
        private readonly int _referenceId;

        /// <summary>
        /// Any exception here is caught and reported rather than thrown, so the page is still
        /// created; the fields are assigned before Initialize runs.
        /// </summary>
        public LoginPage(bool isOpendedAsModel, int caregiverId = 0, int referenceid = 0)
        {
            try
            {
                _isOpenedAsModel = isOpendedAsModel;
                _caregiverId = caregiverId;
                _referenceId = referenceid;
                NavigationPage.SetHasNavigationBar(this, false);
                Initialize();
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("LoginPage", "Constructor", ex);
            }
        }

        /// <summary>
        /// Runs again on every appearance. GetUserlist and the timeout alert run only when
        /// GetUserDetails returns true. The flag is cleared only after the alert is dismissed, so
        /// the alert shows once per timeout.
        /// </summary>
        protected async override void OnAppearing() 
        {
            base.OnAppearing();
            try
            {
                var reslut = await ViewModel.GetUserDetails(_caregiverId, _referenceId);
                if (reslut)
                {
                    await ViewModel.GetUserlist();
                    if (Constants.showSessionOutMessage)
                    {
                        await DisplayAlert("Session out","Your login session has timed out. Please re-login to activate the session", "Login");
                        Constants.showSessionOutMessage = false;
                    }
                }
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("LoginPage", "OnAppearing", ex);
            }
        }

        /// <summary>
        /// Clearing the flag on leaving means a timeout alert that OnAppearing did not show is
        /// dropped rather than shown on a later visit.
        /// </summary>
        protected override void OnDisappearing()
        {
            try
            {
                base.OnDisappearing();
                Constants.showSessionOutMessage = false;
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("LoginPage", "OnDisappearing", ex);
            }
        }

        /// <summary>
        /// Shared handler for the LOGIN button's Clicked and the password entry's Completed event,
        /// so it can fire twice for one attempt. The checks run in order: connectivity, login id
        /// (client-centric only), password, IsValid, then the IsBusy guard.
        /// </summary>
        private async void btnLogin_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The BrareMexException is caught below and its message goes to
                // ViewModel.ProgressMessage instead of an alert.
                if (!await CheckInternet()) throw new BrareMexException((int)ExceptionType.NoInternet);

                // In client-centric mode a caregiver login id is required. In the other mode only
                // the password is checked here.
                if (Settings.Current.IS_CLIENT_CENTRIC() && string.IsNullOrWhiteSpace(ViewModel.CGLoginId))
                {
                    await DisplayAlert("Error!", "Please enter your Login id.", "Ok");
                    ViewModel.IsBusy = false;
                    return;
                }

                if(string.IsNullOrEmpty(ViewModel.Password))
                {
                    await DisplayAlert("Error!", "Please enter your password.", "Ok");
                    ViewModel.IsBusy = false;
                    return;
                }

                // Fails silently; the button's text colour is bound to IsValid through
                // ButtonDisableConverter, which gives the visual cue.
                if (!ViewModel.IsValid) return;

                // Blocks a second concurrent sign-in, for example when Completed and Clicked both
                // fire for the same attempt.
                if (ViewModel.IsBusy) return;

                ViewModel.IsBusy = true;
                ViewModel.LoadingMessage = "Signing in...";

                // Written to Settings before the login call, so these ids stay stored even when
                // login fails. A value that Convert.ToInt32 cannot parse throws, and the general
                // catch handles it.
                Settings.Current.COMPANY_ID = Convert.ToInt32(ViewModel.CompanyID);
                // In client-centric mode the stored caregiver id is left as it is; the entered
                // CGLoginId identifies the caregiver instead.
                if (!Settings.Current.IS_CLIENT_CENTRIC())
                    Settings.Current.CAREGIVER_ID = Convert.ToInt32(ViewModel.CareGiverID);

                JAuthenticateRespose response = await ViewModel.LoginUserAsync();

                if (response.Error.ResponseCode == (int)ServiceResponseCode.SUCCESS)
                {
                    // Failures in the update check are reported here and do not stop the login;
                    // the token, the session and the navigation below still run.
                    try
                    {
                        await ViewModel.GetAppUpdateInfo();

                        // The push token is sent only for non-client-centric logins, and only
                        // while the setting says it has not yet reached the server.
                        if (!Settings.Current.IS_CLIENT_CENTRIC() && !Settings.Current.IS_TOKEN_UPDATEDTOSERVER)
                        {
                            await ViewModel.UpdateNotificationToken();
                        }
                        // After the reset in the else branch both timestamps are
                        // DateTime.MinValue, so these spans are very large and the optional prompt
                        // passes its thresholds on the next new version.
                        var daysSinceLastCheck = DateTime.UtcNow.Subtract(Settings.Current.LAST_CHECKED_FOR_UPDATES).TotalDays;
                        var minutesSinceLastAlert = DateTime.UtcNow.Subtract(Settings.Current.LAST_ALERTED_FOR_APP_UPDATES).TotalMinutes;
                        if (Settings.Current.IS_NEW_VERSION_AVAILABLE)
                        {
                            // Forced update: once the deferral count FREQ_TO_CHECK_UPDATES reaches
                            // UPDATE_WARNING_COUNTER and the update is mandatory, the alert has a
                            // single button. With a counter of 3, the third "Later" makes the next
                            // login forced. App_update_tap is not awaited, and MainPage is
                            // replaced at once. The return skips saving the token and session, so
                            // the user is not logged in.
                            if (Settings.Current.FREQ_TO_CHECK_UPDATES >= Settings.Current.UPDATE_WARNING_COUNTER && Settings.Current.IS_APP_UPDATE_MANDATORY)
                            {
                                await DisplayAlert("Upgrade Available", string.Format("There is a  new version ({0}) avaialble to download at {1}.\nWhat's new in this version? \n-{2}", Settings.Current.NEW_APP_VERSION, Settings.Current.PLATFORM_CONTEXT == (int)DevicePlatformClass.android ? "Play Store" : Settings.Current.PLATFORM_CONTEXT == (int)DevicePlatformClass.ios ? "App Store" : "Window store", Settings.Current.APP_UPDATE_MESSAGE), "Download Now");
                                App_update_tap();
                                Application.Current.MainPage = new SplashPage();
                                return;
                            }
                            else if (minutesSinceLastAlert >= 1 && daysSinceLastCheck >= 1)
                            {
                                bool confirm = await DisplayAlert("BrareMex Updates", string.Format("There is a  new version ({0}) avaialble to download at {1}.\nWhat's new in this version? \n-{2}", Settings.Current.NEW_APP_VERSION, Settings.Current.PLATFORM_CONTEXT == (int)DevicePlatformClass.android ? "Play Store" : Settings.Current.PLATFORM_CONTEXT == (int)DevicePlatformClass.ios ? "App Store" : "Window store", Settings.Current.APP_UPDATE_MESSAGE), "Download Now", "Later");
                                // Either answer increments the deferral counter and stamps both
                                // times. "Download Now" also opens the store and restarts at
                                // SplashPage without finishing login. "Later" continues the login.
                                if (confirm)
                                {
                                    App_update_tap();
                                    Settings.Current.FREQ_TO_CHECK_UPDATES++;
                                    Settings.Current.LAST_ALERTED_FOR_APP_UPDATES = DateTime.UtcNow;
                                    Settings.Current.LAST_CHECKED_FOR_UPDATES = DateTime.UtcNow;
                                    Application.Current.MainPage = new SplashPage();
                                    return;
                                }
                                else
                                {
                                    Settings.Current.FREQ_TO_CHECK_UPDATES++;
                                    Settings.Current.LAST_ALERTED_FOR_APP_UPDATES = DateTime.UtcNow;
                                    Settings.Current.LAST_CHECKED_FOR_UPDATES = DateTime.UtcNow;
                                }

                            }
                        }
                        else
                        {
                            // No pending version: the counters reset, so the next new version
                            // starts from zero deferrals and is prompted on the first login.
                            Settings.Current.FREQ_TO_CHECK_UPDATES = 0;
                            Settings.Current.LAST_CHECKED_FOR_UPDATES = DateTime.MinValue;
                            Settings.Current.LAST_ALERTED_FOR_APP_UPDATES = DateTime.MinValue;
                        }

                    }
                    catch (Exception ex)
                    {
                        ProcessExceptionMessage("LoginPage", "LoginUser", ex);
                    }

                    // The token is stored before SetSession so the saved session includes it; this
                    // runs whether or not the update block threw.
                    Settings.Current.BrareMexAPIAccessToken = response.BrareMexAPIAccessToken;
                    await ViewModel.SetSession(); //Save session

                    await ViewModel.GetUserInfo();

                    await ViewModel.SyncErrorLogsIfAny();

                    // Windows Phone pushes onto the existing stack. Other platforms replace the
                    // root page, so back navigation cannot return to this login page.
                    if (Device.OS == TargetPlatform.WinPhone)
                    {
                        await PushAsync(new HomePageNew(), false);
                    }
                    else
                       Application.Current.MainPage = new NavigationPage(new HomePageNew());

                }
                else
                {
                    // Any non-success code goes to ProcessLoginResponse, which may unregister the
                    // user and restart the app.
                    await ProcessLoginResponse(response);
                }

                // Also runs after navigating away on success, so the view model's busy state is
                // cleared whichever branch ran.
                ViewModel.LoadingMessage = string.Empty;
                ViewModel.IsBusy = false;
            }
            catch (BrareMexException ex)
            {
                // Expected failures such as no connectivity set ProgressMessage; other exceptions
                // go to ProcessExceptionMessage.
                ViewModel.IsBusy = false;
                ViewModel.ProgressMessage = ex.Message;
            }
            catch (Exception ex)
            {
                ViewModel.IsBusy = false;
                ProcessExceptionMessage("LoginPage", "LoginUser", ex);
            }
        }

        /// <summary>
        /// Same platform split as after login: a push on Windows Phone, a root replacement
        /// elsewhere.
        /// </summary>
        private async void LoginOtherUser_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (Device.OS == TargetPlatform.WinPhone)
                {
                    await PushAsync(new UserAccountPage(false), false);
                }
                else
                {
                    Application.Current.MainPage = new NavigationPage(new UserAccountPage(false));
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged, with no message to the user.
                WriteExceptionLog(ex);
            }
        }

        private async void RegNew_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (Device.OS == TargetPlatform.WinPhone)
                {
                    await PushAsync(new RegistrationPage(), false);
                }
                else
                {
                    Application.Current.MainPage = new NavigationPage(new RegistrationPage());
                }
            }
            catch (Exception ex)
            {
                WriteExceptionLog(ex);
            }
        }

        /// <summary>
        /// Builds the whole view once, at construction. Visibility that depends on
        /// IS_CLIENT_CENTRIC() is read only here, so a later change to that setting does not update
        /// this page. Controls created with property-name strings bind to the matching view-model
        /// properties.
        /// </summary>
        void Initialize()
        {
            try
            {
                var agencyLogo = new CalrarelImage("")
                {
                    Aspect = Aspect.AspectFit
                };
                // The agency logo starts empty and takes its source from CompanyLogoImage when
                // that loads.
                agencyLogo.SetBinding<LoginViewModel>(Image.SourceProperty, vm => vm.CompanyLogoImage);

                var compLogo = new CalrarelVerticalStackContent(agencyLogo)
                {
                    VerticalOptions = LayoutOptions.Fill,
                    Padding = new Thickness(40, 15, 40, 15)
                };

                // The user icon shows only in non-client-centric mode; the caregiver id label, its
                // entry and the password label show only in client-centric mode.
                var userLogo = new CalrarelImage("_ic_user_login.png")
                {
                    Aspect = Aspect.AspectFit,
                    IsVisible = !Settings.Current.IS_CLIENT_CENTRIC()
                };

                var compLabel = new CalrarelLabel(NamedSize.Micro, "CompanyName", true, false, false, Align.Left)
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    
                };

                var usrName = new CalrarelLabel(NamedSize.Small, "UserName", true, false, false, Align.Left)
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    
                };

                var lblCaregiverId = new CalrarelLabel(NamedSize.Medium, "Caregiver ID", false, true, false, Align.Left)
                {
                    IsVisible = Settings.Current.IS_CLIENT_CENTRIC(),
                    
                };

                // Bound to CGLoginId, which btnLogin_Clicked requires in client-centric mode.
                // Device.OnPlatform takes iOS, Android and Windows Phone values in that order, so
                // the text is black on iOS and white elsewhere.
                var cgIdEntry = new CalrarelEntry(nameof(ViewModel.CGLoginId), 300, "Caregiver ID")
                { Keyboard = Keyboard.Numeric, 
                  IsVisible = Settings.Current.IS_CLIENT_CENTRIC(),
                  PlaceholderColor = Device.OnPlatform(Color.Black, Color.White, Color.White),
                  TextColor = Device.OnPlatform(Color.Black, Color.White, Color.White)
                };

                var layUsrDets = new CalrarelVerticalStackContent(lblCaregiverId, cgIdEntry);

                var lblPassword = new CalrarelLabel(NamedSize.Medium, "Password", false, true, false, Align.Left)
                {
                    IsVisible = Settings.Current.IS_CLIENT_CENTRIC(),
                };

                var txtPassword = new CalrarelEntry(nameof(ViewModel.Password), 300, "Password")
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    TextColor = Device.OnPlatform(Color.Black, Color.White, Color.White),
                    IsPassword = true,
                    PlaceholderColor = Device.OnPlatform(Color.Black, Color.White, Color.White)
                };
                // Gives iOS a white field behind the black text chosen above for that platform.
                if (Device.OS == TargetPlatform.iOS)
                {
                    txtPassword.BackgroundColor = Color.White;
                }

                // Pressing return in the password field starts a login, relying on the IsBusy
                // guard against a duplicate run.
                txtPassword.Completed += btnLogin_Clicked;

                if (Device.OS == TargetPlatform.WinPhone)
                {
                    txtPassword.HeightRequest = 70;
                }
                var layPassword = new CalrarelVerticalStackContent(false, lblPassword, txtPassword);

                var layLogin = new CalrarelVerticalStackContent(compLogo, userLogo, usrName, compLabel, layUsrDets, layPassword) { Spacing = 10, HorizontalOptions = LayoutOptions.CenterAndExpand};

                var btnLogin = new CalrarelButton("LOGIN", 300, false)
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand
                };
                // The button hides while IsBusy is true and the progress spinner shows in its
                // place; its text colour reflects IsValid.
                btnLogin.SetBinding<LoginViewModel>(IsVisibleProperty, vm => vm.IsBusy, converter: new NotConverter(), mode: BindingMode.OneWay);
                btnLogin.SetBinding<LoginViewModel>(Button.TextColorProperty, vm => vm.IsValid, converter: new ButtonDisableConverter(), mode: BindingMode.OneWay);
                btnLogin.BackgroundColor = BrareMexColor.ButtonBlueColor.ToFormsColor();
                btnLogin.Clicked += btnLogin_Clicked;

                if (Settings.Current.IS_CLIENT_CENTRIC())
                {
                    btnLogin.Text = "LOGIN CAREGIVER";
                }

                var regNew = new CalrarelLabel(NamedSize.Medium, "Register new Account", false, false, true, Align.Left)
                {
                    LineBreakMode = LineBreakMode.WordWrap,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.Start,
                    TextColor = Color.White,
                    FontSize = 18
                };

                regNew.SetBinding<LoginViewModel>(IsVisibleProperty, vm => vm.IsBusy, converter: new NotConverter(), mode: BindingMode.OneWay);
                regNew.IsVisible = !Settings.Current.IS_CLIENT_CENTRIC();

                var tapRegNew = new TapGestureRecognizer();
                regNew.GestureRecognizers.Add(tapRegNew);
                tapRegNew.Tapped += RegNew_Tapped;

                var loginOther = new CalrarelLabel(NamedSize.Medium, "Login with other Account", false, false, true, Align.Left)
                {
                    LineBreakMode = LineBreakMode.WordWrap,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    TextColor = Color.White,
                    FontSize = 18
                };
                // Shown unless the view model sets OtherUserLoginHidden.
                loginOther.SetBinding<LoginViewModel>(IsVisibleProperty, vm => vm.OtherUserLoginHidden, converter: new NotConverter(), mode: BindingMode.OneWay);
                var tapLoginOther = new TapGestureRecognizer();
                loginOther.GestureRecognizers.Add(tapLoginOther);
                tapLoginOther.Tapped += LoginOtherUser_Tapped;

                var progMsg = new CalrarelLabel(NamedSize.Medium, "ProgressMessage", true, false, false, Align.Left)
                {

                    TextColor = Color.Red
                };

                // Visible and spinning only while IsBusy is true, the opposite of the login
                // button.
                var progress = new CalrarelActivityIndicator(true)
                {
                    Color = Color.White
                };
                progress.SetBinding(IsVisibleProperty, nameof(ViewModel.IsBusy));
                progress.SetBinding(ActivityIndicator.IsRunningProperty,
                                   nameof(ViewModel.IsBusy));
                var stackProgress = new CalrarelVerticalStackContent(progress);

                // Vertical order: logo and fields, spinner, login button, register link,
                // other-account link.
                var layMain = new CalrarelVerticalStackContent(layLogin, stackProgress, btnLogin, regNew, loginOther) { Spacing = 20,  Padding = 0 };
                var relScroll = new CalrarelSection(false, new CalrarelScrollView(layMain), 0, true);
                Content = new CalrarelScrollView(relScroll);
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("LoginPage", "InitializeLoginView", ex);
            }
        }

        /// <summary>
        /// Code 107 shows a fixed unregistered message; code 105 shows the server's message. Both
        /// unregister the user, reset REG_CLIENT_ID to 0, and restart at SplashPage. Any other code
        /// shows an alert only when the server message is non-empty, so an empty message gives no
        /// feedback.
        /// </summary>
        public async Task ProcessLoginResponse(JAuthenticateRespose result)
        {
            try
            {
                if (result.Error.ResponseCode.Equals(107))
                {
                    await DisplayAlert("Error", "Your account has been unregistered from " + Constants.APPLICATION_NAME + ". Please contact the administrator", "Register");
                    await ViewModel.UnRegisterUser();
                    Settings.Current.REG_CLIENT_ID = 0;
                    Application.Current.MainPage = new NavigationPage(new SplashPage());
                }
                else if (result.Error.ResponseCode.Equals(105))
                {
                    await DisplayAlert("Error", result.Error.Message, "Re-register");
                    await ViewModel.UnRegisterUser();
                    Settings.Current.REG_CLIENT_ID = 0;
                    Application.Current.MainPage = new NavigationPage(new SplashPage());
                }
                else
                {
                    if (!string.IsNullOrEmpty(result.Error.Message)) await DisplayAlert("Error", result.Error.Message, "OK");
                }
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("LoginPage", "ProcessLoginResponse", ex);
            }
        }

        /// <summary>
        /// async void, so callers cannot await it; login flow moves on while the store redirect
        /// runs. Its no-connectivity exception is caught by the general handler here and reported,
        /// not sent to ProgressMessage.
        /// </summary>
        private async void App_update_tap()
        {
            try
            {
                if (!await CheckInternet()) throw new BrareMexException((int)ExceptionType.NoInternet);

                ViewModel.IsBusy = true;
                // Runs the platform store redirect on a thread-pool thread; IsBusy stays true
                // until it returns.
                await Task.Run(() => DependencyService.Get<INativeService>().ReDirectToStore());
                ViewModel.IsBusy = false;
            }
            catch (Exception ex)
            {
                ViewModel.IsBusy = false;
                ProcessExceptionMessage("Login", "App_update_tap", ex);
            }

        }
    }
}
