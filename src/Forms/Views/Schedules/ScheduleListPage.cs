/*
 * Shows a schedule list filtered by a three-way day span (previous, today, upcoming), with a
 * pull-to-refresh list and a floating add button. The constructor builds everything through
 * Initialize. OnAppearing loads data on first display; on later displays it either reloads or only
 * refilters, depending on a shared settings flag. The handlers share the view model's IsBusy,
 * IsLoading and IsProcessing flags as re-entry guards, and most of them check connectivity and
 * session expiry before acting. Picking a span sets ViewModel.DaySpan and then calls GetSchedules,
 * while tapping a row or the add image pushes a page unless a page of that type is already on top.
 */
using System;
using System.Threading.Tasks;
using DraveTo.Core.Models.DataModels;
using DraveTo.Core.Utility;
using DraveTo.Core.ViewModels;
using DraveTo.Forms.CustomControls;
using DraveTo.Forms.Helpers;
using DraveTo.Forms.ListCells;
using DraveTo.Views.Schedules;
using Xamarin.Forms;

namespace DraveTo.Forms.Views.Schedules
{
    public class ScheduleListPage : BasePage<SchedulesViewModel>
    {
        /// <summary>
        /// Assigned in Initialize and used again by addCDS_Tapped to clear the selection, so it
        /// stays null if Initialize throws before the list is created.
        /// </summary>
        ListView ScheduleList = null;

        public ScheduleListPage()
        {
            try
            {
                Title = "Schedules";

                // Clearing first leaves the Windows Phone refresh item as the only toolbar item
                // this page adds.
                ToolbarItems.Clear();

                ToolbarItem TBRefresh = new ToolbarItem("Refresh", "_ic_refresh.png", async () =>
                {
                    await LoadSchedules();
                });

                // Only Windows Phone gets a toolbar refresh; the other platforms refresh only
                // through the list's pull-to-refresh.
                if (Device.OS == TargetPlatform.WinPhone)
                    ToolbarItems.Add(TBRefresh);

                Initialize();
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("ScheduleListPage", "Constructor", ex);
            }
        }

        /// <summary>
        /// Being async void, nothing awaits this method, so every failure must be caught here
        /// rather than escape to the caller.
        /// </summary>
        protected override async void OnAppearing()
        {
            try
            {
                base.OnAppearing();

                // On first display GetSchedules runs before LoadSchedules fetches, each awaited in
                // turn, and only then is the view marked loaded.
                if (!IsViewLoaded)
                {
                    await ViewModel.GetSchedules();
                    await LoadSchedules();

                    IsViewLoaded = true;
                }
                else
                {
                    // Whatever sets IS_REFRESH_REQUIRED makes the next appearance run a full
                    // LoadSchedules, with its error-code handling; otherwise only GetSchedules
                    // runs.
                    if (Core.Utility.Settings.Current.IS_REFRESH_REQUIRED)
                        await LoadSchedules();
                    else
                        await ViewModel.GetSchedules();

                    // The flag is cleared even when LoadSchedules returned early (for example with
                    // no internet), so the reload is not retried on the next appearance unless the
                    // flag is set again.
                    Core.Utility.Settings.Current.IS_REFRESH_REQUIRED = false;
                }
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("ScheduleListPage", "OnAppearing", ex);
            }
        }

        public void Initialize()
        {
            try
            {
                // Segment order matters: index 0, 1 and 2 are the same values DaySpan and the
                // button CommandParameters use.
                var segmentDay = new BrareMexSegmentControl
                {
                    SegmentNames = new string[] { "Previous", "Today", "Upcoming" },
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                };

                // With a two-way binding, a segment change writes DaySpan and a DaySpan change
                // from the buttons moves the selected segment.
                segmentDay.SetBinding<SchedulesViewModel>(BrareMexSegmentControl.SelectedSegmentIndexProperty, vm => vm.DaySpan, BindingMode.TwoWay, null, null);
                segmentDay.OnSegmentClick += SegmentDay_OnSegmentClick;

                var cntr = new ContentView { Content = segmentDay, Padding = new Thickness(5, 5), HorizontalOptions = LayoutOptions.FillAndExpand };
                var dataGrid = new CalrarelHorizontalStackContent(cntr) { Spacing = 1, VerticalOptions = LayoutOptions.Start, HorizontalOptions = LayoutOptions.FillAndExpand, BackgroundColor = Color.White };
                var dataGridScheduleType = new CalrarelCardView(dataGrid);

                // This extra zero-spacing wrapper is the header that Device.OnPlatform picks for
                // both iOS and Android below.
                var dataGridScheduleTypeIOS = new CalrarelHorizontalStackContent(dataGridScheduleType) { Spacing = 0, Padding = 0.0, VerticalOptions = LayoutOptions.Start, HorizontalOptions = LayoutOptions.FillAndExpand };

                var btnPrevious = new Button { Text = "Previous", HorizontalOptions = LayoutOptions.FillAndExpand };

                // Each button's colour bindings pass the button's own index as a string parameter
                // to the converters along with DaySpan, so the colours follow whichever span is
                // current.
                btnPrevious.SetBinding(Button.BackgroundColorProperty, new Binding("DaySpan"
                , BindingMode.TwoWay, new Helpers.DaySpanBackgroundColorConverter(), "0"));

                btnPrevious.SetBinding(Button.TextColorProperty, new Binding("DaySpan"
                , BindingMode.TwoWay, new Helpers.DaySpanForegroundColorConverter(), "0"));

                btnPrevious.Clicked += BtnScheduleDay_Clicked;
                // BtnScheduleDay_Clicked unboxes this with an (int) cast, so it must stay an int;
                // a string here would make the cast throw.
                btnPrevious.CommandParameter = 0;


                var btnToday = new Button { Text = "Today", HorizontalOptions = LayoutOptions.FillAndExpand };
                btnToday.SetBinding(Button.BackgroundColorProperty, new Binding("DaySpan"
                , BindingMode.TwoWay, new Helpers.DaySpanBackgroundColorConverter(), "1"));

                btnToday.SetBinding(Button.TextColorProperty, new Binding("DaySpan"
                , BindingMode.TwoWay, new Helpers.DaySpanForegroundColorConverter(), "1"));

                btnToday.Clicked += BtnScheduleDay_Clicked;
                btnToday.CommandParameter = 1;

                var btnUpcoming = new Button { Text = "Upcoming", HorizontalOptions = LayoutOptions.FillAndExpand };
                btnUpcoming.SetBinding(Button.BackgroundColorProperty, new Binding("DaySpan"
                , BindingMode.TwoWay, new Helpers.DaySpanBackgroundColorConverter(), "2"));

                btnUpcoming.SetBinding(Button.TextColorProperty, new Binding("DaySpan"
                , BindingMode.TwoWay, new Helpers.DaySpanForegroundColorConverter(), "2"));

                btnUpcoming.Clicked += BtnScheduleDay_Clicked;
                btnUpcoming.CommandParameter = 2;

                var bttonlist = new CalrarelHorizontalStackContent(btnPrevious, btnToday, btnUpcoming) { Spacing = 1, VerticalOptions = LayoutOptions.Start, BackgroundColor = Color.White };

                // IsRefreshing starts true so the spinner shows at once, until the binding below
                // ties it to IsProcessing; pull-to-refresh runs the view model's RefreshCommand
                // directly, not LoadSchedules.
                ScheduleList = new ListView(ListViewCachingStrategy.RecycleElement)
                {
                    RowHeight = 90,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    IsPullToRefreshEnabled = true,
                    IsRefreshing = true,
                    RefreshCommand = ViewModel.RefreshCommand,                
                    SeparatorVisibility = SeparatorVisibility.None

                };

                ScheduleList.SetBinding<SchedulesViewModel>(ListView.IsRefreshingProperty, vm => vm.IsProcessing
                , BindingMode.Default);

                ScheduleList.ItemTemplate = new DataTemplate(typeof(ScheduleListCell));
                ScheduleList.SetBinding<SchedulesViewModel>(ItemsView<Cell>.ItemsSourceProperty, vm => vm.SchedulesList, BindingMode.Default);
                ScheduleList.ItemTapped += lstSchedule_ItemTapped;

                if (Device.OS.Equals(TargetPlatform.WinPhone))
                {
                    // The group short-name binding is set only on Windows Phone.
                    ScheduleList.GroupShortNameBinding = new Binding("HeaderShort", BindingMode.Default, null, null, null);
                }
                var dataListSchedule = new CalrarelCardView(ScheduleList);

                // OnPlatform takes iOS, Android and Windows Phone values in that order, so only
                // Windows Phone shows the plain button row.
                var dataStackSchedule = new CalrarelVerticalStackContent(
                            Device.OnPlatform(dataGridScheduleTypeIOS, dataGridScheduleTypeIOS, bttonlist),
                            dataListSchedule

                        )
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(4, 4, 4, 2),
                    Spacing = 5,
                    BackgroundColor = Color.FromHex("#F5F5F5"),
                };

                // Visibility is read once from settings at construction; later changes to
                // CAN_CREATE_CDS_SCHEDULE do not show or hide the image.
                var imgAddSchedule = new CalrarelImage("ic_add")
                {
                    Aspect = Aspect.AspectFit,
                    IsVisible = Core.Utility.Settings.Current.CAN_CREATE_CDS_SCHEDULE
                };

                TapGestureRecognizer tapGestureRecognizerAddCDS = new TapGestureRecognizer();

                imgAddSchedule.GestureRecognizers.Add(tapGestureRecognizerAddCDS);
                tapGestureRecognizerAddCDS.Tapped += addCDS_Tapped;

                AbsoluteLayout mainlayout = new AbsoluteLayout()
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                };

                AbsoluteLayout.SetLayoutFlags(dataStackSchedule, AbsoluteLayoutFlags.All);
                // With all flags proportional, bounds of 0,0,1,1 make the list stack fill the
                // whole layout.
                AbsoluteLayout.SetLayoutBounds(dataStackSchedule, new Rectangle(0d, 0d, 1d, 1d));

                AbsoluteLayout.SetLayoutFlags(imgAddSchedule, AbsoluteLayoutFlags.PositionProportional);
                // The position is proportional (95% across and down), and a size of -1 lets the
                // image use its own size.
                AbsoluteLayout.SetLayoutBounds(imgAddSchedule, new Rectangle(0.95, 0.95, -1, -1));

                mainlayout.Children.Add(dataStackSchedule);
                // Added after the list stack, so the add image is drawn on top of it.
                mainlayout.Children.Add(imgAddSchedule);

                Content = mainlayout;
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("ScheduleListPage", "Initialize", ex);
            }
        }


        /// <summary>
        /// The IsBusy check drops repeated taps while a push is in progress.
        /// </summary>
        async void addCDS_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (!await CheckInternet())
                    return;

                if (await SignOutIfSessionExpired())
                    return;

                if (ViewModel.IsBusy)
                    return;

                ViewModel.IsBusy = true;

                AddCDSSchedulePage _addcdschedule = new AddCDSSchedulePage(0);

                var existingPages = Navigation.NavigationStack;
                // The push is skipped if an AddCDSSchedulePage is already on top of the navigation
                // stack, so a second tap cannot stack a duplicate.
                if (existingPages[existingPages.Count - 1].GetType() != typeof(AddCDSSchedulePage))
                    await Navigation.PushAsync(_addcdschedule);

                ViewModel.IsBusy = false;
                ScheduleList.SelectedItem = null;
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("ScheduleListPage", "addCDS_Tapped", ex);
                ViewModel.IsBusy = false;
            }
        }

        /// <summary>
        /// Early returns happen before IsBusy is set, so no flag needs resetting on those paths;
        /// the IsProcessing check also shares the flag that drives the list spinner.
        /// </summary>
        public async Task LoadSchedules()
        {
            try
            {
                if (!await CheckInternet())
                    return;

                if (await SignOutIfSessionExpired())
                    return;

                if (ViewModel.IsProcessing)
                    return;

                ViewModel.IsBusy = true;

                var Response = await ViewModel.FetchSchedules();

                // Any code other than SUCCESS goes to ProcessErrorCode; IsBusy is then cleared on
                // both outcomes and again in the catch.
                if (!Response.Code.Equals((int)ServiceResponseCode.SUCCESS))
                {
                    await ProcessErrorCode(Response);
                }

                ViewModel.IsBusy = false;
            }
            catch (Exception ex)
            {
                ViewModel.IsBusy = false;
                ProcessExceptionMessage("ScheduleListPage", "LoadSchedules", ex);
            }
        }

        /// <summary>
        /// Guarded by IsLoading rather than IsBusy, so a span switch from the buttons is not
        /// blocked by a navigation in progress.
        /// </summary>
        async void BtnScheduleDay_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (!await CheckInternet())
                    return;

                if (await SignOutIfSessionExpired())
                    return;

                var btn = (sender as Button);

                if (ViewModel.IsLoading)
                    return;

                // Clicking the span that is already selected does nothing, so no redundant
                // GetSchedules call runs.
                if (ViewModel.DaySpan == (int) btn.CommandParameter)
                    return;

                ViewModel.IsLoading = true;

                // Setting DaySpan also recolours all three buttons through their bindings before
                // the list is refetched.
                ViewModel.DaySpan = (int)btn.CommandParameter;

                await ViewModel.GetSchedules();
                ViewModel.IsLoading = false;
            }
            catch (Exception ex)
            {
                ViewModel.IsLoading = false;
                ProcessExceptionMessage("ScheduleListPage", "btnDay_Clicked", ex);
            }
        }

        async void lstSchedule_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                if (!await CheckInternet())
                    return;

                if (await SignOutIfSessionExpired())
                    return;

                if (ViewModel.IsBusy)
                    return;

                ViewModel.IsBusy = true;

                // The cast assumes every item in SchedulesList is a SchedueleItem; any other item
                // type throws and ends up in the catch.
                var selecteditem = (SchedueleItem)e.Item;

                ScheduleDetailPage _scheduleDetailPage = new ScheduleDetailPage(selecteditem.ScheduleNo);

                var existingPages = Navigation.NavigationStack;
                // As with the add page, the push is skipped when a ScheduleDetailPage is already
                // on top of the stack.
                if (existingPages[existingPages.Count - 1].GetType() != typeof(ScheduleDetailPage))
                    await Navigation.PushAsync(_scheduleDetailPage);

                ViewModel.IsBusy = false;
                (sender as ListView).SelectedItem = null;
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("ScheduleListPage", "lstSchedule_ItemTapped", ex);
                ViewModel.IsBusy = false;
            }
        }

        /// <summary>
        /// Unlike the other handlers, this one skips the internet check, does not compare against
        /// the current DaySpan, and on failure only writes to the exception log.
        /// </summary>
        async void SegmentDay_OnSegmentClick(object s, int SelectedIndex)
        {
            try
            {
                if (await SignOutIfSessionExpired())
                    return;

                if (ViewModel.IsBusy)
                    return;

                ViewModel.IsBusy = true;

                ViewModel.DaySpan = SelectedIndex;

                await ViewModel.GetSchedules();

                ViewModel.IsBusy = false;
            }
            catch (Exception ex)
            {
                ViewModel.IsBusy = false;
                WriteExceptionLog(ex);
            }
        }
    }
}
