/*
 * Offers a choice between caregiver and client registration as two full-width buttons. Each click
 * replaces the application's main page with the matching registration page, without wrapping it in
 * a NavigationPage. The constructor swallows any exception silently, while Initialize reports its
 * own through ProcessExceptionMessage.
 */
using System;
using DraveTo.Core.ViewModels;
using DraveTo.Forms.CustomControls;
using Xamarin.Forms;

namespace DraveTo.Forms.Views.App
{
    public class ServiceSelectorPage : BaseView<LoginViewModel>
    {
        public ServiceSelectorPage()
        {
            try
            {							

                // The empty catch means a failure here leaves a blank page with nothing logged.
                Initialize();
            }
            catch (Exception)
            {
            }
        }


        void Initialize()
        {

            try
            {

                CalrarelButtonFullWidth btnRadiocaregiver = new CalrarelButtonFullWidth("Register as Caregiver");
                btnRadiocaregiver.Clicked += RadioCaregiver_Clicked;
                btnRadiocaregiver.VerticalOptions = LayoutOptions.Center;
                btnRadiocaregiver.HorizontalOptions = LayoutOptions.Fill;

                CalrarelButtonFullWidth btnRadioClient = new CalrarelButtonFullWidth("Register as Client");
                btnRadioClient.Clicked += RadioClient_Clicked;
                btnRadioClient.VerticalOptions = LayoutOptions.Center;
                btnRadioClient.HorizontalOptions = LayoutOptions.Fill;

                var buttonSelectorStack = new CalrarelVerticalStackContent(btnRadiocaregiver, btnRadioClient);
                buttonSelectorStack.Spacing = 30;
                buttonSelectorStack.Padding = 30;
                buttonSelectorStack.VerticalOptions = LayoutOptions.Center;
                buttonSelectorStack.HorizontalOptions = LayoutOptions.Fill;

                var scrollView = new CalrarelScrollView(buttonSelectorStack);

                var panel = new CalrarelSection(false, scrollView);
                // The section already holds a scroll view, so the stack ends up inside two nested
                // scroll views.
                Content = new CalrarelScrollView(panel);
            }
            catch (Exception ex)
            {
                // Errors are logged with the LoginPage and InitializeLoginView labels, not this
                // page's names.
                ProcessExceptionMessage("LoginPage", "InitializeLoginView", ex);

            }
        }
        void RadioClient_Clicked(object sender, EventArgs e)
        {
            // The new page becomes the root directly, so there is no back stack to this selector.
            Application.Current.MainPage = new ClientRegistrationPage();
        }

        void RadioCaregiver_Clicked(object sender, EventArgs e)
        {
            Application.Current.MainPage = new RegistrationPage();
        }
    }
}
