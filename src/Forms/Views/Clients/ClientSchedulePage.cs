/*
 * Shows one client's profile header above a pull-to-refresh list of that client's schedules, with
 * a Today/All filter and a floating add button. The constructor stores the client number on the
 * view model and then builds the widget tree; every widget reads view-model properties through
 * bindings. The first OnAppearing loads the client details, the schedules and the CDS list, and
 * every appearance reloads the profile picture. The tap and click handlers share the view model's
 * IsBusy flag, so only one user action runs at a time. They either change DaySpan and reload the
 * schedules, or push a detail or add page.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using DraveTo.Core.Infras;
using DraveTo.Core.Models.DataModels;
using DraveTo.Core.ViewModels;
using DraveTo.Forms.CustomControls;
using DraveTo.Forms.Helpers;
using DraveTo.Forms.ListCells;
using Xamarin.Forms;

namespace DraveTo.Forms.Views.Clients
{
    public class ClientSchedulePage : BasePage<ClientSchedulesViewModel>
    {
        /// <summary>
        /// Assigned in Initialize; it stays null if Initialize throws before the list is built.
        /// </summary>
        ListView ScheduleList = null;

        public ClientSchedulePage(int ClientNo)
        {
            try
            {

                Title = "Client Schedules";
                // Must be set before OnAppearing runs, because the loads there fetch details,
                // schedules and the CDS list for this number.
                this.ViewModel.CLIENT_NO = ClientNo;
                Initialize();
            }
            catch (Exception ex)
            {
                // Failures are reported instead of thrown, so a failed build leaves a partly built
                // page rather than crashing navigation.
                this.ProcessExceptionMessage("ClientSchedulePage", "Constructor", ex);
            }
        }    

        protected async override void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                // Runs the loads on the first appearance only, so returning from a pushed detail
                // page does not refetch. IsViewLoaded is set only after all four awaits succeed;
                // if one throws, the catch skips the assignment and the next appearance retries
                // every load.
                if(!IsViewLoaded)
                {
                    await ViewModel.GetClientDetailsItem();
                    await ViewModel.GetClientSchedules();
                    // Runs FetchSchedules under the IsProcessing guard, which also drives the
                    // list's refresh indicator.
                    await LoadClientSchedules();

                    await ViewModel.GetCDSClientList(ViewModel.CLIENT_NO);

                    IsViewLoaded = true;
                }

                // Runs on a thread-pool task on every appearance, including the first. It is
                // awaited, so its exceptions still reach the catch below.
                await Task.Run(async () =>
                {
                    await ViewModel.GetClientProfilePic();
                });
            }
            catch (Exception ex)
            {
                this.ProcessExceptionMessage("ClientSchedulePage", "OnAppearing", ex);
            }
        }

        public void Initialize()
        {
            try
            {
                Image ClientProfilePic = new Image { };
                ClientProfilePic.HeightRequest = 100;
                ClientProfilePic.WidthRequest = 100;
                ClientProfilePic.BackgroundColor = BrareMexColor.White.ToFormsColor();
                // The one-way binding goes through ProfilePicConverter, so the image changes
                // whenever GetClientProfilePic updates ClientProfilePic.
                ClientProfilePic.SetBinding(Image.SourceProperty, new Binding("ClientProfilePic", BindingMode.OneWay, new ProfilePicConverter()));

                CalrarelVerticalStackContent ProfilePicLayout = new CalrarelVerticalStackContent(ClientProfilePic);
                ProfilePicLayout.BackgroundColor = BrareMexColor.ThemeGray.ToFormsColor();
                ProfilePicLayout.Padding = 2;

                CalrarelLabel ClientNameLabel = new CalrarelLabel(NamedSize.Small, string.Empty, false, false, true, Align.Left) { TextColor = Color.FromHex("#3A75B5") };
                // The path goes through ClientDetails, so the label stays empty until
                // GetClientDetailsItem fills that object.
                ClientNameLabel.SetBinding(Label.TextProperty, new Binding("ClientDetails.CLIENT_NAME", BindingMode.Default, null, null));
                ClientNameLabel.LineBreakMode = LineBreakMode.WordWrap;
                CalrarelLabel ClientGenderLabel = new CalrarelLabel(NamedSize.Micro, string.Empty, false, false, true, Align.Left) { TextColor = Color.Gray };
                ClientGenderLabel.SetBinding(Label.TextProperty, new Binding("ClientDetails.GENDER_NAME", BindingMode.Default, null, null));
                CalrarelLabel ClientAgeLabel = new CalrarelLabel(NamedSize.Micro, string.Empty, false, false, true, Align.Left) { TextColor = Color.Gray };
                ClientAgeLabel.SetBinding(Label.TextProperty, new Binding("ClientDetails.AGE", BindingMode.Default, null, null));
                CalrarelHorizontalStackContent ClientGenderAgeLayout = new CalrarelHorizontalStackContent(ClientGenderLabel, ClientAgeLabel);
                ClientGenderAgeLayout.HorizontalOptions = LayoutOptions.StartAndExpand;
                ClientGenderAgeLayout.Spacing = 5;
                ClientGenderAgeLayout.Padding = 0;
                CalrarelVerticalStackContent NameGenderLayout = new CalrarelVerticalStackContent(ClientNameLabel, ClientGenderAgeLayout);
                NameGenderLayout.HorizontalOptions = LayoutOptions.CenterAndExpand;

                CalrarelHorizontalStackContent profileRow = new CalrarelHorizontalStackContent(ProfilePicLayout, NameGenderLayout);
                profileRow.HorizontalOptions = LayoutOptions.StartAndExpand;
                profileRow.VerticalOptions = LayoutOptions.CenterAndExpand;
                profileRow.Spacing = 0;

                CalrarelVerticalStackContent layoutDetailsLayout = new CalrarelVerticalStackContent(profileRow);
                layoutDetailsLayout.BackgroundColor = Color.White;

                BrareMexSegmentControl SegmentDay = new BrareMexSegmentControl();

                SegmentDay.SegmentNames = new string[2] { "Today", "All" };
                SegmentDay.VerticalOptions = LayoutOptions.Center;
                SegmentDay.HorizontalOptions = LayoutOptions.FillAndExpand;
                // The binding is one-way, so a segment tap does not write DaySpan through it;
                // SegmentDay_OnSegmentClick sets DaySpan itself.
                SegmentDay.SetBinding(BrareMexSegmentControl.SelectedSegmentIndexProperty, new Binding("DaySpan", BindingMode.OneWay, null, null, "0"));
                SegmentDay.OnSegmentClick += SegmentDay_OnSegmentClick;

                ContentView SegmentDayHolder = new ContentView() { Content = SegmentDay };
                SegmentDayHolder.Padding = new Thickness(5, 5);
                SegmentDayHolder.HorizontalOptions = LayoutOptions.FillAndExpand;

                CalrarelHorizontalStackContent SegmentDayLayout = new CalrarelHorizontalStackContent(SegmentDayHolder);
                SegmentDayLayout.Spacing = 1;
                SegmentDayLayout.VerticalOptions = LayoutOptions.Start;
                SegmentDayLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
                SegmentDayLayout.BackgroundColor = Color.White;

                Button TodaySchedListBtn = new Button { Text = "Today", HorizontalOptions = LayoutOptions.FillAndExpand };
                // Each button passes its own index ("0" here, "1" for All) as the converter
                // parameter, matching its CommandParameter.
                TodaySchedListBtn.SetBinding(Button.BackgroundColorProperty, new Binding("DaySpan", BindingMode.OneWay, new DaySpanBackgroundColorConverter(), "0"));
                TodaySchedListBtn.SetBinding(Button.TextColorProperty, new Binding("DaySpan", BindingMode.OneWay, new DaySpanForegroundColorConverter(), "0"));
                TodaySchedListBtn.Clicked += DaySpanButton_Clicked;
                // Stored as a boxed int; DaySpanButton_Clicked unboxes it with an (int) cast, so a
                // string value here would throw there.
                TodaySchedListBtn.CommandParameter = 0;

                Button AllSchedListBtn = new Button { Text = "All", HorizontalOptions = LayoutOptions.FillAndExpand };
                AllSchedListBtn.SetBinding(Button.BackgroundColorProperty, new Binding("DaySpan", BindingMode.OneWay, new DaySpanBackgroundColorConverter(), "1"));
                AllSchedListBtn.SetBinding(Button.TextColorProperty, new Binding("DaySpan", BindingMode.OneWay, new DaySpanForegroundColorConverter(), "1"));
                AllSchedListBtn.Clicked += DaySpanButton_Clicked;
                AllSchedListBtn.CommandParameter = 1;

                CalrarelHorizontalStackContent SchedListBtnLayout = new CalrarelHorizontalStackContent(TodaySchedListBtn, AllSchedListBtn);
                SchedListBtnLayout.Spacing = 1;
                SchedListBtnLayout.VerticalOptions = LayoutOptions.Start;
                SchedListBtnLayout.BackgroundColor = Color.White;

                // IsRefreshing starts true, but the IsProcessing binding set just below replaces
                // it with the view model's value.
                ScheduleList = new ListView(ListViewCachingStrategy.RecycleElement)
                {
                    HasUnevenRows = true,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    IsPullToRefreshEnabled = true,
                    IsRefreshing = true,
                    RefreshCommand = ViewModel.RefreshCommand,

                };
                ScheduleList.SetBinding(ListView.IsRefreshingProperty, new Binding("IsProcessing", BindingMode.Default, null, null));
                ScheduleList.ItemTemplate = new DataTemplate(typeof(ClientScheduleListCell));
                ScheduleList.SetBinding(ListView.ItemsSourceProperty, new Binding("ClientScheduleList", BindingMode.OneWay, null, null));
                ScheduleList.ItemTapped += ScheduleList_ItemTapped;

                // Device.OnPlatform takes iOS, Android and Windows Phone values in that order. The
                // segment control is used on the first two and the button pair on the third; both
                // write the same DaySpan.
                CalrarelVerticalStackContent ScheduleListLayout = new CalrarelVerticalStackContent(layoutDetailsLayout, Device.OnPlatform(SegmentDayLayout, SegmentDayLayout, SchedListBtnLayout), ScheduleList);
                ScheduleListLayout.Padding = 0;
                ScheduleListLayout.Spacing = 5;
                ScheduleListLayout.VerticalOptions = LayoutOptions.FillAndExpand;
                ScheduleListLayout.BackgroundColor = Color.FromHex("#F5F5F5");

                CalrarelCardView card = new CalrarelCardView(ScheduleListLayout);
                card.VerticalOptions = LayoutOptions.StartAndExpand;

                CalrarelVerticalStackContent rootStack = new CalrarelVerticalStackContent(card);
                rootStack.Padding = new Thickness(4, 4, 4, 2);
                rootStack.Spacing = 0;
                rootStack.VerticalOptions = LayoutOptions.FillAndExpand;
                rootStack.BackgroundColor = Color.FromHex("#F5F5F5");

                CalrarelImage addCDS = new CalrarelImage("ic_add")
                {
                    Aspect = Aspect.AspectFit,
                };

                // The add button is shown only while the view model reports IsCdsEnable as true.
                addCDS.SetBinding(IsVisibleProperty, new Binding("IsCdsEnable", BindingMode.OneWay, null, null));


                TapGestureRecognizer addCDS_Gesture = new TapGestureRecognizer();
                addCDS.GestureRecognizers.Add(addCDS_Gesture);
                addCDS_Gesture.Tapped += addCDS_Tapped;

                AbsoluteLayout absLayout = new AbsoluteLayout()
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand

                };

                AbsoluteLayout.SetLayoutFlags(rootStack, AbsoluteLayoutFlags.All);
                // The All flag makes the bounds proportional, so (0, 0, 1, 1) stretches the card
                // stack over the whole page.
                AbsoluteLayout.SetLayoutBounds(rootStack, new Rectangle(0, 0, 1, 1));

                AbsoluteLayout.SetLayoutFlags(addCDS, AbsoluteLayoutFlags.PositionProportional);
                // Proportional position 0.95 with auto size puts the button near the bottom-right
                // corner. Because it is added after rootStack, it draws above the list.
                AbsoluteLayout.SetLayoutBounds(addCDS, new Rectangle(0.95, 0.95, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));

                absLayout.Children.Add(rootStack);
                absLayout.Children.Add(addCDS);

                Content = absLayout;

            }
            catch (Exception ex)
            {
                this.ProcessExceptionMessage("ClientSchedulePage", "Initialize", ex);
            }
        }



        async void addCDS_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Checks the connection first and then the session; either early return leaves
                // IsBusy unchanged.
                if (!await CheckInternet()) return;
                if (await SignOutIfSessionExpired()) return;

                // Checks and sets IsBusy together, so a second tap during navigation is ignored
                // instead of pushing twice.
                if (ViewModel.IsBusy) return;
                else ViewModel.IsBusy = true;

                var page = new DraveTo.Views.Schedules.AddCDSSchedulePage(ViewModel.CLIENT_NO);
                var navigationStack = Navigation.NavigationStack;

                // Pushes only when the top page is not already an AddCDSSchedulePage. The page
                // object is built either way.
                if (navigationStack[navigationStack.Count - 1].GetType() != typeof(DraveTo.Views.Schedules.AddCDSSchedulePage))
                    await Navigation.PushAsync(page);

                // Cleared only after PushAsync completes; the catch clears it too, so an exception
                // cannot leave every handler blocked.
                ViewModel.IsBusy = false;
                var list = sender as ListView;
                if (list != null) list.SelectedItem = null;
            }
            catch (Exception ex)
            {
                this.ProcessExceptionMessage("ScheduleListPage", "addCDS_Tapped", ex);
                ViewModel.IsBusy = false;
            }
        }

        public async void ScheduleList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                if (!await CheckInternet()) return;
                if (await SignOutIfSessionExpired()) return;

                if (ViewModel.IsBusy) return;
                else ViewModel.IsBusy = true;

                // Any item that is not a SchedueleItem makes this cast throw; the catch then
                // reports the error and resets IsBusy.
                SchedueleItem selecteditem = (SchedueleItem)e.Item;

                var page = new Forms.Views.Schedules.ScheduleDetailPage(selecteditem.ScheduleNo);

                var navigationStack = Navigation.NavigationStack;

                // Same guard as the add handler: if a ScheduleDetailPage is already on top, a
                // second one is not stacked.
                if (navigationStack[navigationStack.Count - 1].GetType() != typeof(Forms.Views.Schedules.ScheduleDetailPage))
                    await Navigation.PushAsync(page);

                ViewModel.IsBusy = false;
                (sender as ListView).SelectedItem = null;
            }
            catch (Exception ex)
            {
                this.ProcessExceptionMessage("ClientSchedulePage", "ScheduleList_ItemTapped", ex);
                ViewModel.IsBusy = false;
            }
        }


        /// <summary>
        /// Returns without fetching when offline or when a load is already running. IsProcessing is
        /// bound to the list's IsRefreshing, so the spinner shows for the whole FetchSchedules
        /// call.
        /// </summary>
        public async Task LoadClientSchedules()
        {
            try
            {
                if (!await CheckInternet()) return;

                //Show progressbar
                if (ViewModel.IsProcessing) return;
                else ViewModel.IsProcessing = true;

                await ViewModel.FetchSchedules();

                //Dismiss progressBar
                ViewModel.IsProcessing = false;
            }
            catch (Exception ex)
            {
                // Reset before reporting so the spinner stops and the IsProcessing guard does not
                // block every later load.
                ViewModel.IsProcessing = false;
                this.ProcessExceptionMessage("ClientSchedulePage", "LoadClientSchedules", ex);
            }
        }


        public async void DaySpanButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (!await CheckInternet()) return;
                if (await SignOutIfSessionExpired()) return;
                // Returns while another action holds IsBusy; the flag is set only after both
                // connectivity checks pass.
                if (ViewModel.IsBusy) return;

                if (!await CheckInternet()) return;

                ViewModel.IsBusy = true;

                Button btn = sender as Button;
                // Example: if DaySpan is 0 and Today (parameter 0) is clicked, IsBusy is cleared
                // and nothing reloads. Clicking All sets DaySpan to 1 and fetches again.
                if (ViewModel.DaySpan == (int)btn.CommandParameter)
                {
                    ViewModel.IsBusy = false;
                    return;
                }

                // Changing DaySpan also recolours both buttons through their DaySpan bindings
                // before the fetch starts.
                ViewModel.DaySpan = (int)btn.CommandParameter;
                await ViewModel.GetClientSchedules();

                ViewModel.IsBusy = false;

            }
            catch (Exception ex)
            {
                this.ProcessExceptionMessage("ClientSchedulePage", "DaySpanButton_Clicked", ex);
                ViewModel.IsBusy = false;
            }
        }

        /// <summary>
        /// Unlike the button handler, this one has no same-index check, so every segment click sets
        /// DaySpan and reloads.
        /// </summary>
        async void SegmentDay_OnSegmentClick(object s, int SelectedIndex)
        {
            try
            {
                if (!await CheckInternet()) return;
                if (await SignOutIfSessionExpired()) return;
                if (ViewModel.IsBusy) return;

                ViewModel.IsBusy = true;

                ViewModel.DaySpan = SelectedIndex;
                await ViewModel.GetClientSchedules();

                ViewModel.IsBusy = false;
            }
            catch (Exception ex)
            {
                // Resets IsBusy so later taps work again, then only writes the error to the log
                // instead of showing a message.
                ViewModel.IsBusy = false; WriteExceptionLog(ex);
            }
        }
    }
}
