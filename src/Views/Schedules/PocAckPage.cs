/*
 * Builds and drives the plan-of-care acknowledgement screen for one schedule and client. The
 * constructor only records the schedule and client numbers. The layout is built only after
 * OnAppearing has loaded the acknowledgement details. One button opens the plan of care, either in
 * the in-app PocViewPage or through the native service. The other button, once the statement
 * checkbox is ticked, moves on to SignaturePage. The handlers share the view model's IsBusy and
 * IsProcessing flags as a busy guard and to drive the loading overlay, and they reset those flags
 * on every exit path, including exceptions.
 */
using System;
using Xamarin.Forms;
using DraveTo.Core.ViewModels;
using DraveTo.Forms.Views;
using DraveTo.Forms.Views.Schedules;
using DraveTo.Forms.CustomControls;
using DraveTo.Core.Infras;
using DraveTo.Forms.Helpers;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using System.Threading.Tasks;
using DraveTo.Core.Services;

namespace DraveTo.Views.Schedules
{
    public class PocAckPage : BasePage<ScheduleDetailsViewModel>
    {
        ///<Summary>
        /// Used to define form components and customizations
        /// This is Acknoledgement form
        ///<Summary>
        private int clientNo { get; set; }
        /// <summary>
        /// The agree checkbox is kept as a field because Initialize recreates it on each
        /// appearance; its checked state lives in the view model's IsPocAckChecked through a
        /// two-way binding.
        /// </summary>
        private BrareMexCheckBox _chkAgree;

        /// <summary>
        /// No controls are built here; Initialize runs from OnAppearing after the details are
        /// fetched.
        /// </summary>
        public PocAckPage(int scheduleId, int clientNo)
        {

            try
            {
                Title = "POC Acknowledgement ";
                ToolbarItems.Clear();
                // The schedule number goes on the view model so later steps read it back from
                // there; BtnContinue_Clicked passes ViewModel.SCHEDULE_NO to SignaturePage.
                ViewModel.SCHEDULE_NO = scheduleId;
                this.clientNo = clientNo;
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("PocAckPage", "Constructor", ex);
            }
        }
        /// <summary>
        /// This runs on every appearance, including returning from a pushed page, so the details
        /// are fetched again and the whole content tree is rebuilt each time.
        /// </summary>
        protected override async void OnAppearing()
        {
            try
            {
                if (!await CheckInternet())
                    return;
                if (await SignOutIfSessionExpired())
                    return;

                // The details are loaded before Initialize. If the call throws, the catch skips
                // Initialize and the previous content, if any, stays on screen.
                await ViewModel.GetPocAckDetails(clientNo);
                Initialize();
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("PocAckPage", "OnAppearing", ex);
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
                // The spinner and the message label share the IsBusy binding, so the overlay shows
                // exactly while a handler has the busy flag set.
                _Activity_Indicator.SetBinding(IsVisibleProperty, new Binding("IsBusy"));
                _Activity_Indicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("IsBusy"));
                _Activity_Indicator.HorizontalOptions = LayoutOptions.CenterAndExpand;
                _Activity_Indicator.VerticalOptions = LayoutOptions.CenterAndExpand;
                _Activity_Indicator.BackgroundColor = Color.Default;

                CalrarelLabel _lblLoadingMsg = new CalrarelLabel(NamedSize.Small, "", false, false, false, Align.Left);
                _lblLoadingMsg.SetBinding(IsVisibleProperty, new Binding("IsBusy"));
                _lblLoadingMsg.SetBinding(Label.TextProperty, new Binding("LoadingMessage"));
                _lblLoadingMsg.TextColor = BrareMexColor.ThemeBlue.ToFormsColor();

                CalrarelRoundedButton btnViewPoc = new CalrarelRoundedButton("View POC");

                btnViewPoc.BackgroundColor = BrareMexColor.ButtonEnabled.ToFormsColor();
                btnViewPoc.VerticalOptions = LayoutOptions.Start;
                btnViewPoc.Clicked += BtnViewPoc_Clicked;

                // The View POC button is wrapped in its own centred section so it sits apart from
                // the acknowledgement controls below it.
                CalrarelVerticalStackContent secViewPOC = new CalrarelVerticalStackContent(btnViewPoc);
                secViewPOC.BackgroundColor = Color.White;
                secViewPOC.VerticalOptions = LayoutOptions.CenterAndExpand;
                secViewPOC.HorizontalOptions = LayoutOptions.CenterAndExpand;

                //  agree and sign
                this._chkAgree = new CalrarelCheckBox("", "", false, false);
                // wire up the IsChecked and Text properties
                _chkAgree.SetBinding(BrareMexCheckBox.IsCheckedProperty, "IsPocAckChecked", BindingMode.TwoWay);
                // The checkbox and the Continue button both bind visibility to Isvisiblechk, so
                // they appear and disappear together.
                _chkAgree.SetBinding(IsVisibleProperty, new Binding("Isvisiblechk", BindingMode.TwoWay));
                _chkAgree.SetBinding(BrareMexCheckBox.TextProperty, new Binding("Ack_Msg", BindingMode.TwoWay));


                CalrarelLabel pocAck = new CalrarelLabel(NamedSize.Small, "POC Acknowledged");
                // The green label is shown only according to IS_Poc_Acknowledged; it is disabled
                // and never reacts to taps.
                pocAck.SetBinding(IsVisibleProperty, new Binding("IS_Poc_Acknowledged", BindingMode.TwoWay));
                pocAck.IsEnabled = false;
                pocAck.HorizontalOptions = LayoutOptions.CenterAndExpand;
                pocAck.TextColor = Color.Green;

                CalrarelButtonFullWidth btnContinue = new CalrarelButtonFullWidth("Continue to Acknowledgement");
                btnContinue.SetBinding(IsVisibleProperty, new Binding("Isvisiblechk", BindingMode.TwoWay));
                btnContinue.BackgroundColor = BrareMexColor.ButtonEnabled.ToFormsColor();
                btnContinue.VerticalOptions = LayoutOptions.End;
                btnContinue.Clicked += BtnContinue_Clicked;

                // Children stack top to bottom in this order: the view section, then the checkbox,
                // the acknowledged label and the Continue button.
                CalrarelVerticalStackContent _Content_Page = new CalrarelVerticalStackContent(secViewPOC, this._chkAgree, pocAck, btnContinue);
                _Content_Page.BackgroundColor = Color.White;
                _Content_Page.Spacing = 20;
                _Content_Page.Padding = new Thickness(20);
                _Content_Page.VerticalOptions = LayoutOptions.StartAndExpand;
                _Content_Page.HorizontalOptions = LayoutOptions.FillAndExpand;

                AbsoluteLayout _Page_AbsoluteLayout = new AbsoluteLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.StartAndExpand
                };

                // All flags with bounds (0, 0, 1, 1) make the content fill the whole absolute
                // layout. PositionProportional with x 0.5 and y 0.5 centres the auto-sized
                // spinner. A y of 0.6 places the loading label a little below it.
                AbsoluteLayout.SetLayoutFlags(_Content_Page, AbsoluteLayoutFlags.All);
                AbsoluteLayout.SetLayoutBounds(_Content_Page, new Rectangle(0, 0, 1, 1));
                AbsoluteLayout.SetLayoutFlags(_Activity_Indicator, AbsoluteLayoutFlags.PositionProportional);
                AbsoluteLayout.SetLayoutBounds(_Activity_Indicator, new Rectangle(.5, .5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));

                AbsoluteLayout.SetLayoutFlags(_lblLoadingMsg, AbsoluteLayoutFlags.PositionProportional);
                AbsoluteLayout.SetLayoutBounds(_lblLoadingMsg, new Rectangle(.5, .6, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));

                _Page_AbsoluteLayout.Children.Add(_Content_Page);
                _Page_AbsoluteLayout.Children.Add(_Activity_Indicator);
                _Page_AbsoluteLayout.Children.Add(_lblLoadingMsg);
                _Page_AbsoluteLayout.BackgroundColor = Color.Transparent;

                CalrarelCardView loadPagecard = new CalrarelCardView(_Page_AbsoluteLayout)
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    CornerRadius = 5,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.FromHex("#F5F5F5"),
                    Padding = new Thickness(5)
                };

                Content = _Page_AbsoluteLayout;
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("PocViewPage", "Initialize", ex);
            }
        }
        /// <summary>
        /// Moves on to the signature step only when the acknowledgement box is ticked and nothing
        /// else is running.
        /// </summary>
        async void BtnContinue_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (!await CheckInternet())
                    return;
                if (await SignOutIfSessionExpired())
                    return;
                // Unticked always gives the alert, even while busy. Ticked but busy returns
                // silently. Ticked and idle continues.
                if (ViewModel.IsBusy || !ViewModel.IsPocAckChecked)
                {
                    if (!ViewModel.IsPocAckChecked)
                        await DisplayAlert("Alert!", "Please check Acknowledge statement", "Ok");
                    return;
                }

                ViewModel.IsBusy = true;
                // The signature page receives the schedule number, a false and a true flag, the
                // plan-of-care version held by the view model, and the client number.
                await PushAsync(new SignaturePage(ViewModel.SCHEDULE_NO, false, true, ViewModel.Poc_Version, clientNo), false);
                ViewModel.IsBusy = false;
            }
            catch (Exception ex)
            {
                // Clearing IsBusy here keeps a failed navigation from leaving the overlay up and
                // the guard blocking later taps.
                ViewModel.IsBusy = false;
                ProcessExceptionMessage("PocAckPage", "BtnContinue_Clicked", ex);
            }
        }
        /// <summary>
        /// Fetches the plan-of-care document for the client and shows it either in PocViewPage or
        /// through the platform's native viewer, depending on the result.
        /// </summary>
        async void BtnViewPoc_Clicked(object sender, System.EventArgs e)
        {
            try
            {
                if (!await CheckInternet())
                    return;
                if (await SignOutIfSessionExpired())
                    return;
                // This guard ignores a second tap while a fetch from an earlier tap is still
                // running.
                if (ViewModel.IsProcessing || ViewModel.IsBusy)
                    return;
                ViewModel.IsBusy = true;
                ViewModel.IsProcessing = true;
                var Result = await ViewModel.GetPocTypePdf(clientNo);
                // When IsNewStack is set, the document is shown in-app by version number;
                // otherwise the handler falls through to opening the file natively.
                if (Result.IsNewStack)
                {
                    ViewModel.IsProcessing = true;
                    ViewModel.IsBusy = true;
                    await PushAsync(new PocViewPage(clientNo, Result.PocVersionNO), false);
                    ViewModel.LoadingMessage = " ";
                    ViewModel.IsProcessing = false;
                    ViewModel.IsBusy = false;
                }
                else
                {
                    var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);
                    if (status != PermissionStatus.Granted)
                    {
                        // DisplayAlert returns true for the accept button "OK" and false for "Go
                        // to Settings", so only the second choice opens settings. Either way,
                        // execution then goes on to the file check.
                        if (!await DisplayAlert("Storage Error!", Messages.GetMessage(2009), "OK", "Go to Settings"))
                        {
                            try
                            {
                                // Errors from the settings redirect are only logged, so the
                                // handler continues without showing them.
                                await Task.Run(() => DependencyService.Get<INativeService>().ReDirectToSettings());

                            }
                            catch (Exception ex)
                            {
                                WriteExceptionLog(ex);
                            }
                        }
                    }
                    // A missing file ends the handler here with both flags cleared, so the overlay
                    // goes away behind the alert.
                    if (!Result.IS_FILE_EXIST)
                    {
                        await DisplayAlert("Alert!", "POC is not available, contact the Office", "OK");
                        ViewModel.IsProcessing = false;
                        ViewModel.IsBusy = false;
                        return;
                    }

                    // The native viewer opens only when both a file name and data are present;
                    // otherwise nothing opens and the flags are cleared below.
                    if (!string.IsNullOrEmpty(Result.PocTypeFileName) && Result.PocTypeData != null)
                        DependencyService.Get<INativeService>().OpenPocSnapshot(Result.PocTypeFileName, Result.PocTypeData);
                    ViewModel.IsProcessing = false;
                    ViewModel.IsBusy = false;
                }
                // This final reset covers both branches, and it also clears the loading message
                // shown by the overlay label.
                ViewModel.IsProcessing = false;
                ViewModel.IsBusy = false;
                ViewModel.LoadingMessage = "";
            }
            catch (Exception ex)
            {
                ViewModel.IsProcessing = false;
                ViewModel.IsBusy = false;
                ProcessExceptionMessage("PocACkPage", "BtnViewPoc_Clicked", ex);
            }


        }
    }
}
