/*
 * Shows the break time recorded for one schedule and lets the user record a break start, a break
 * end, or both times at once. The constructor stores the schedule number and edit flag in the view
 * model, adds an Add toolbar item unless Settings.Current.IS_READ is set, and builds the layout
 * through Initialize. On first appearance the page fetches break data, then sets visibility flags
 * from which of BreakTimeData's start and end times are present. Most controls are bound by name
 * to view-model flags, so the handlers mostly change flags rather than controls. The list
 * container and the toolbar are the exceptions and are changed directly.
 */
using System;
using System.Threading.Tasks;
using DraveTo.Core.Infras;
using DraveTo.Core.Models.DataModels;
using DraveTo.Core.Utility;
using DraveTo.Core.ViewModels;
using DraveTo.Forms.CustomControls;
using DraveTo.Forms.Helpers;
using DraveTo.Forms.Views;
using Xamarin.Forms;

namespace DraveTo.Views.Schedules
{
    /// <summary>
    /// Members such as ViewModel, IsViewLoaded, CheckInternet, SignOutIfSessionExpired and
    /// ProcessExceptionMessage are not declared here, so they come from BasePage.
    /// </summary>
    public class BreakTimePage : BasePage<BreakTimeViewModel>
    {
        /// <summary>
        /// Kept as a field so OnAppearing and UpdateToolBarItem can remove and re-add this same
        /// instance; removal matches the item already in ToolbarItems.
        /// </summary>
        ToolbarItem ToolAdd;
        /// <summary>
        /// The list container is not bound to any flag, so it is held here for OnAppearing and the
        /// tap handler to show or hide directly. Initialize replaces it each time it runs.
        /// </summary>
        StackLayout stklstcontent;
        /// <summary>
        /// CanEdit defaults to false, and IS_STK_VISIBLE starts equal to it, so without edit rights
        /// the start/end button overlay starts hidden.
        /// </summary>
        public BreakTimePage(int ScheduleNo, bool CanEdit = false)
        {
            try
            {
                Title = "Break Time";
                ViewModel.SCHEDULE_NO = ScheduleNo;
                ViewModel.CAN_EDIT = CanEdit;
                ViewModel.IS_STK_VISIBLE = CanEdit;

                //Toolbar items layout. 
                ToolbarItems.Clear();
                // Activating the Add item calls Method_AddBreakTime, which toggles the time-entry
                // row; the trailing 0 is the item's priority.
                ToolAdd = new ToolbarItem("Add", "_ic_add.png", Method_AddBreakTime, ToolbarItemOrder.Default, 0);

                // With IS_READ set, Add is never placed on the toolbar here, leaving the toolbar
                // empty.
                if (!Settings.Current.IS_READ) { ToolbarItems.Add(ToolAdd); }
                // Runs after the view-model flags are set, so the bindings created inside pick up
                // the initial values.
                Initialize();
            }
            catch (Exception ex) { ProcessExceptionMessage("BreakTimePage", "Constructor", ex); }
        }
        /// <summary>
        /// OnAppearing is an async void override, so nothing can await it; every failure must be
        /// caught here or it would escape the page.
        /// </summary>
        protected override async void OnAppearing() 
        {
            try
            {
                base.OnAppearing();
                Settings.Current.BACK_TO_EXIT = false;
                // IsViewLoaded limits fetching and flag setup to the first appearance; returning
                // to the page later keeps whatever state the handlers left.
                if (!IsViewLoaded)
                {
                    // GetBreakTime runs first, then LoadBreakTime calls fetchBreakTime under the
                    // IsProcessing spinner; the branch below reads BreakTimeData after both
                    // finish.
                    await ViewModel.GetBreakTime();
                    await LoadBreakTime();
                    // With start and end both set (for example 10:00 and 10:30), the break is
                    // complete: the buttons are hidden and Add is removed. This test checks only
                    // for null, so an empty string still counts as a set time here.
                    if (ViewModel.BreakTimeList != null && ViewModel.BreakTimeData.BreakEndTime != null && ViewModel.BreakTimeData.BreakStartTime != null)
                    {
                        ViewModel.IS_TOOL_VISIBLE = true;
                        ViewModel.IS_STK_VISIBLE = false;
                        ToolbarItems.Remove(ToolAdd);
                    }
                    else if (ViewModel.BreakTimeList != null && ViewModel.BreakTimeData.BreakStartTime != null)
                    {
                        // Only a start is recorded, so IS_BTN_VISIBLE goes true; the start button
                        // binds this flag through NotConverter and the end button binds it
                        // directly, so the two respond oppositely.
                        ViewModel.IS_STK_VISIBLE = true;
                        ViewModel.IS_BTN_VISIBLE = true;
                    }
                    else if (ViewModel.BreakTimeList != null && ViewModel.BreakTimeData.BreakEndTime != null)
                    {
                        // Only an end time is present, so IS_BTN_VISIBLE false flips the overlay
                        // back to the start button's binding.
                        ViewModel.IS_STK_VISIBLE = true;
                        ViewModel.IS_BTN_VISIBLE = false;
                    }
                    else
                    {
                        ViewModel.IS_STK_VISIBLE = true;
                        // No break data at all, so the empty list container is hidden while the
                        // button overlay stays shown.
                        stklstcontent.IsVisible = false;
                    }

                    // Without edit rights the overlay is hidden whatever branch ran above.
                    if (ViewModel.CAN_EDIT == false) { ViewModel.IS_STK_VISIBLE = false; }
                    // Syncs the Add item with IS_TOOL_VISIBLE after the branch; in the
                    // complete-break case Add was already removed, and removing it again does
                    // nothing.
                    UpdateToolBarItem();       
                    IsViewLoaded = true;
                }

            }
            catch (Exception ex) { ProcessExceptionMessage("BreakTimePage", "OnAppearing", ex); }

        }
        /// <summary>
        /// Builds the whole control tree and assigns it to Content. It is also called again after a
        /// successful StartEndTime submit, which builds fresh controls and a fresh stklstcontent.
        /// </summary>
        public void Initialize()
        {
            try
            {
                CalrarelLabel lblstt = new CalrarelLabel(NamedSize.Small, "Start Time") { HorizontalTextAlignment = TextAlignment.Center, LineBreakMode = LineBreakMode.WordWrap };
                CalrarelLabel lblend = new CalrarelLabel(NamedSize.Small, "End Time") { HorizontalTextAlignment = TextAlignment.Center, LineBreakMode = LineBreakMode.WordWrap };

                // The status image fills the overlay as a backdrop; both tap stacks are placed on
                // top of it.
                CalrarelImage imgBreakStatus = new CalrarelImage("_ic_planned_status.png") { HeightRequest = 70, WidthRequest = 70, };
                imgBreakStatus.HorizontalOptions = LayoutOptions.CenterAndExpand;
                StackLayout stkStartBreak = new StackLayout
                {
                    HeightRequest = 70,
                    WidthRequest = 55,
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Padding = new Thickness(0, 0, 0, 0),                    
                    BackgroundColor = Color.Transparent,
                    Children = { lblstt }
                };
                // The start button binds IS_BTN_VISIBLE through NotConverter, while the end button
                // binds it unconverted.
                stkStartBreak.SetBinding(IsVisibleProperty, nameof(ViewModel.IS_BTN_VISIBLE), BindingMode.OneWay, new NotConverter());
                var startBreakTap = new TapGestureRecognizer();
                stkStartBreak.GestureRecognizers.Add(startBreakTap);
                // This string is the key the shared tap handler switches on, so it must match a
                // case label there exactly.
                startBreakTap.CommandParameter = "StartTime";
                startBreakTap.Tapped += Evnt_BreakTimeAdd_Tapped;
                StackLayout stkEndBreak = new StackLayout
                {
                    HeightRequest = 60,
                    WidthRequest = 50,
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Padding = new Thickness(0, 0, 0, 0),                   
                    BackgroundColor = Color.Transparent,                   
                    Children = { lblend }
                };

                stkEndBreak.SetBinding(IsVisibleProperty, nameof(ViewModel.IS_BTN_VISIBLE));
                var endBreakTap = new TapGestureRecognizer();
                stkEndBreak.GestureRecognizers.Add(endBreakTap);
                endBreakTap.CommandParameter = "EndTime";
                endBreakTap.Tapped += Evnt_BreakTimeAdd_Tapped;
                AbsoluteLayout breakButtonsLayout = new AbsoluteLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(0, 3, 0, 3),
                };
                // The whole overlay, including the image and both buttons, follows IS_STK_VISIBLE.
                breakButtonsLayout.SetBinding(IsVisibleProperty, nameof(ViewModel.IS_STK_VISIBLE));

                AbsoluteLayout.SetLayoutFlags(imgBreakStatus, AbsoluteLayoutFlags.All);
                AbsoluteLayout.SetLayoutBounds(imgBreakStatus, new Rectangle(0, 0, 1, 1));
                AbsoluteLayout.SetLayoutFlags(stkStartBreak, AbsoluteLayoutFlags.PositionProportional);
                // Device.OnPlatform takes iOS, Android and WinPhone values, so x is 0.54 on iOS
                // and 0.5 elsewhere, with y at 0.3 proportional. The end stack gets identical
                // bounds, so the two stacks overlap and only their visibility decides which one
                // can be tapped.
                AbsoluteLayout.SetLayoutBounds(stkStartBreak, new Rectangle(Device.OnPlatform(0.54, 0.5, 0.5), .3, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
                AbsoluteLayout.SetLayoutFlags(stkEndBreak, AbsoluteLayoutFlags.PositionProportional);
                AbsoluteLayout.SetLayoutBounds(stkEndBreak, new Rectangle(Device.OnPlatform(0.54, 0.5, 0.5), .3, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));

                breakButtonsLayout.Children.Add(imgBreakStatus);
                breakButtonsLayout.Children.Add(stkStartBreak);
                breakButtonsLayout.Children.Add(stkEndBreak);

                CalrarelImage imgSend = new CalrarelImage("_ic_send.png");
                imgSend.HorizontalOptions = LayoutOptions.CenterAndExpand;
                imgSend.HeightRequest = 50;
                imgSend.WidthRequest = 50;

                var add = new TapGestureRecognizer();
                imgSend.GestureRecognizers.Add(add);
                // The send image submits both picker values together under the StartEndTime key.
                add.CommandParameter = "StartEndTime";
                add.Tapped += Evnt_BreakTimeAdd_Tapped;

                CalrarelLabel st_time = new CalrarelLabel(NamedSize.Small, "Start Time:", false, false, true, Align.Left)
                { WidthRequest = 80, HorizontalTextAlignment = TextAlignment.End };
                BrareMexPicker pkrStartTime = new BrareMexPicker("START_BREAK_TIME", 150);
                // Only the start picker hooks this event; the handler fills both START_BREAK_TIME
                // and END_BREAK_TIME, so the end picker does not need it.
                pkrStartTime.BindingContextChanged += pkrStartTime_BindingContextChanged;
                pkrStartTime.WidthRequest = 120;
                CalrarelHorizontalStackContent stkStartTime = new CalrarelHorizontalStackContent(st_time, pkrStartTime) { Padding = new Thickness(0), Spacing = 0, HorizontalOptions = LayoutOptions.Start };

                CalrarelLabel end_dtime = new CalrarelLabel(NamedSize.Small, "End Time:", false, false, true, Align.Left)
                { HorizontalTextAlignment = TextAlignment.End, WidthRequest = 80 };

                BrareMexPicker pkrEndTime = new BrareMexPicker("END_BREAK_TIME", 150);
                pkrEndTime.WidthRequest = 120;
                CalrarelHorizontalStackContent stkEndTime = new CalrarelHorizontalStackContent(end_dtime, pkrEndTime) { Padding = new Thickness(0), Spacing = 0, HorizontalOptions = LayoutOptions.Start };

                CalrarelVerticalStackContent stkTimePickers = new CalrarelVerticalStackContent(stkStartTime, stkEndTime) { Spacing = Device.OnPlatform(10, 2, 5), Padding = new Thickness(5) };
                CalrarelHorizontalStackContent stkBreakEntry = new CalrarelHorizontalStackContent(stkTimePickers, imgSend) { Spacing = 5, Padding = new Thickness(5, 0) };
                // The entry row follows IS_ENABLE, which the Add toolbar item toggles.
                stkBreakEntry.SetBinding(IsVisibleProperty, nameof(ViewModel.IS_ENABLE));
                stkBreakEntry.BackgroundColor = Color.White;               
                stkBreakEntry.HorizontalOptions = LayoutOptions.FillAndExpand;

                var listview = new ListView()
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    RowHeight = 65,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    SelectedItem = false,
                };
                // The template is run once per row; each cell binds BREAT_START_TIME and
                // BREAT_END_TIME of its BreakTime item.
                listview.ItemTemplate = new DataTemplate(() =>
                {
                    var lblBreakTime = new Label() { FontSize = 16, TextColor = Color.Black, Text = "Break Time: " };
                    lblBreakTime.HorizontalOptions = LayoutOptions.Start;
                    lblBreakTime.VerticalOptions = LayoutOptions.Center;

                    var lblStartTime = new Label() { FontSize = 14, TextColor = Color.Black };
                    lblStartTime.SetBinding(Label.TextProperty, nameof(BreakTime.BREAT_START_TIME));
                    lblStartTime.HorizontalOptions = LayoutOptions.Start;
                    lblStartTime.VerticalOptions = LayoutOptions.Center;

                    var lblEndTime = new Label() { FontSize = 14, TextColor = Color.Black };
                    lblEndTime.SetBinding(Label.TextProperty, nameof(BreakTime.BREAT_END_TIME));
                    lblEndTime.HorizontalOptions = LayoutOptions.End;
                    lblEndTime.VerticalOptions = LayoutOptions.Center;

                    StackLayout layout = new StackLayout
                    {
                        Spacing = 15,
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Children = { lblStartTime, lblEndTime }
                    };

                    var delete = new Image { Source = ImageSource.FromFile("_ic_delete.png"), Aspect = Aspect.Fill, HorizontalOptions = LayoutOptions.End };
                    // Set once when the cell is created, from IS_READ, so a later change to that
                    // setting does not affect existing cells.
                    delete.IsVisible = !Settings.Current.IS_READ;
                    ContentView deleteButton = new ContentView { Padding = new Thickness(5, 5), HorizontalOptions = LayoutOptions.End, Content = delete };
                    var delete_tap_gesture = new TapGestureRecognizer();
                    deleteButton.GestureRecognizers.Add(delete_tap_gesture);
                    // Every row shares the same delete handler, which does not read the tapped
                    // row's item.
                    delete_tap_gesture.Tapped += Evnt_DeleteBreakTime;
                    Grid grid = new Grid { HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.StartAndExpand, ColumnSpacing = 10 };
                    // Two auto-width columns hold the label and the times; the star column takes
                    // the rest, and the delete button aligns to its end.
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    grid.Children.Add(lblBreakTime, 0, 0);
                    grid.Children.Add(layout, 1, 0);
                    grid.Children.Add(deleteButton, 2, 0);

                    CalrarelVerticalStackContent innerStack = new CalrarelVerticalStackContent(grid)
                    {
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        Spacing = 10,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Padding = new Thickness(5)
                    };
                    StackLayout content = new StackLayout
                    {
                        Spacing = 5,
                        Padding = new Thickness(0, 0, 5, 1),
                        Orientation = StackOrientation.Vertical,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        BackgroundColor = Color.White,
                        Children = { innerStack }
                    };
                    ViewCell viewCell = new ViewCell
                    {
                        View = content
                    };
                    return viewCell;
                });
                listview.SetBinding(ItemsView<Cell>.ItemsSourceProperty, nameof(ViewModel.BreakTimeList));
                // The list and the spinner bind IsProcessing in opposite senses, so the spinner
                // replaces the list while loading.
                listview.SetBinding(ListView.IsVisibleProperty, nameof(ViewModel.IsProcessing), BindingMode.OneWay, new NotConverter());

                CalrarelActivityIndicator indicator = new CalrarelActivityIndicator(true) { HorizontalOptions = LayoutOptions.CenterAndExpand, Color = BrareMexColor.ThemeDarkColor.ToFormsColor() };
                indicator.SetBinding(IsVisibleProperty, nameof(ViewModel.IsProcessing));
                indicator.SetBinding(ActivityIndicator.IsRunningProperty, nameof(ViewModel.IsProcessing));
                indicator.HorizontalOptions = LayoutOptions.CenterAndExpand;
                indicator.VerticalOptions = LayoutOptions.CenterAndExpand;

                CalrarelVerticalStackContent stkTop = new CalrarelVerticalStackContent(breakButtonsLayout, stkBreakEntry)
                {
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    Padding = 0,
                    Spacing = 0
                };
                stklstcontent = new CalrarelVerticalStackContent(listview)
                {
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    Padding = 0,
                    Spacing = 5,
                };
                CalrarelVerticalStackContent stkMain = new CalrarelVerticalStackContent(stkTop, stklstcontent)
                {
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    Padding = 0,
                    Spacing = 5
                };
                // The main stack is hidden during processing too, leaving only the spinner
                // visible.
                stkMain.SetBinding(IsVisibleProperty, nameof(ViewModel.IsProcessing), BindingMode.OneWay, new NotConverter());
                stkMain.BackgroundColor = Color.FromHex("#F5F5F5");


                CalrarelVerticalStackContent stkPage = new CalrarelVerticalStackContent(stkMain)
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Padding = 4,
                    Spacing = 0
                };
                stkPage.BackgroundColor = Color.FromHex("#F5F5F5");

                // On WinPhone a title bar is inserted at index 0, above the main content.
                if (Device.OS == TargetPlatform.WinPhone)
                {
                    stkPage.Children.Insert(0, new calrarelWindowTitle("Break Time"));
                }

                AbsoluteLayout pageLayout = new AbsoluteLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                };

                // The page stack fills the whole layout. The spinner is added after it, centred at
                // 0.5, 0.5 with auto size, so it draws on top.
                AbsoluteLayout.SetLayoutFlags(stkPage, AbsoluteLayoutFlags.All);
                AbsoluteLayout.SetLayoutBounds(stkPage, new Rectangle(0, 0, 1, 1));
                AbsoluteLayout.SetLayoutFlags(indicator, AbsoluteLayoutFlags.PositionProportional);
                AbsoluteLayout.SetLayoutBounds(indicator, new Rectangle(.5, .5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));

                pageLayout.Children.Add(stkPage);
                pageLayout.Children.Add(indicator);
                pageLayout.Padding = 0;
                pageLayout.BackgroundColor = Color.FromHex("#F5F5F5");
                Content = pageLayout;


            }
            catch (Exception ex) { ProcessExceptionMessage("BreakTimePage", "Initialize", ex); }
        }
        /// <summary>
        /// Fills an empty START_BREAK_TIME or END_BREAK_TIME with the current time of day.
        /// TimeSpan.ToString gives text such as "14:05:09.1234567", which DateTime.Parse in the tap
        /// handler reads back. Values already set are kept.
        /// </summary>
        void pkrStartTime_BindingContextChanged(object sender, System.EventArgs e)
        {
            var Current_Time = DateTime.Now.TimeOfDay;
            ViewModel.START_BREAK_TIME = string.IsNullOrEmpty(ViewModel.START_BREAK_TIME) ? Current_Time.ToString() : ViewModel.START_BREAK_TIME;
            ViewModel.END_BREAK_TIME = string.IsNullOrEmpty(ViewModel.END_BREAK_TIME) ? Current_Time.ToString() : ViewModel.END_BREAK_TIME;

        }
        /// <summary>
        /// Returns early when offline, after a session sign-out, or while a load is already
        /// running. Otherwise it sets IsProcessing, which swaps the list for the spinner.
        /// </summary>
        public async Task LoadBreakTime()
        {
            try
            {
                if (!await CheckInternet()) return;
                if (await SignOutIfSessionExpired()) return;
                if (ViewModel.IsProcessing) return;

                ViewModel.IsProcessing = true;
                var Response = await ViewModel.fetchBreakTime();
                // Keeps the spinner up at least 500 ms after the fetch returns.
                await Task.Delay(500);
                if (Response.Code.Equals((int)ServiceResponseCode.SUCCESS))
                {
                    ViewModel.IsProcessing = false;
                }
                else
                {
                    await ProcessErrorCode(Response);
                }
                // Clears the flag after error handling as well, so the list reappears whatever the
                // response code.
                ViewModel.IsProcessing = false;
            }
            catch (Exception ex)
            {
                // Resets the flag on exceptions too, so the page is not left hidden behind the
                // spinner.
                ViewModel.IsProcessing = false;
                ProcessExceptionMessage("ScheduleListPage", "LoadSchedules", ex);
            }

        }
        public void Method_AddBreakTime()
        {
            try
            {
                // Each Add press flips the entry row: the first press shows it and the next press
                // hides it.
                ViewModel.IS_ENABLE = !ViewModel.IS_ENABLE;
            }
            catch (Exception ex) { ProcessExceptionMessage("BreakTimePage", "Method_AddBreakTime", ex); }
        }
        /// <summary>
        /// A single handler serves the start button, the end button and the send image, told apart
        /// by the tap's CommandParameter. IsBusy blocks overlapping submissions.
        /// </summary>
        public async void Evnt_BreakTimeAdd_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (!await CheckInternet()) return;
                if (await SignOutIfSessionExpired()) return;
                if (ViewModel.IsBusy) return;
                TResult result = null;
                // For a tap, the event args are TappedEventArgs and Parameter holds the
                // CommandParameter string set in Initialize.
                var item = e as TappedEventArgs;
                string Items = item.Parameter.ToString();
                if (Items == null) { return; }

                // Both strings are parsed before the switch, so even a StartTime or EndTime tap
                // needs parseable text. A parse failure throws into the catch, which clears
                // IsBusy. DateTime.Parse on time-only text uses today's date, so the comparison is
                // time-of-day.
                DateTime Start_Time = DateTime.Parse(ViewModel.START_BREAK_TIME);
                DateTime End_Time = DateTime.Parse(ViewModel.END_BREAK_TIME);

                ViewModel.IsBusy = true;
                switch (Items)
                {
                    case "StartTime":
                        // Type 1 goes with the StartTime tap, 2 with EndTime and 3 with
                        // StartEndTime; AddBreakTime reads the type from the view model.
                        ViewModel.BREAK_TIME_TYPE = 1;
                        result = await ViewModel.AddBreakTime();
                        // On success, IS_BTN_VISIBLE flips the overlay from the start button to
                        // the end button, and the list container is shown.
                        if (result.Code == (int)ServiceResponseCode.SUCCESS) { ViewModel.IS_BTN_VISIBLE = true; stklstcontent.IsVisible = true; }
                        else { await DisplayAlert("Error!", result.Message, "Ok");break; }
                        break;

                    case "EndTime":
                        ViewModel.BREAK_TIME_TYPE = 2;
                        result = await ViewModel.AddBreakTime();
                        // On success the break is complete: the overlay is hidden and
                        // IS_TOOL_VISIBLE is set, so UpdateToolBarItem removes Add.
                        if (result.Code == (int)ServiceResponseCode.SUCCESS) { ViewModel.IS_STK_VISIBLE = false; ViewModel.IS_TOOL_VISIBLE = true; UpdateToolBarItem(); break; }
                        else { await DisplayAlert("Error!", result.Message, "Ok");break; }

                    case "StartEndTime":
                        // Each alert path clears IsBusy itself because it returns before the reset
                        // at the end. For example, 13:00 to 12:30 fails the end-before-start test,
                        // while 12:00 to 12:00 passes.
                        if(ViewModel.START_BREAK_TIME == null || ViewModel.END_BREAK_TIME == null)
                        {
                            await DisplayAlert("Alert!", "Please enter valid time.", "Ok"); ViewModel.IsBusy = false;return; 
                        }
                        else if(End_Time < Start_Time)
                        {
                            await DisplayAlert("Alert!", "Break end time must be greater than start time", "Ok"); ViewModel.IsBusy = false;return;
                        }
                        else if(Start_Time > End_Time)
                        {
                            await DisplayAlert("Alert!", "Break start time must be less or equal to end time", "Ok"); ViewModel.IsBusy = false; return;
                        }
                        ViewModel.BREAK_TIME_TYPE = 3;
                        // This overload sends both picker strings with type 3.
                        result = await ViewModel.AddBreakTime(ViewModel.START_BREAK_TIME, ViewModel.END_BREAK_TIME);
                        // On success, the entry row is closed and Initialize rebuilds the controls
                        // before the toolbar is synced.
                        if (result.Code == (int)ServiceResponseCode.SUCCESS) { ViewModel.IS_TOOL_VISIBLE = true; ViewModel.IS_STK_VISIBLE = false; ViewModel.IS_ENABLE = false; Initialize(); UpdateToolBarItem();break; }
                        else { await DisplayAlert("Error!", result.Message, "Ok");break; }

                    default: break;
                }
                // Reached after every case, including the error-alert paths, which only break.
                ViewModel.IsBusy = false;
            }
            catch (Exception ex) { ViewModel.IsBusy = false; ProcessExceptionMessage("BreakTimePage", "Evnt_BreakTimeAdd_Tapped", ex); }
        }
        public async void Evnt_DeleteBreakTime(object sender, EventArgs e)
        {
            try
            {
                // Checked even though the delete icon is hidden when IS_READ is set.
                if (Settings.Current.IS_READ) return;
                if (!await CheckInternet()) return;
                if (await SignOutIfSessionExpired()) return;
                if (ViewModel.IsBusy) return;
                var item = e as TappedEventArgs;
                // Events that are not taps are ignored.
                if (item == null) return;
                // Set before the confirmation dialog, so other taps are ignored while it is open;
                // Cancel just clears it again.
                ViewModel.IsBusy = true;
                var confirm = await DisplayAlert("Alert!", "Do you want to delete break time.?", "Ok", "Cancel");
                if (confirm)
                {
                    await ViewModel.DeleteBreakTime();
                    // After the delete, the flags return to the no-break state. The start button
                    // is shown, the overlay only with edit rights, and IS_TOOL_VISIBLE is cleared.
                    ViewModel.IS_BTN_VISIBLE = false;
                    if (ViewModel.CAN_EDIT) { ViewModel.IS_STK_VISIBLE = true; }
                    ViewModel.IS_TOOL_VISIBLE = false;
                    // With IS_TOOL_VISIBLE false, Add comes back only if BreakTimeData still holds
                    // both times.
                    UpdateToolBarItem();
                    
                }
                ViewModel.IsBusy = false;
            }
            catch (Exception ex) { ViewModel.IsBusy = false; ProcessExceptionMessage("BreakTimePage", "Evnt_DeleteBreakTime", ex); }
        }

        /// <summary>
        /// IS_TOOL_VISIBLE true removes Add. When it is false, Add is added only if both
        /// BreakTimeData times are non-empty; otherwise the toolbar is left as it is.
        /// </summary>
        public void UpdateToolBarItem()
        {
            try
            {
                if (ViewModel.IS_TOOL_VISIBLE) { ToolbarItems.Remove(ToolAdd); }
                else if (!ViewModel.IS_TOOL_VISIBLE && !String.IsNullOrEmpty(ViewModel.BreakTimeData.BreakEndTime) && !String.IsNullOrEmpty(ViewModel.BreakTimeData.BreakStartTime)) { ToolbarItems.Add(ToolAdd); }
            }
            catch (Exception ex) { ProcessExceptionMessage("BreakTimePage", "GetToolBarItems", ex); }
        }
    }
}
