/*
 * Shows a client's plan of care for a given version in a web view. The controls are built in the
 * constructor. On each appearance, after the internet and session checks pass, LoadPoc asks the
 * view model for the HTML. The web view follows the view model's Url through a one-way binding.
 * IsBusy and IsProcessing guard against overlapping loads and drive the loading overlay.
 */
using DraveTo.Core.ViewModels;
using DraveTo.Forms.Views;
using System;
using System.Linq;
using Xamarin.Forms;
using DraveTo.Forms.CustomControls;
using DraveTo.Forms.Helpers;
using DraveTo.Core.Services;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using DraveTo.Core.Infras;

namespace DraveTo.Views.Schedules
{
    public class PocViewPage : BasePage<ScheduleDetailsViewModel>
    {
        ///<Summary>
        /// Used to define form components and customizations
        ///<Summary>
        int PocVersion = 0;
        /// <summary>
        /// Unlike the acknowledgement page, this page builds its controls right away; only the data
        /// waits for OnAppearing.
        /// </summary>
        public PocViewPage(int clientNo, int versionNO)
        {
            try
            {
                Title = "Plan of Care ";
                PocVersion = versionNO;
                ToolbarItems.Clear();
                // The client number is stored on the view model, and LoadPoc reads it back from
                // there.
                ViewModel.ClientNo = clientNo;
                Initialize();
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("PocViewPage", "Constructor", ex);
            }
        }
        /// <summary>
        /// base.OnAppearing runs only when both checks pass. LoadPoc is async void and is not
        /// awaited, so this method returns before the HTML arrives, and load errors are handled
        /// inside LoadPoc.
        /// </summary>
        protected override async void OnAppearing()
        {
            try
            {
                if (!await CheckInternet())
                    return;
                if (await SignOutIfSessionExpired())
                    return;
                base.OnAppearing();
                LoadPoc();
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("PocViewPage", "OnAppearing", ex);
            }
        }
        public void Initialize()
        {
            try
            {
                CalrarelActivityIndicator _Activity_Indicator = new CalrarelActivityIndicator(true)
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Color = BrareMexColor.ThemeDarkColor.ToFormsColor()
                };
                _Activity_Indicator.SetBinding(IsVisibleProperty, new Binding("IsBusy"));
                _Activity_Indicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("IsBusy"));
                _Activity_Indicator.HorizontalOptions = LayoutOptions.CenterAndExpand;
                _Activity_Indicator.VerticalOptions = LayoutOptions.CenterAndExpand;
                _Activity_Indicator.BackgroundColor = Color.Default;

                CalrarelLabel _lblLoadingMsg = new CalrarelLabel(NamedSize.Small, "", false, false, false, Align.Left);
                _lblLoadingMsg.SetBinding(IsVisibleProperty, new Binding("IsBusy"));
                _lblLoadingMsg.SetBinding(Label.TextProperty, new Binding("LoadingMessage"));
                _lblLoadingMsg.TextColor = BrareMexColor.ThemeBlue.ToFormsColor();

                BrareMexWebView pocViewClient = new BrareMexWebView("");
                // Because the binding is one-way, whatever address the view model puts in Url is
                // displayed, and web navigation never writes back to the view model.
                pocViewClient.SetBinding(CalrarelWebView.UriProperty, new Binding("Url", BindingMode.OneWay));
                pocViewClient.VerticalOptions = LayoutOptions.FillAndExpand;
                pocViewClient.HorizontalOptions = LayoutOptions.FillAndExpand;
                CalrarelVerticalStackContent _Content_Page = new CalrarelVerticalStackContent(pocViewClient);

                _Content_Page.BackgroundColor = Color.White;
                _Content_Page.Padding = 0;
                _Content_Page.VerticalOptions = LayoutOptions.FillAndExpand;
                _Content_Page.HorizontalOptions = LayoutOptions.FillAndExpand;

                AbsoluteLayout _Page_AbsoluteLayout = new AbsoluteLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };

                // Same overlay arrangement as the acknowledgement page: the content fills the
                // layout, the spinner is centred, and the label sits at 60 percent of the height.
                AbsoluteLayout.SetLayoutFlags(_Content_Page, AbsoluteLayoutFlags.All);
                AbsoluteLayout.SetLayoutBounds(_Content_Page, new Rectangle(0, 0, 1, 1));
                AbsoluteLayout.SetLayoutFlags(_Activity_Indicator, AbsoluteLayoutFlags.PositionProportional);
                AbsoluteLayout.SetLayoutBounds(_Activity_Indicator, new Rectangle(.5, .5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));

                AbsoluteLayout.SetLayoutFlags(_lblLoadingMsg, AbsoluteLayoutFlags.PositionProportional);
                AbsoluteLayout.SetLayoutBounds(_lblLoadingMsg, new Rectangle(.5, .6, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));

                _Page_AbsoluteLayout.Children.Add(_Content_Page);
                _Page_AbsoluteLayout.Children.Add(_Activity_Indicator);
                _Page_AbsoluteLayout.Children.Add(_lblLoadingMsg);

                Content = _Page_AbsoluteLayout;
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("PocViewPage", "Initialize", ex);
            }
        }
        /// <summary>
        /// Loads the plan-of-care HTML for the stored client and version while holding the busy
        /// guard.
        /// </summary>
        public async void LoadPoc()
        {
            try
            {
                if (!await CheckInternet())
                    return;
                if (await SignOutIfSessionExpired())
                    return;
                // A load already in progress makes this call return without doing anything.
                if (ViewModel.IsProcessing || ViewModel.IsBusy)
                    return;
                ViewModel.IsBusy = true;
                ViewModel.IsProcessing = true;
                // The client number and version here are the ones saved by the constructor.
                await ViewModel.GetPocTypeHTML(ViewModel.ClientNo, this.PocVersion);
                ViewModel.LoadingMessage = " ";
                ViewModel.IsProcessing = false;
                ViewModel.IsBusy = false;

            }
            catch (Exception ex)
            {
                // The catch resets the message and both flags so a failed load does not leave the
                // overlay visible or block the next appearance.
                ViewModel.LoadingMessage = "";
                ViewModel.IsProcessing = false;
                ViewModel.IsBusy = false;
                ProcessExceptionMessage("ClientProfilePage", "btnPocType_Clicked", ex);
            }
        }
    }
}
