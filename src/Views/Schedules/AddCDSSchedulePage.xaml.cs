/*
 * Builds and runs a Xamarin.Forms page for creating a CDS schedule for today, with fields for
 * client, job type, start date, start time and end time bound to a CDSViewModel. The client can be
 * fixed by the constructor argument or picked from a list loaded on first appearance; picking a
 * client loads its job types. Tapping the job-type label pushes JobTypePage, and its SetJobCode
 * event copies the chosen job and times back from this class's static fields into the view model.
 * Every handler shares the view model's IsBusy flag as a re-entry guard, which also disables the
 * form and shows a centred spinner.
 */
using DraveTo.Core.Infras;
using DraveTo.Core.Models.JSON;
using DraveTo.Core.ViewModels;
using DraveTo.Forms.CustomControls;
using DraveTo.Forms.Helpers;
using DraveTo.Forms.Views;
using DraveTo.Forms.Views.Schedules;
using Newtonsoft.Json;
using System;
using System.Linq;
using Xamarin.Forms;

namespace DraveTo.Views.Schedules
{
    /// <summary>
    /// Code-built page: all controls are created in Initialize from the constructor, and most field
    /// values live on the CDSViewModel exposed as ViewModel.
    /// </summary>
    public class AddCDSSchedulePage : BasePage<CDSViewModel>
    {
        Button btnCreate;
        Button btnClose;
        CalrarelDatePicker pkrstartDate;
        CalrarelLabel jobTyepPicker;
        /// <summary>
        /// The static fields below are shared by every instance of this page and outlive it;
        /// SetJobCode reads them after JobTypePage raises its event, so they must be set before
        /// that event fires.
        /// </summary>
        public static JObTypeItem _SelectedJobDetails;
        public static DateTime? _startDate;
        public static TimeSpan? _starttime;
        public static TimeSpan? _endtime;
        /// <summary>
        /// Static wrapper over _SelectedJobDetails; SetJobCode matches its JobCode and JobType
        /// against ViewModel.CDSJobTypeList.
        /// </summary>
        public static JObTypeItem SelectedJobDetails
        {
            get
            {
                return _SelectedJobDetails;
            }
            set
            {
                _SelectedJobDetails = value;
            }
        }
        /// <summary>
        /// Static start date that SetJobCode copies into ViewModel.START_DATE, even when no
        /// matching job is found.
        /// </summary>
        public static DateTime? startDate
        {
            get
            {
                return _startDate;
            }
            set
            {
                _startDate = value;
            }
        }
        /// <summary>
        /// Static start time that SetJobCode copies into ViewModel.Start_Time.
        /// </summary>
        public static TimeSpan? starttime
        {
            get
            {
                return _starttime;
            }
            set
            {
                _starttime = value;
            }
        }
        /// <summary>
        /// Static end time that SetJobCode copies into ViewModel.End_Time.
        /// </summary>
        public static TimeSpan? endtime
        {
            get
            {
                return _endtime;
            }
            set
            {
                _endtime = value;
            }
        }

        TimePicker pkrstartTime;
        TimePicker pkrEndTime;
        /// <summary>
        /// Client number passed to the constructor; any value above zero means the client is fixed
        /// and the client picker is replaced by a read-only name label.
        /// </summary>
        public int ClClientNo { get; set; }
        public AddCDSSchedulePage(int clientno = 0)
        {
            Title = " Add new CDS";
            ClClientNo = clientno;
            // Set before Initialize so the client picker and the name label bound to
            // IsClientSchdlPage read the flag as soon as they are bound.
            if (ClClientNo > 0)
            {
                ViewModel.IsClientSchdlPage = true;
            }
            Initialize();
        }
        protected async override void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                // IsViewLoaded makes this load run once per page instance, so coming back from
                // JobTypePage or ScheduleDetailPage does not reload the lists or overwrite the
                // chosen values.
                if (!IsViewLoaded)
                {
                    // The client list is needed in both modes: for the picker, and to look up the
                    // name of a preset client.
                    await ViewModel.GetCDSClientList();
                    if (ClClientNo > 0)
                    {
                        // For a preset client, the name comes from the first entry in the freshly
                        // loaded list whose ClientNo matches, and its job types are loaded
                        // straight away so the job-type label is usable without picking a client.
                        ViewModel.ClientName = ViewModel.CDSClientList.Where(x => x.ClientNo == ClClientNo).FirstOrDefault().ClientName;
                        ViewModel.EnableJObType = true;
                        ViewModel.ClientNo = ClClientNo;
                        await ViewModel.GetCDSJobTypeList(ClClientNo);
                    }
                    IsViewLoaded = true;
                }
            }
            catch (Exception ex)
            {
                ViewModel.IsBusy = false;
                ProcessExceptionMessage(nameof(AddCDSSchedulePage), "OnAppearing", ex);
            }
        }
        /// <summary>
        /// Builds the whole visual tree: each row is a fixed 80-wide right-aligned caption beside a
        /// stretching input, the rows sit in a scrolling card above a card of buttons, and an
        /// AbsoluteLayout overlays a busy spinner on top.
        /// </summary>
        public void Initialize()
        {
            try
            {
                var lblStartDate = new CalrarelLabel(NamedSize.Small, "Start Date:") { WidthRequest = 80, HorizontalTextAlignment = TextAlignment.End, HorizontalOptions = LayoutOptions.Start };
                // The start date is shown as today's date in M/d/yyyy form, greyed and disabled,
                // so the user cannot change it on this page.
                pkrstartDate = new CalrarelDatePicker("START_DATE", minDate: null, MaxDate: null)
                {
                    DisplayValue = DateTime.Now.Date.ToMonthDayYearFormat("M/d/yyyy"),
                    IsEnabled = false,
                    TextColor = Color.Gray,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                // Device.OnPlatform takes the iOS, Android and Windows Phone values in that order,
                // so iOS gets a 5-unit bottom padding and the others 3; the same pattern recurs on
                // every row.
                var pkrstartDateStack = new CalrarelHorizontalStackContent(pkrstartDate) { Spacing = 12, Padding = Device.OnPlatform(new Thickness(0, 0, 0, 5), new Thickness(0, 0, 0, 3), new Thickness(0, 0, 0, 3)), HorizontalOptions = LayoutOptions.FillAndExpand };
                var stkStartDate = new CalrarelHorizontalStackContentNew(lblStartDate, pkrstartDateStack) { Padding = new Thickness(0, 2, 0, 0), Spacing = 0, HorizontalOptions = LayoutOptions.FillAndExpand };

                var lblClientName = new CalrarelLabel(NamedSize.Small, "Client:") { WidthRequest = 80, HorizontalTextAlignment = TextAlignment.End, HorizontalOptions = LayoutOptions.Start };
                var ItemPickerClient = new CalrarelItemPicker(ViewModel.ClientNameList, "", null ) { Title = "Select Client name", HorizontalOptions = LayoutOptions.FillAndExpand };
                // The handler is attached before the bindings, so setting SelectedItem from
                // ClientName through the binding can also raise it; the IsBusy check in the
                // handler stops that from running while another handler is busy.
                ItemPickerClient.SelectedIndexChanged += ClientPicker_SelectedIndexChanged;
                ItemPickerClient.SetBinding(Picker.ItemsSourceProperty, nameof(ViewModel.ClientNameList), mode: BindingMode.TwoWay);
                ItemPickerClient.SetBinding(Picker.SelectedItemProperty, nameof(ViewModel.ClientName));
                // The picker and lblClientName2 bind the same IsClientSchdlPage flag, the picker
                // through NotConverter and the label directly, so the row shows either a client
                // choice or a fixed client name.
                ItemPickerClient.SetBinding(IsVisibleProperty, nameof(ViewModel.IsClientSchdlPage), mode: BindingMode.OneWay, converter: new NotConverter());
                var lblClientName2 = new CalrarelLabel(NamedSize.Small, "") { HorizontalTextAlignment = TextAlignment.Start, HorizontalOptions = LayoutOptions.Start };
                lblClientName2.SetBinding(IsVisibleProperty, nameof(ViewModel.IsClientSchdlPage));
                lblClientName2.SetBinding(Label.TextProperty, nameof(ViewModel.ClientName), mode: BindingMode.TwoWay);
                var stackClient = new CalrarelHorizontalStackContent(ItemPickerClient, lblClientName2) { Spacing = 12, Padding = Device.OnPlatform(new Thickness(0, 0, 0, 5), new Thickness(0, 0, 0, 3), new Thickness(0, 0, 0, 3)), HorizontalOptions = LayoutOptions.FillAndExpand };
                var stkClient = new CalrarelHorizontalStackContentNew(lblClientName, stackClient) { Padding = new Thickness(0, 0, 0, 0), Spacing = 0, HorizontalOptions = LayoutOptions.FillAndExpand };

                var lblJobtype = new CalrarelLabel(NamedSize.Small, "Job Type:") { WidthRequest = 80, HorizontalTextAlignment = TextAlignment.End, HorizontalOptions = LayoutOptions.Start };
                // A label stands in for a job-type picker: it shows ViewModel.JobCode, is enabled
                // through EnableJObType, and a tap opens JobTypePage rather than a drop-down.
                jobTyepPicker = new CalrarelLabel(NamedSize.Small, "Select Job type");
                jobTyepPicker.SetBinding(IsEnabledProperty, nameof(ViewModel.EnableJObType), mode: BindingMode.OneWay);
                jobTyepPicker.LineBreakMode = LineBreakMode.WordWrap;
                jobTyepPicker.TextColor = Color.Gray;
                jobTyepPicker.HorizontalTextAlignment = TextAlignment.Start;
                jobTyepPicker.HorizontalOptions = LayoutOptions.FillAndExpand;
                jobTyepPicker.SetBinding(Label.TextProperty, nameof(ViewModel.JobCode));
                var tapGestureRecognizer = new TapGestureRecognizer();
                jobTyepPicker.GestureRecognizers.Add(tapGestureRecognizer);
                tapGestureRecognizer.Tapped += JobTyepPicker_Clicked;
                // A half-unit grey BoxView under the label draws an underline so the label reads
                // like an input field.
                var underline = new BoxView() { Color = Color.Gray, HeightRequest = 0.5, HorizontalOptions = LayoutOptions.FillAndExpand };
                var jobStack = new CalrarelVerticalStackContent(new CalrarelHorizontalStackContent(jobTyepPicker) { Spacing = 12, Padding = Device.OnPlatform(new Thickness(0, 0, 0, 5), new Thickness(0, 0, 0, 3), new Thickness(0, 0, 0, 3)), HorizontalOptions = LayoutOptions.FillAndExpand }, new CalrarelHorizontalStackContent(underline) { Spacing = 12, Padding = Device.OnPlatform(new Thickness(0, 0, 0, 5), new Thickness(0, 0, 0, 3), new Thickness(0, 0, 0, 3)), HorizontalOptions = LayoutOptions.FillAndExpand }) { Spacing = 0, Padding = new Thickness(0), HorizontalOptions = LayoutOptions.FillAndExpand };
                var stkJobType = new CalrarelHorizontalStackContentNew(lblJobtype, jobStack) { Padding = new Thickness(0, 2, 0, 0), Spacing = 5, HorizontalOptions = LayoutOptions.FillAndExpand };

                var lblStartTime = new CalrarelLabel(NamedSize.Small, "Start Time:") { WidthRequest = 80, HorizontalTextAlignment = TextAlignment.End, HorizontalOptions = LayoutOptions.Start };
                pkrstartTime = new TimePicker();
                // Start_Time is bound to the picker, and the BindingContextChanged handler checks
                // it when the page's binding context reaches the picker.
                pkrstartTime.SetBinding(TimePicker.TimeProperty, nameof(ViewModel.Start_Time));
                pkrstartTime.BindingContextChanged += PkrstartTime_BindingContextChanged;
                pkrstartTime.HorizontalOptions = LayoutOptions.FillAndExpand;
                var pkrstartTimeStack = new CalrarelHorizontalStackContent(pkrstartTime) { Spacing = 12, Padding = Device.OnPlatform(new Thickness(0, 0, 0, 5), new Thickness(0, 0, 0, 3), new Thickness(0, 0, 0, 3)), HorizontalOptions = LayoutOptions.FillAndExpand };
                var stkStartTime = new CalrarelHorizontalStackContentNew(lblStartTime, pkrstartTimeStack) { Padding = new Thickness(0, 2, 0, 0), Spacing = 5, HorizontalOptions = LayoutOptions.FillAndExpand };

                var lblEndTime = new CalrarelLabel(NamedSize.Small, "End Time:") { HorizontalTextAlignment = TextAlignment.End, WidthRequest = 80, HorizontalOptions = LayoutOptions.Start };
                pkrEndTime = new TimePicker();
                // End_Time is bound the same way; its BindingContextChanged handler copies the
                // picker's time into the view model without any check.
                pkrEndTime.SetBinding(TimePicker.TimeProperty, nameof(ViewModel.End_Time));
                pkrEndTime.BindingContextChanged += PkrEndTime_BindingContextChanged;
                pkrEndTime.HorizontalOptions = LayoutOptions.FillAndExpand;
                var pkrEndTimeStack = new CalrarelHorizontalStackContent(pkrEndTime) { Spacing = 12, Padding = Device.OnPlatform(new Thickness(0, 0, 0, 5), new Thickness(0, 0, 0, 3), new Thickness(0, 0, 0, 3)), HorizontalOptions = LayoutOptions.FillAndExpand };
                var stkEndTime = new CalrarelHorizontalStackContentNew(lblEndTime, pkrEndTimeStack) { Padding = new Thickness(0), Spacing = 5, HorizontalOptions = LayoutOptions.Fill };

                btnClose = new CalrarelButtonFixedWidth("Cancel", 200);
                btnClose.Clicked += btnClose_Clicked;
                btnCreate = new CalrarelButtonFixedWidth("Create", 200);
                btnCreate.Clicked += btnCreateSchedule_Clicked;
                var buttonStack = new CalrarelHorizontalStackContent(btnCreate, btnClose)
                {
                    Padding = new Thickness(10),
                    Spacing = 10,
                    BackgroundColor = BrareMexColor.White.ToFormsColor(),
                    VerticalOptions = LayoutOptions.End
                };
                var formStack = new CalrarelVerticalStackContent(stkClient, stkJobType, stkStartDate, stkStartTime, stkEndTime)
                {
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    Padding = new Thickness(5),
                    Spacing = 5,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.White
                };
                // The form card and the button card are stacked so the buttons stay at the bottom
                // while the form scrolls above them.
                var pageStack = new CalrarelVerticalStackContent(new CalrarelCardView(new CalrarelScrollView(formStack)) { BackgroundColor = Color.White }, new CalrarelCardView(buttonStack) { VerticalOptions = LayoutOptions.End })
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(4, 4, 4, 2),
                    Spacing = 3,
                    BackgroundColor = Color.FromHex("#F5F5F5"),
                };
                // Disabling the whole page stack while IsBusy is set stops taps from reaching any
                // control during a running operation, on top of the IsBusy checks in each handler.
                pageStack.SetBinding(IsEnabledProperty, nameof(ViewModel.IsBusy), mode: BindingMode.OneWay, converter: new NotConverter());
                var indicator = new CalrarelActivityIndicator(true)
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Color = BrareMexColor.ThemeDarkColor.ToFormsColor()
                };
                indicator.SetBinding(IsVisibleProperty, nameof(ViewModel.IsBusy));
                indicator.SetBinding(ActivityIndicator.IsRunningProperty, nameof(ViewModel.IsBusy));
                indicator.HorizontalOptions = LayoutOptions.CenterAndExpand;
                indicator.VerticalOptions = LayoutOptions.CenterAndExpand;
                var all = new AbsoluteLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                // Flags All with bounds (0, 0, 1, 1) makes the page stack fill the AbsoluteLayout
                // proportionally; PositionProportional with (.5, .5) and auto size centres the
                // spinner over it.
                AbsoluteLayout.SetLayoutFlags(pageStack, AbsoluteLayoutFlags.All);
                AbsoluteLayout.SetLayoutBounds(pageStack, new Rectangle(0, 0, 1, 1));
                AbsoluteLayout.SetLayoutFlags(indicator, AbsoluteLayoutFlags.PositionProportional);
                AbsoluteLayout.SetLayoutBounds(indicator, new Rectangle(.5, .5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
                all.Children.Add(pageStack);
                all.Children.Add(indicator);

                Content = all;

            }
            catch (Exception ex)
            {
                ViewModel.IsBusy = false;
                ProcessExceptionMessage(nameof(AddCDSSchedulePage), "IntializeComponent", ex);
            }
        }

        /// <summary>
        /// Runs when the picker's binding context changes, not on each time the user picks. A time
        /// whose total minutes are not later than the current time of day is kept; a later time,
        /// for example 15:30 when it is 14:00, shows an error and resets Start_Time to the current
        /// time.
        /// </summary>
        private async void PkrstartTime_BindingContextChanged(object sender, EventArgs e)
        {
            try
            {
                if (await SignOutIfSessionExpired()) return;
                if (ViewModel.IsBusy) return;
                ViewModel.IsBusy = true;
                if (sender == null) return;
                TimePicker timePicker = (TimePicker)sender;
                if (timePicker.Time.TotalMinutes <= DateTime.Now.TimeOfDay.TotalMinutes)
                {
                    ViewModel.Start_Time = timePicker.Time;
                }
                else
                {
                    ShowMessage("Error", " You can't select start time as past time");
                    ViewModel.Start_Time = DateTime.Now.TimeOfDay;
                }
                ViewModel.IsBusy = false;
            }
            catch (Exception ex)
            {
                ViewModel.IsBusy = false;
                ProcessExceptionMessage(nameof(AddCDSSchedulePage), nameof(PkrstartTime_BindingContextChanged), ex);
            }
        }

        private async void PkrstartDate_BindingContextChanged(object sender, EventArgs e)
        {
            try
            {
                if (await SignOutIfSessionExpired()) return;
                if (ViewModel.IsBusy) return;
                ViewModel.IsBusy = true;
                if (sender == null) return;
                CalrarelDatePicker datePicker = (CalrarelDatePicker)sender;
                if (datePicker.Date == DateTime.Now.Date)
                {
                    ViewModel.START_DATE = datePicker.Date;
                }
                else
                {
                    ShowMessage("Error", " You are not allowed to create schedule for past or future date");
                    ViewModel.START_DATE = DateTime.Now.Date;
                }
                ViewModel.IsBusy = false;
            }
            catch (Exception ex)
            {
                ViewModel.IsBusy = false;
                ProcessExceptionMessage(nameof(AddCDSSchedulePage), nameof(PkrstartDate_BindingContextChanged), ex);
            }
        }

        /// <summary>
        /// Create flow: network and session checks, then ViewModel.Validate, whose non-empty result
        /// is shown as the list of missing fields. Jobs with an AgentNo above zero (set in
        /// SetJobCode) must also pass ValidatingNewCDSSchedule, shown as an authorization failure
        /// on error; jobs without an agent are created directly. A non-empty result from
        /// CreateNewCDSSchedule is shown as an error.
        /// </summary>
        async void btnCreateSchedule_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (!await CheckInternet()) return;
                if (await SignOutIfSessionExpired()) return;
                if (ViewModel.IsBusy) return;
                ViewModel.IsBusy = true;
                string validationMsg = await ViewModel.Validate();
                if (string.IsNullOrWhiteSpace(validationMsg))
                {
                    if (ViewModel.AgentNo > 0)
                    {
                        string message = await ViewModel.ValidatingNewCDSSchedule();
                        if (string.IsNullOrWhiteSpace(message))
                        {
                            string result = await ViewModel.CreateNewCDSSchedule();
                            if (string.IsNullOrWhiteSpace(result))
                            {
                                // On success the detail page for NewCDSScheuduleNo is pushed
                                // unless the page just under this one is already a
                                // ScheduleDetailPage; for example, with the stack [list page, this
                                // page] it is pushed, while with [ScheduleDetailPage, this page]
                                // nothing is pushed and the page stays open.
                                ScheduleDetailPage page = new ScheduleDetailPage(ViewModel.NewCDSScheuduleNo);
                                var navs = Navigation.NavigationStack;
                                if (navs[navs.Count - 2].GetType().ToString() != typeof(ScheduleDetailPage).ToString())
                                    await Navigation.PushAsync(page);
                            }
                            else
                            {
                                ShowMessage("Error", result);
                            }
                        }
                        else
                        {
                            ShowMessage("Authorization failed", message);
                        }
                    }
                    else
                    {
                        // Same creation and navigation as the agent branch, without the
                        // authorization step.
                        string result = await ViewModel.CreateNewCDSSchedule();
                        if (string.IsNullOrWhiteSpace(result))
                        {
                            ScheduleDetailPage page = new ScheduleDetailPage(ViewModel.NewCDSScheuduleNo);
                            var navs = Navigation.NavigationStack;
                            if (navs[navs.Count - 2].GetType().ToString() != typeof(ScheduleDetailPage).ToString())
                                await Navigation.PushAsync(page);
                        }
                        else
                        {
                            ShowMessage("Error", result);
                        }
                    }
                }
                else
                {
                    ShowMessage("Please select the following Field(s):", validationMsg);
                }
                ViewModel.IsBusy = false;
            }
            catch (Exception ex)
            {
                ViewModel.IsBusy = false;
                ProcessExceptionMessage(nameof(AddCDSSchedulePage), "btnCreateSign_Clicked", ex);
            }
        }
        /// <summary>
        /// Pops this page without animation; the guard stops a double tap from popping twice.
        /// </summary>
        private async void btnClose_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (await SignOutIfSessionExpired()) return;
                if (ViewModel.IsBusy) return;
                ViewModel.IsBusy = true;
                await PopAsync(false);
                ViewModel.IsBusy = false;
            }
            catch (Exception ex)
            {
                ViewModel.IsBusy = false;
                ProcessExceptionMessage(nameof(AddCDSSchedulePage), "btnClose.Clicked", ex);
            }

        }

        /// <summary>
        /// Opens JobTypePage with the client's job types and the current date and times. SetJobCode
        /// is subscribed before the push so the chosen job flows back through the static fields;
        /// the push is skipped when the top page is already a JobTypePage.
        /// </summary>
        private async void JobTyepPicker_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (await SignOutIfSessionExpired()) return;
                if (ViewModel.IsBusy) return;
                ViewModel.IsBusy = true;
                JobTypePage jbTypePage = new JobTypePage(ViewModel.ClientJobTypeList, ViewModel.START_DATE, ViewModel.Start_Time, ViewModel.End_Time);
                var navs = Navigation.NavigationStack;
                jbTypePage.SetJobCode += SetJobCode;
                if (navs[navs.Count - 1].GetType().ToString() != typeof(JobTypePage).ToString())
                    await Navigation.PushAsync(jbTypePage);
                ViewModel.IsBusy = false;
            }
            catch (Exception ex)
            {
                ViewModel.IsBusy = false;
                ProcessExceptionMessage(nameof(AddCDSSchedulePage), "btnClose.Clicked", ex);
            }
        }

        /// <summary>
        /// Event handler for JobTypePage. It looks up the job matching both the static JobCode and
        /// JobType; when found it copies code, agent and type into the view model, and AgentNo then
        /// decides whether creation needs the authorization step. The static date and times are
        /// copied back in every case.
        /// </summary>
        public async void SetJobCode(object source, EventArgs e)
        {
            if (await SignOutIfSessionExpired()) return;
            if (ViewModel.IsBusy) return;
            ViewModel.IsBusy = true;
            var jobDetails = ViewModel.CDSJobTypeList.Find(x => x.JobCode.Equals(SelectedJobDetails.JobCode) && x.JobType == SelectedJobDetails.JobType);
            if (jobDetails != null)
            {
                // Black text marks the job-type label as holding a real choice instead of the grey
                // prompt.
                jobTyepPicker.TextColor = Color.Black;
                ViewModel.JobCode = jobDetails.JobCode;
                ViewModel.AgentNo = jobDetails.AgentNo;
                ViewModel.JobType = jobDetails.JobType;
            }
            ViewModel.START_DATE = startDate;
            ViewModel.Start_Time = starttime;
            ViewModel.End_Time = endtime;
            ViewModel.IsBusy = false;
        }

        /// <summary>
        /// Matches the chosen entry to a client by exact name, taking the first client whose name
        /// is equal; on a match it stores the number and name, enables the job-type label and loads
        /// that client's job types. No match leaves the earlier client and job types in place.
        /// </summary>
        private async void ClientPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (await SignOutIfSessionExpired()) return;
                if (ViewModel.IsBusy) return;
                ViewModel.IsBusy = true;
                if (sender == null) return;
                CalrarelItemPicker pkrClientName = (CalrarelItemPicker)sender;
                var client = ViewModel.CDSClientList.Find(x => x.ClientName.Equals(pkrClientName.SelectedItem.ToString()));
                if (client != null)
                {
                    ViewModel.ClientNo = client.ClientNo;
                    ViewModel.ClientName = client.ClientName;
                    ViewModel.EnableJObType = true;
                    await ViewModel.GetCDSJobTypeList(client.ClientNo);
                    jobTyepPicker.TextColor = Color.Black;
                }
                ViewModel.IsBusy = false;
            }
            catch (Exception ex)
            {
                ViewModel.IsBusy = false;
                ProcessExceptionMessage(nameof(AddCDSSchedulePage), nameof(ClientPicker_SelectedIndexChanged), ex);
            }
        }

        /// <summary>
        /// Runs when the end-time picker's binding context changes and copies its time into
        /// End_Time; no order against the start time is enforced here.
        /// </summary>
        private async void PkrEndTime_BindingContextChanged(object sender, EventArgs e)
        {
            try
            {
                if (await SignOutIfSessionExpired()) return;
                if (ViewModel.IsBusy) return;
                ViewModel.IsBusy = true;
                if (sender == null) return;
                TimePicker timePicker = (TimePicker)sender;
                ViewModel.End_Time = timePicker.Time;
                ViewModel.IsBusy = false;
            }
            catch (Exception ex)
            {
                ViewModel.IsBusy = false;
                ProcessExceptionMessage(nameof(AddCDSSchedulePage), nameof(PkrEndTime_BindingContextChanged), ex);
            }
        }
    }
}
