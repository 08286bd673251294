/*
 * Base pages for the Xamarin.Forms screens: a plain BaseView and a generic chain
 * BaseContentPage<T> → BaseView<T> → BasePage<T> that resolves its view model from the
 * AppContainer and uses it as the BindingContext. The view classes share the same helpers: alert
 * popups and exception reporting, network checks, a session-timeout check against the shared
 * Settings.Current, and wrappers around Navigation. The wrappers use a per-page IsInNavigation
 * flag so that a second push or pop started while one is still awaited is dropped. Session checks
 * compare LAST_INTERACTION_TIME with SESSION_TIMEOUT_LIMIT, then either end the session and set
 * Constants.showSessionOutMessage or refresh the timestamp.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Autofac;
using DraveTo.Core.Infras;
using DraveTo.Core.ViewModels;
using DraveTo.Forms.Helpers;
using DraveTo.Forms.NativeServices;
using DraveTo.Forms.Views.App;
using Xamarin.Forms;

namespace DraveTo.Forms.Views
{
    /// <summary>
    /// Non-generic page base with no view model of its own; the Title and Icon bindings only take
    /// effect once a caller assigns a BindingContext.
    /// </summary>
    public class BaseView : ContentPage
    {

        /// <summary>
        /// Contains the main content
        /// </summary>
        public ScrollView PageContainer;


        /// <summary>
        /// Indiciates, if this view is in any navigation event
        /// </summary>
        bool IsInNavigation;

        public BaseView()
        {

            // Both bindings resolve against the BindingContext, so the page title and icon follow
            // the bound object's Title and Icon properties when it raises change notifications.
            SetBinding(Xamarin.Forms.Page.TitleProperty, new Xamarin.Forms.Binding("Title"));
            SetBinding(Xamarin.Forms.Page.IconProperty, new Xamarin.Forms.Binding("Icon"));
            BackgroundColor = Color.White;
            // ScrollView forms the main container
            PageContainer = new ScrollView
            {
                Padding = new Thickness(0)
            };

        }


        #region Error / Messages / Notification Popups


        /// <summary>
        /// DisplayAlert is not awaited, so this returns true at once while the alert is still
        /// showing; callers cannot use the result to wait for dismissal.
        /// </summary>
        protected bool ShowMessage(string title, string msg)
        {
            DisplayAlert(title, msg, "OK");
            return true;
        }

        public bool ProcessExceptionMessage(Exception ex)
        {
            // Utils.ProcessException decides whether the error should be shown; when it returns
            // true the alert uses the ErrorTitle and ErrorMessage it exposes. The return value is
            // true on every path.
            if (Core.Utility.Utils.ProcessException("", "", ex))
            {
                ShowMessage(Core.Utility.Utils.ErrorTitle, Core.Utility.Utils.ErrorMessage);
            }
            return true;
        }

        /// <summary>
        /// Same as the overload above but passes a module and function name, as homeClick does with
        /// "Baseview" and "Home.Click".
        /// </summary>
        public bool ProcessExceptionMessage(string Module, string Func, Exception ex)
        {
            if (Core.Utility.Utils.ProcessException(Module, Func, ex))
            {
                ShowMessage(Core.Utility.Utils.ErrorTitle, Core.Utility.Utils.ErrorMessage);
            }
            return true;
        }

        protected async Task<bool> ShowError()
        {
            await base.DisplayAlert("Error!", "Oops! BrareMex some error occured while processing", "OK");
            return true;
        }




        /// <summary>
        /// The native service lookup and query run on a thread-pool thread through Task.Run, and
        /// the awaiting caller resumes afterwards; here the service comes from DependencyService.
        /// </summary>
        protected Task<bool> IsNetworkAvailable()
        {
            return Task.Run(() =>
            {
                var network = DependencyService.Get<Core.Services.INativeService>().IsNetworkAvailable();

                return network;
            });

        }
        /// <summary>
        /// Returns whether the network is available and, when it is not, awaits an alert before
        /// returning false; exceptions from the check or the alert propagate to the caller.
        /// </summary>
        protected async Task<bool> CheckInternet()
        {
            bool hasInternet = false;
            try
            {
                hasInternet = await IsNetworkAvailable();

                if (!hasInternet)
                    await DisplayAlert(
                        "Network unavailable",
                        "BrareMex needs to access internet. Please check wireless settings and turn on the service.", "OK");

            }
            catch (Exception)
            {
                throw;
            }
            return hasInternet;
        }

        /// <summary>
        /// Checks for a timeout and, if the session has ended, returns to the root page; the result
        /// tells the caller whether it should stop its own work.
        /// </summary>
        public async Task<bool> SignOutIfSessionExpired()
        {
            bool isSessionOut = IsSessionTimeOut();
            if (isSessionOut)
            {
                try
                {
                    // Any navigation failure is rethrown to the caller after IsSessionTimeOut has
                    // already ended the session.
                    await Navigation.PopToRootAsync();
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }

            return isSessionOut;
        }
        /// <summary>
        /// Returns true only when the session has just been ended; as a side effect it refreshes
        /// the last-interaction time on every call that does not time out.
        /// </summary>
        public bool IsSessionTimeOut()
        {
            bool blnReturn = false;

            try
            {
                // Example: if LAST_INTERACTION_TIME is 20 minutes in the past,
                // minutesSinceLastInteraction is 20.0.
                var minutesSinceLastInteraction = (DateTime.UtcNow.Subtract(Core.Utility.Settings.Current.LAST_INTERACTION_TIME)).TotalMinutes;

                // With a limit of 15, the value 20 exceeds it, so the session is ended; a limit of
                // 0 or less turns the timeout off, and every call then takes the else branch.
                if ((minutesSinceLastInteraction > Core.Utility.Settings.Current.SESSION_TIMEOUT_LIMIT) && (Core.Utility.Settings.Current.SESSION_TIMEOUT_LIMIT > 0))
                {

                    Core.Utility.Settings.Current.KillUserSession();
                    // Sets the shared flag that asks for a session-expired message; other code
                    // reads it later.
                    Constants.showSessionOutMessage = true;
                    blnReturn = true;
                }
                else
                {
                    // Each call that does not time out counts as an interaction, so checking often
                    // keeps the session alive.
                    Core.Utility.Settings.Current.LAST_INTERACTION_TIME = DateTime.UtcNow;
                    blnReturn = false;
                }
            }
            catch (Exception)
            {
            }
            return blnReturn;
        }
        /// <summary>
        /// Shows an alert built from the exception text, then logs the exception to the console; if
        /// building or showing the alert throws, that second exception is only logged.
        /// </summary>
        public void HandleException(Exception ex)
        {
            try
            {
                // ex.Message: message and title, separated by the message splitter
                string[] messageParts = ex.Message.Split(Constants_Splitter.MessageSplitter);

                string aTitle, aMessage;

                // For a message "text", splitter, "heading", the parts are text and heading, so
                // the alert body is text and its title is heading; with no splitter the whole
                // message is the body and the title is empty, and any parts after the second are
                // ignored.
                switch (messageParts.Length)
                {
                    case 0:
                        aMessage = aTitle = "";
                        break;
                    case 1:
                        aMessage = messageParts[0];
                        aTitle = "";
                        break;
                    default:
                        aMessage = messageParts[0];
                        aTitle = messageParts[1];
                        break;
                }
                System.Console.WriteLine(ex);

                ShowMessage(aTitle, aMessage);

            }
            catch (Exception ex1)
            {
                System.Console.WriteLine(ex1);
            }
        }

        #endregion

        #region nav bar Button Submenu

        /// <summary>
        /// Exceptions are handled inside because an async void method gives its caller nothing to
        /// await or catch.
        /// </summary>
        public async void homeClick()
        {
            try
            {
                await Navigation.PopToRootAsync();
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("Baseview", "Home.Click", ex);
            }
        }
        public async void openHelp(string helpFile)
        {

        }

        #endregion

        #region Custom Page Navigation

        /// <summary>
        /// Checks for IsInNavigation before processing the Pop operation
        /// </summary>
        /// <returns>The async.</returns>
        public async Task<Page> PopAsync(bool isAnimated = false)
        {
            // The flag is only set and read on this page instance, so a guard on one page does not
            // block navigation started from another page.
            try
            {
                // A pop requested while another navigation on this page is running returns null
                // and does nothing.
                if (IsInNavigation)
                    return null;

                IsInNavigation = true;
                // On Android the caller's isAnimated flag is used, and it defaults to false; on
                // other platforms the pop is always animated.
                var popped = await this.Navigation.PopAsync(Device.OS == TargetPlatform.Android ? isAnimated : true);
                IsInNavigation = false;

                return popped;
            }
            catch (Exception)
            {
                // Clearing the flag before rethrowing keeps a failed navigation from blocking all
                // later pushes and pops on this page.
                IsInNavigation = false;
                throw;
            }
        }

        /// <summary>
        /// Checks for IsInNavigation before processing the Modal Pop operation
        /// </summary>
        /// <returns>The modal async.</returns>
        public async Task<Page> PopModalAsync(bool isAnimated = false)
        {
            try
            {
                if (IsInNavigation)
                    return null;

                IsInNavigation = true;
                // Same platform rule for animation as PopAsync, applied to the modal stack.
                var popped = await this.Navigation.PopModalAsync(Device.OS == TargetPlatform.Android ? isAnimated : true);
                IsInNavigation = false;

                return popped;
            }
            catch (Exception)
            {
                IsInNavigation = false;
                throw;
            }
        }

        /// <summary>
        /// Checks for IsInNavigation before processing the Push operation
        /// </summary>
        /// <returns>The async.</returns>
        /// <param name="page">Page.</param>
        public async Task PushAsync(Page page, bool isAnimated = false)
        {
            try
            {
                // When another navigation is in progress the push is silently skipped and the task
                // still completes normally, so callers cannot tell the page was not shown.
                if (!IsInNavigation)
                {
                    IsInNavigation = true;
                    await this.Navigation.PushAsync(page, Device.OS == TargetPlatform.Android ? isAnimated : true);
                    IsInNavigation = false;
                }


            }
            catch (Exception)
            {
                IsInNavigation = false;
                throw;
            }
        }

        public async Task PushModalAsync(Page page, bool isAnimated = false)
        {
            try
            {
                if (!IsInNavigation)
                {
                    IsInNavigation = true;
                    // The modal push follows the same guard and animation rules as PushAsync.
                    await this.Navigation.PushModalAsync(page, Device.OS == TargetPlatform.Android ? isAnimated : true);
                    IsInNavigation = false;
                }

            }
            catch (Exception)
            {
                IsInNavigation = false;
                throw;
            }
        }

        #endregion
    }

    /// <summary>
    /// Generic base that owns a view model of type T, created once in the constructor and kept for
    /// the page's lifetime through the read-only ViewModel property.
    /// </summary>
    public class BaseContentPage<T> : ContentPage where T : IViewModel
    {

        private readonly T _viewModel;

        /// <summary>
        /// The view model for this page.
        /// </summary>
        public T ViewModel
        {
            get { return _viewModel; }
        }

        public BaseContentPage()
        {
            // T is resolved from AppContainer.Container, so it must be registered there, or
            // construction of the page throws.
            using (var scope = AppContainer.Container.BeginLifetimeScope())
                _viewModel = AppContainer.Container.Resolve<T>();

            // Setting the BindingContext here means bindings that subclasses add, including the
            // Title and Icon bindings in BaseView<T>, resolve against the view model.
            BindingContext = _viewModel;
        }

    }
    /// <summary>
    /// Generic counterpart of BaseView with the same helpers; its differences are the themed
    /// background, resolving the native service from the container, logging instead of rethrowing
    /// in CheckInternet, and signing out by pushing a SplashPage.
    /// </summary>
    public class BaseView<T> : BaseContentPage<T> where T : IViewModel
    {

        /// <summary>
        /// Contains the main content
        /// </summary>
        public ScrollView PageContainer;


        /// <summary>
        /// Indiciates, if this view is in any navigation event
        /// </summary>
        bool IsInNavigation;

        public BaseView()
        {
            // Runs after the BaseContentPage<T> constructor, so the BindingContext is already the
            // view model when these bindings are created.
            SetBinding(Xamarin.Forms.Page.TitleProperty, new Xamarin.Forms.Binding("Title"));
            SetBinding(Xamarin.Forms.Page.IconProperty, new Xamarin.Forms.Binding("Icon"));
            // Background comes from the app palette through ToFormsColor instead of the fixed
            // white used by BaseView.
            BackgroundColor = BrareMexColor.PageBackground.ToFormsColor();
            // ScrollView forms the main container
            PageContainer = new ScrollView
            {
                Padding = new Thickness(0)
            };

        }


        protected void WriteExceptionLog(Exception ex)
        {
        }

        #region Error / Messages / Notification Popups


        protected bool ShowMessage(string title, string msg)
        {
            DisplayAlert(title, msg, "OK");
            return true;
        }

        public bool ProcessExceptionMessage(Exception ex)
        {
            if (Core.Utility.Utils.ProcessException("", "", ex))
            {
                ShowMessage(Core.Utility.Utils.ErrorTitle, Core.Utility.Utils.ErrorMessage);
            }
            return true;
        }

        public bool ProcessExceptionMessage(string Module, string Func, Exception ex)
        {
            if (Core.Utility.Utils.ProcessException(Module, Func, ex))
            {
                ShowMessage(Core.Utility.Utils.ErrorTitle, Core.Utility.Utils.ErrorMessage);
            }
            return true;
        }

        protected async Task<bool> ShowError()
        {
            await base.DisplayAlert("Error!", "Oops! BrareMex some error occured while processing", "OK");
            return true;
        }




        protected Task<bool> IsNetworkAvailable()
        {
            return Task.Run(() =>
            {
                // The INativeService is resolved from the container on the worker thread each time
                // the check runs.
                var network = AppContainer.Container.Resolve<Core.Services.INativeService>().IsNetworkAvailable();

                return network;
            });

        }
        protected async Task<bool> CheckInternet()
        {
            bool hasInternet = false;
            try
            {
                // If this await throws, hasInternet stays false, so the method returns false after
                // logging.
                hasInternet = await IsNetworkAvailable();

                if (!hasInternet)
                    await DisplayAlert(
                        "Network unavailable",
                        "BrareMex needs to access internet. Please check wireless settings and turn on the service.", "OK");

            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so a failing check reads the same as no
                // network.
                Core.Utility.Utils.WriteException(ex);
            }
            return hasInternet;
        }

        /// <summary>
        /// Same title and message splitting as BaseView.HandleException: the first part is the body
        /// and the second part is the title.
        /// </summary>
        public void HandleException(Exception ex)
        {
            try
            {
                // ex.Message: message and title, separated by the message splitter
                string[] messageParts = ex.Message.Split(Constants_Splitter.MessageSplitter);

                string aTitle, aMessage;

                switch (messageParts.Length)
                {
                    case 0:
                        aMessage = aTitle = "";
                        break;
                    case 1:
                        aMessage = messageParts[0];
                        aTitle = "";
                        break;
                    default:
                        aMessage = messageParts[0];
                        aTitle = messageParts[1];
                        break;
                }
                System.Console.WriteLine(ex);

                ShowMessage(aTitle, aMessage);

            }
            catch (Exception ex1)
            {
                System.Console.WriteLine(ex1);
            }

        }

        #endregion


        #region nav bar Button Submenu

        public async void homeClick()
        {
            try
            {
                // Returns to the first page of the navigation stack; errors go through
                // ProcessExceptionMessage with fixed module and function names.
                await Navigation.PopToRootAsync();
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("Baseview", "Home.Click", ex);
            }
        }
        public async void openHelp(string helpFile)
        {

        }

        #endregion


        #region Custom Page Navigation

        /// <summary>
        /// Checks for IsInNavigation before processing the Pop operation
        /// </summary>
        /// <returns>The async.</returns>
        public async Task<Page> PopAsync(bool isAnimated = false)
        {
            try
            {
                if (IsInNavigation)
                    return null;

                IsInNavigation = true;
                // On Android the caller's isAnimated value is used, false by default; elsewhere
                // the pop is always animated.
                var popped = await this.Navigation.PopAsync(Device.OS == TargetPlatform.Android ? isAnimated : true);
                IsInNavigation = false;

                return popped;
            }
            catch (Exception)
            {
                IsInNavigation = false;
                throw;
            }
        }

        /// <summary>
        /// Checks for IsInNavigation before processing the Modal Pop operation
        /// </summary>
        /// <returns>The modal async.</returns>
        public async Task<Page> PopModalAsync(bool isAnimated = false)
        {
            try
            {
                if (IsInNavigation)
                    return null;

                IsInNavigation = true;
                // Modal pops follow the same guard and platform animation rule as PopAsync.
                var popped = await this.Navigation.PopModalAsync(Device.OS == TargetPlatform.Android ? isAnimated : true);
                IsInNavigation = false;

                return popped;
            }
            catch (Exception)
            {
                IsInNavigation = false;
                throw;
            }
        }

        /// <summary>
        /// Checks for IsInNavigation before processing the Push operation
        /// </summary>
        /// <returns>The async.</returns>
        /// <param name="page">Page.</param>
        public async Task PushAsync(Page page, bool isAnimated = false)
        {
            try
            {
                if (!IsInNavigation)
                {
                    IsInNavigation = true;
                    // If another navigation is running, the push does not happen and the call
                    // returns without error.
                    await this.Navigation.PushAsync(page, Device.OS == TargetPlatform.Android ? isAnimated : true);
                    IsInNavigation = false;
                }


            }
            catch (Exception)
            {
                IsInNavigation = false;
                throw;
            }
        }

        public async Task PushModalAsync(Page page, bool isAnimated = false)
        {
            try
            {
                if (!IsInNavigation)
                {
                    IsInNavigation = true;
                    // The modal push follows the same guard and platform animation rule as
                    // PushAsync.
                    await this.Navigation.PushModalAsync(page, Device.OS == TargetPlatform.Android ? isAnimated : true);
                    IsInNavigation = false;
                }

            }
            catch (Exception)
            {
                IsInNavigation = false;
                throw;
            }
        }

        /// <summary>
        /// Unlike BaseView, an expired session pushes a new SplashPage on top of the stack; because
        /// this goes through the guarded PushAsync, the push is skipped if this page is already
        /// navigating, yet true is still returned.
        /// </summary>
        public async Task<bool> SignOutIfSessionExpired()
        {
            bool isSessionOut = IsSessionTimeOut();
            if (isSessionOut)
            {
                try
                {
                    await this.PushAsync(new SplashPage(), false);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }

            return isSessionOut;
        }
        /// <summary>
        /// Same rule as BaseView.IsSessionTimeOut: it returns true only when the elapsed minutes
        /// exceed a positive limit, otherwise it refreshes LAST_INTERACTION_TIME. If reading the
        /// settings throws, the empty catch means it returns false.
        /// </summary>
        public bool IsSessionTimeOut()
        {
            bool blnReturn = false;

            try
            {
                var minutesSinceLastInteraction = (DateTime.UtcNow.Subtract(Core.Utility.Settings.Current.LAST_INTERACTION_TIME)).TotalMinutes;

                if ((minutesSinceLastInteraction > Core.Utility.Settings.Current.SESSION_TIMEOUT_LIMIT) && (Core.Utility.Settings.Current.SESSION_TIMEOUT_LIMIT > 0))
                {
                    Core.Utility.Settings.Current.KillUserSession();
                    Constants.showSessionOutMessage = true;
                    blnReturn = true;
                }
                else
                {
                    Core.Utility.Settings.Current.LAST_INTERACTION_TIME = DateTime.UtcNow;
                    blnReturn = false;
                }
            }
            catch (Exception)
            {
            }
            return blnReturn;
        }
        #endregion
    }
    /// <summary>
    /// Adds a view-loaded flag, result-code handling and a message-count check; it also redeclares
    /// the session methods with the same bodies, hiding those of BaseView&lt;T&gt; for calls made
    /// through a BasePage&lt;T&gt; reference.
    /// </summary>
    public class BasePage<T> : BaseView<T> where T : IViewModel
    {
        /// <summary>
        /// Starts false; it is public so derived pages can set and read it.
        /// </summary>
        public bool IsViewLoaded { get; set; } = false;

        /// <summary>
        /// Hides BaseView&lt;T&gt;.SignOutIfSessionExpired without the new keyword, so which body
        /// runs depends on the static type of the reference.
        /// </summary>
        public async Task<bool> SignOutIfSessionExpired()
        {
            bool isSessionOut = IsSessionTimeOut();
            if (isSessionOut)
            {
                try
                {
                    await this.PushAsync(new SplashPage(), false);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }

            return isSessionOut;
        }
        /// <summary>
        /// Same timeout rule and timestamp refresh as the base version; it is hidden in the same
        /// way and is what SignOutIfSessionExpired above calls.
        /// </summary>
        public bool IsSessionTimeOut()
        {
            bool blnReturn = false;

            try
            {
                var minutesSinceLastInteraction = (DateTime.UtcNow.Subtract(Core.Utility.Settings.Current.LAST_INTERACTION_TIME)).TotalMinutes;

                if ((minutesSinceLastInteraction > Core.Utility.Settings.Current.SESSION_TIMEOUT_LIMIT) && (Core.Utility.Settings.Current.SESSION_TIMEOUT_LIMIT > 0))
                {
                    Core.Utility.Settings.Current.KillUserSession();
                    Constants.showSessionOutMessage = true;
                    blnReturn = true;
                }
                else
                {
                    Core.Utility.Settings.Current.LAST_INTERACTION_TIME = DateTime.UtcNow;
                    blnReturn = false;
                }
            }
            catch (Exception)
            {
            }
            return blnReturn;
        }
        /// <summary>
        /// Code 107 shows the unregistered-account alert with a "Register" button and then returns
        /// to the root page; any other code only shows result.Message, and nothing is shown when
        /// that message is null or empty.
        /// </summary>
        public async Task ProcessErrorCode(Core.Models.DataModels.TResult result)
        {
            if (result.Code.Equals(107))
            {
                await DisplayAlert("Error", $"Your account has been unregistered from {Constants.APPLICATION_NAME}. Please contact the administrator", "Register");
                await Navigation.PopToRootAsync();
            }
            else if (!string.IsNullOrEmpty(result.Message))
                await DisplayAlert("Error", result.Message, "OK");
        }
        /// <summary>
        /// Returns true when any positive time has passed since LAST_INTERACTION_TIME and leaves
        /// the timestamp unchanged; only when the elapsed time is zero or negative does it refresh
        /// the timestamp and return false.
        /// </summary>
        public bool IsMessageCountUpdate()
        {
            bool blnReturn = false;

            try
            {
                var minutesSinceLastInteraction = (DateTime.UtcNow.Subtract(Core.Utility.Settings.Current.LAST_INTERACTION_TIME)).TotalMinutes;

                // Example: last interaction 0.5 minutes ago gives 0.5 > 0 and returns true; a
                // timestamp at or after the current time gives 0 or less and takes the else
                // branch.
                if (minutesSinceLastInteraction > 0)
                {

                    blnReturn = true;
                }
                else
                {
                    Core.Utility.Settings.Current.LAST_INTERACTION_TIME = DateTime.UtcNow;
                    blnReturn = false;
                }
            }
            catch (Exception)
            {
            }
            return blnReturn;
        }
    }
}
