/*
 * Builds a page that explains device logging and lets the user send logs to the server by tapping
 * an icon. Initialize places a description, a send icon with caption, and a no-logs message in one
 * AbsoluteLayout inside a card, and both the send controls and the message take their visibility
 * from the view model's IsSyncEnable. Each time the page appears it awaits the view model's
 * HasException. Tapping the icon runs a guarded, confirmed upload through SendErrorReport and then
 * pops the page.
 */
using System;
using System.Linq;
using DraveTo.Core.Infras;
using DraveTo.Core.Utility;
using DraveTo.Core.ViewModels;
using DraveTo.Forms.CustomControls;
using DraveTo.Forms.Views;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;

namespace DraveTo.Views.Helps
{
    public class LogReportPage : BasePage<LogReportViewModel>
    {
        #region constructor

        public LogReportPage()
        {
            try
            {
                Title = "Report Error";
                Initialize();
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("LogReportPage", "Constructor", ex);
            }
        }
        #endregion

        #region Page Events

        /// <summary>
        /// Runs on every appearance, not only the first: base.OnAppearing comes first, then
        /// HasException is awaited. Because the method is async void, nothing can await it, so
        /// failures must be caught here.
        /// </summary>
        protected override async void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                await ViewModel.HasException();
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("LogReportPage", "OnAppearing", ex);
            }
        }
       
        #endregion

        #region Initilaize

        public void Initialize()
        {
            try
            {
                var lblDescription = new CalrarelLabel(NamedSize.Small, "BrareMex Mobile app keeps track of device logs in case there is an issue with in the system. BrareMex can ask to send these logs to BrareMex Server in order to help development team to troubleshoot the problem.", false, false)
                {
                    LineBreakMode = LineBreakMode.WordWrap,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.Start,
                    TextColor = Color.Gray
                };

                // This stack is stretched over the whole layout below, so the centred send
                // controls and the no-logs label overlay it.
                var stkDescription = new CalrarelVerticalStackContent(lblDescription)
                {
                    VerticalOptions = LayoutOptions.Start,
                    Padding = 20,
                    Spacing = 0
                };

                var lblNoLogsAvailabele = new CalrarelLabel(NamedSize.Small, "There are no logs available.", false, false)
                {
                    LineBreakMode = LineBreakMode.WordWrap,
                    TextColor = Color.Green,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                // The no-logs label binds IsSyncEnable through NotConverter, while the icon,
                // caption and their stack bind it directly. Both groups sit at the same centre
                // point, so these bindings alone decide which of them is seen there.
                lblNoLogsAvailabele.SetBinding<LogReportViewModel>(IsVisibleProperty, vm => vm.IsSyncEnable, BindingMode.OneWay, new Forms.Helpers.NotConverter());

                var SendLogIcon = new CalrarelImage("ic_send_log")
                {
                    HeightRequest = 60,
                    WidthRequest = 60,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                };
                SendLogIcon.SetBinding<LogReportViewModel>(IsVisibleProperty, vm => vm.IsSyncEnable);

                var lblSendLog = new CalrarelLabel(NamedSize.Micro, "Send Logs", false, false)
                {
                    TextColor = Color.Gray,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                };
                lblSendLog.SetBinding<LogReportViewModel>(IsVisibleProperty, vm => vm.IsSyncEnable);

                var stkSendLog = new CalrarelVerticalStackContent(SendLogIcon, lblSendLog)
                {
                    VerticalOptions = LayoutOptions.Start,
                    Padding = 0,
                    Spacing = 2
                };
                // Binding the stack as well hides the whole group, not just its two children.
                stkSendLog.SetBinding<LogReportViewModel>(IsVisibleProperty, vm => vm.IsSyncEnable);

                var tapsendLog = new TapGestureRecognizer();
                // Only the icon gets the recognizer, so tapping the "Send Logs" caption does
                // nothing.
                SendLogIcon.GestureRecognizers.Add(tapsendLog);
                tapsendLog.Tapped += tapsendLog_Tapped;

                var absLayoutLogReport = new AbsoluteLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                };

                // Flags All with bounds (0,0,1,1) read every value as a proportion, so the
                // description spans the full width and height of the layout.
                AbsoluteLayout.SetLayoutFlags(stkDescription, AbsoluteLayoutFlags.All);
                AbsoluteLayout.SetLayoutBounds(stkDescription, new Rectangle(0, 0, 1, 1));

                // PositionProportional at (0.5,0.5) with AutoSize centres the stack at its natural
                // size. For example, a stack 100 wide in a layout 300 wide gets X = 0.5 × (300 −
                // 100) = 100.
                AbsoluteLayout.SetLayoutFlags(stkSendLog, AbsoluteLayoutFlags.PositionProportional);
                AbsoluteLayout.SetLayoutBounds(stkSendLog, new Rectangle(0.5, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));

                AbsoluteLayout.SetLayoutFlags(lblNoLogsAvailabele, AbsoluteLayoutFlags.PositionProportional);
                AbsoluteLayout.SetLayoutBounds(lblNoLogsAvailabele, new Rectangle(0.5, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));

                // Children added later draw on top, so the send controls and the no-logs label
                // appear above the description.
                absLayoutLogReport.Children.Add(stkDescription);
                absLayoutLogReport.Children.Add(stkSendLog);
                absLayoutLogReport.Children.Add(lblNoLogsAvailabele);

                absLayoutLogReport.Padding = new Thickness(4, 2, 4, 2);
                absLayoutLogReport.BackgroundColor = Color.White;

                var scvListing = new CalrarelVerticalStackContent(new CalrarelCardView(absLayoutLogReport)
                {
                    BackgroundColor = Color.White
                })
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Spacing = 0,
                    BackgroundColor = Color.FromHex("#F5F5F5"),
                    Padding = new Thickness(4, 4, 4, 2)
                };

                Content = scvListing;

            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("LogReportPage", "Initialize", ex);
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// The guards run in order and return quietly when there is no connection, when the session
        /// check reports expiry, or when a send is already running. IsBusy is set only after they
        /// pass, so an early return leaves it untouched.
        /// </summary>
        public async void tapsendLog_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (await CheckInternet() == false)
                    return;
                if (await SignOutIfSessionExpired())
                    return;
                if (ViewModel.IsBusy)
                    return;
                ViewModel.IsBusy = true;
                // IsBusy stays true while the alert is open, so repeat taps are ignored. Choosing
                // Cancel skips the upload and leaves the page open.
                var confirm = await DisplayAlert("Log Report Sending Confirmation", "Do you want to Send log reports?", "Send", "Cancel");
                if (confirm)
                {
                    var result = await ViewModel.SendErrorReport();
                    // On success the server's message is shown and the page pops. Any other code
                    // pops without a message, so every confirmed send that returns closes the
                    // page.
                    if (result.Code.Equals((int)ServiceResponseCode.SUCCESS))
                    {
                        await DisplayAlert("Success", result.Message, "OK");
                        await PopAsync(false);
                    }
                    else
                    {
                        await PopAsync(false);
                    }
                }
                ViewModel.IsBusy = false;
            }
            catch (Exception ex)
            {
                // Reset here because an exception skips the reset above, and a stuck IsBusy would
                // block every later tap.
                ViewModel.IsBusy = false;
                ProcessExceptionMessage("LogReportPage", "tapsendLog_Tapped", ex);
            }
        }

        #endregion

    }
}
