/*
 * Shows the open shifts from BroadcastScheduleViewModel as a pull-to-refresh list, with a centred
 * message when the list is empty. Each row has a tappable image that toggles the user's interest
 * in that shift after confirmation, sends it through AcknowledgeBroadcastSchedule, and reloads the
 * list. Initialize builds the whole page content. It runs from the constructor and again from
 * SetToolBar on every OnAppearing, so the visible content is rebuilt each time the page appears.
 * The schedule is fetched only on the first appearance. The view model's IsBusy flag serializes
 * taps on the interest image and the calendar toolbar button.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DraveTo.Forms.Views;
using DraveTo.Core.ViewModels;
using Xamarin.Forms;
using DraveTo.Forms.CustomControls;
using DraveTo.Forms.Helpers;
using DraveTo.Core.Models.DataModels;
using DraveTo.Core.Infras;

namespace DraveTo.Views.App
{
    public class BroadcastScheduleView : BasePage<BroadcastScheduleViewModel>
    {
        #region Constructor

        /// <summary>
        /// Exceptions here are reported through ProcessExceptionMessage rather than thrown, so the
        /// page is still created even if building its content fails.
        /// </summary>
        public BroadcastScheduleView()
        {
            try
            {
                Title = "Open Schedule List";
                Initialize();
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("BroadcastScheduleView", "Constructor", ex);
            }
        }
        #endregion

        /// <summary>
        /// Each call builds new controls and assigns them to Content, replacing whatever the
        /// previous call built. The bindings resolve against the page's view model.
        /// </summary>
        public void Initialize()
        {

            try
            {
                var ShowNoItem = new CalrarelLabel(NamedSize.Small, "No Open Shift is available");
                ShowNoItem.TextColor = BrareMexColor.ThemeDarkColor.ToFormsColor();
                // The label is visible only while the view model reports an empty list; the
                // AbsoluteLayout below overlays it on the list.
                ShowNoItem.SetBinding(Label.IsVisibleProperty, (BroadcastScheduleViewModel vm) => vm.IsScheduleListEmpty);

                // With RecycleElement, cells are reused for different items as the list scrolls.
                // For that reason the tap handler reads the item from the image's current
                // BindingContext instead of capturing it here.
                var lvShedule = new ListView(ListViewCachingStrategy.RecycleElement)
                {
                    ItemTemplate = new DataTemplate(() =>
                    {
                        Grid gridContainer = new Grid
                        {
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            ColumnSpacing = 5,
                            RowSpacing = 5,
                            Padding = new Thickness(5, 5),
                        };
                        // Star sizes split the row width 70:30 after column spacing, so text gets
                        // the left 70% and the date and interest image share the right 30%.
                        gridContainer.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(70, GridUnitType.Star) });
                        gridContainer.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(30, GridUnitType.Star) });
                        
                        gridContainer.RowDefinitions.Add(new RowDefinition() { Height = 20 });
                        gridContainer.RowDefinitions.Add(new RowDefinition() { Height = 20 });
                        gridContainer.RowDefinitions.Add(new RowDefinition() { Height = 20 });
                        gridContainer.RowDefinitions.Add(new RowDefinition() { Height = 40 });



                        var swtchinterest = new CalrarelImage();
                        // The converter turns the IsInterested flag into the image shown, so the
                        // image follows the item's current interest state.
                        swtchinterest.SetBinding(Image.SourceProperty, (BroadcastSchedule vm) => vm.IsInterested, mode: BindingMode.OneWay, converter: new ScheduleInterestImageConverter());
                        swtchinterest.Aspect = Aspect.AspectFit;
                        swtchinterest.HorizontalOptions = LayoutOptions.End;
                        swtchinterest.Margin = new Thickness(5, 5, 5, 20);
                        var swtchinterestTapped = new TapGestureRecognizer();
                        swtchinterest.GestureRecognizers.Add(swtchinterestTapped);
                        // A handler is attached per created cell, and every one routes to the same
                        // page method. Which item was tapped is resolved from the sender.
                        swtchinterestTapped.Tapped += Swtchinterest_Clicked;


                        var lblClientname = new CalrarelLabel(NamedSize.Micro, "", align: Align.Left)
                        {
                            FontSize = 15
                        };
                        lblClientname.SetBinding(Label.TextProperty, (BroadcastSchedule vm) => vm.ClientName);
                        lblClientname.HorizontalOptions = LayoutOptions.StartAndExpand;
                        lblClientname.LineBreakMode = LineBreakMode.TailTruncation;


                        var lblcityname = new CalrarelLabel(NamedSize.Micro, "", align: Align.Left)
                        {
                            TextColor = Color.Gray,
                            FontSize = 11
                        };
                        lblcityname.SetBinding(Label.TextProperty, (BroadcastSchedule vm) => vm.ClientCityFormat);
                        lblcityname.HorizontalOptions = LayoutOptions.Start;

                        var lblActivityType = new CalrarelLabel(NamedSize.Micro, "", align: Align.Left) {
                            TextColor = Color.Gray,
                            FontSize = 11
                        };
                        lblActivityType.SetBinding(Label.TextProperty, (BroadcastSchedule vm) => vm.JobType);
                        lblActivityType.HorizontalOptions = LayoutOptions.Start;


                        var lblscheduleDate = new CalrarelLabel(NamedSize.Micro, "", align: Align.Left) {
                            TextColor = Color.Gray,
                            FontSize = 11
                        };
                        lblscheduleDate.SetBinding(Label.TextProperty, (BroadcastSchedule vm) => vm.ScheduleDate);
                        lblscheduleDate.HorizontalOptions = LayoutOptions.End;


                        var lblstart = new CalrarelLabel(NamedSize.Micro, "", align: Align.Left)
                        {
                            TextColor = Color.Gray,
                            FontSize = 11
                        };
                        lblstart.SetBinding(Label.TextProperty, (BroadcastSchedule vm) => vm.StartTime);
                        lblstart.VerticalOptions = LayoutOptions.Start;
                        lblstart.HorizontalOptions = LayoutOptions.Start;

                        var lblend = new CalrarelLabel(NamedSize.Micro, "", align: Align.Left)
                        {
                            TextColor = Color.Gray,
                            FontSize = 11
                        };
                        lblend.SetBinding(Label.TextProperty, (BroadcastSchedule vm) => vm.EndTime);
                        lblend.VerticalOptions = LayoutOptions.Start;
                        lblend.HorizontalOptions = LayoutOptions.Start;


                        var Timelayout = new CalrarelHorizontalStackContent(lblstart, lblend);
                        Timelayout.HorizontalOptions = LayoutOptions.Start;
                        Timelayout.VerticalOptions = LayoutOptions.Start;
                        Timelayout.Spacing = 5;
                        Timelayout.Padding = 0;

                        
                        gridContainer.Children.Add(lblClientname, 0, 0);
                        gridContainer.Children.Add(lblcityname, 0, 1);
                        // The interest image starts at column 1, row 1 and spans rows 1 to 3, so
                        // it sits under the date in the right-hand area.
                        gridContainer.Children.Add(swtchinterest,  1, 3,1,4);
                        gridContainer.Children.Add(lblActivityType, 0, 2);
                        gridContainer.Children.Add(Timelayout, 0, 3);
                        // The schedule date takes the top right cell, beside the client name.
                        gridContainer.Children.Add(lblscheduleDate, 1, 0);


                        var itemFrameLayout = new CalrarelVerticalStackContent(gridContainer);
                        itemFrameLayout.Padding = new Thickness(5, 0, 5, 0);
                        itemFrameLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
                        itemFrameLayout.VerticalOptions = LayoutOptions.FillAndExpand;
                        itemFrameLayout.Spacing = 0;
                        itemFrameLayout.BackgroundColor = Color.White;

                        // The same white-on-gray wrapping as the other list cells leaves a 2/3 gap
                        // between rows, where the gray background shows.
                        var horizontalContainer = new CalrarelHorizontalStackContent(itemFrameLayout);
                        horizontalContainer.Spacing = 0;
                        horizontalContainer.Padding = new Thickness(0, 2, 0, 3);
                        horizontalContainer.HorizontalOptions = LayoutOptions.FillAndExpand;
                        horizontalContainer.VerticalOptions = LayoutOptions.FillAndExpand;
                        horizontalContainer.BackgroundColor = Color.FromHex("#F5F5F5");

                        return new ViewCell
                        {
                            View = horizontalContainer
                        };
                    })
                };
                // A fixed height is used because the list does not size rows to their content.
                lvShedule.RowHeight = 100;
                lvShedule.IsPullToRefreshEnabled = true;
                lvShedule.SeparatorVisibility = SeparatorVisibility.None;
                lvShedule.SelectedItem = false;
                // Pulling down runs RefreshCommand. IsRefreshing is bound to IsProcessing, so the
                // refresh spinner stays visible until the view model clears that flag.
                lvShedule.RefreshCommand = ViewModel.RefreshCommand;
                lvShedule.SetBinding(ListView.IsRefreshingProperty, (BroadcastScheduleViewModel vm) => vm.IsProcessing);
                lvShedule.SetBinding(ListView.ItemsSourceProperty, (BroadcastScheduleViewModel vm) => vm.BroadcastSchedulelist);

                var topPanel = new CalrarelVerticalStackContent(
                       new CalrarelCardView(lvShedule)
                       {
                           BackgroundColor = Color.FromHex("#F5F5F5")
                       }
                   );
                topPanel.VerticalOptions = LayoutOptions.FillAndExpand;
                topPanel.Padding = new Thickness(4, 4, 4, 2);
                topPanel.Spacing = 3;
                topPanel.BackgroundColor = Color.FromHex("#F5F5F5");
                // The AbsoluteLayout lets the empty-list label sit over the list instead of taking
                // space in a stack.
                var rootLayout = new AbsoluteLayout() { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
                AbsoluteLayout.SetLayoutFlags(topPanel, AbsoluteLayoutFlags.All);
                // With all flags proportional, bounds (0, 0, 1, 1) make the panel fill the whole
                // page.
                AbsoluteLayout.SetLayoutBounds(topPanel, new Rectangle(0, 0, 1, 1));

                AbsoluteLayout.SetLayoutFlags(ShowNoItem, AbsoluteLayoutFlags.PositionProportional);
                // Only the position is proportional: 0.5, 0.5 centres the auto-sized label both
                // ways.
                AbsoluteLayout.SetLayoutBounds(ShowNoItem, new Rectangle(0.5, .5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
                rootLayout.Children.Add(topPanel);
                // The label is added after the panel, so it is drawn on top of the list.
                rootLayout.Children.Add(ShowNoItem);
                this.Content = rootLayout;

            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("BroadcastScheduleView", "Initialze", ex);
            }
        }

        /// <summary>
        /// Bails out without a connection or with an expired session. It then uses IsBusy as a
        /// lock, so a second tap during the dialog or the server calls is ignored.
        /// </summary>
        private async void Swtchinterest_Clicked(object sender, EventArgs e)
        {
            if (!await CheckInternet()) return;
            if (await SignOutIfSessionExpired()) return;
            if (ViewModel.IsBusy) return;
            ViewModel.IsBusy = true;

            var itemselcted = (sender as Image).BindingContext as BroadcastSchedule;
            try
            {
                if (itemselcted != null)
                {
                    // The confirmation question depends on the current state: an uninterested item
                    // is offered "interested", and an interested one is offered the reverse.
                    if (!itemselcted.IsInterested)
                    {
                        bool confirm = await DisplayAlert("Confirm!", "Are you interested in this schedule?", "Yes", "Cancel");
                        if (confirm)
                        {
                            // The state is checked again after the awaited dialog, because it can
                            // change while the dialog is open. If it already matches, the call is
                            // skipped.
                            if (itemselcted.IsInterested)
                            {
                                ViewModel.IsBusy = false;
                                return;
                            }
                            // The flag is flipped on the item before sending, so
                            // AcknowledgeBroadcastSchedule receives the new choice.
                            // GetBroadcastschedule then reloads the list from the server.
                            itemselcted.IsInterested = true;
                            await ViewModel.AcknowledgeBroadcastSchedule(itemselcted);
                            await ViewModel.GetBroadcastschedule();
                            ViewModel.IsBusy = false;

                        }
                    }
                    else
                    {
                        bool confirm = await DisplayAlert("Confirm!", "Are you not interested in this schedule?", "Yes", "Cancel");
                        if (confirm)
                        {
                            if (!itemselcted.IsInterested)
                            {
                                ViewModel.IsBusy = false;
                                return;
                            }
                            itemselcted.IsInterested = false;
                            await ViewModel.AcknowledgeBroadcastSchedule(itemselcted);
                            await ViewModel.GetBroadcastschedule();
                            ViewModel.IsBusy = false;

                        }
                    }
                    // Also reached when the user picks Cancel, which releases the busy lock taken
                    // above.
                    ViewModel.IsBusy = false;
                }
            }
            catch (Exception ex)
            {
                // On failure the busy lock is released before reporting, so later taps are not
                // blocked.
                ViewModel.IsBusy = false;
                ProcessExceptionMessage("BroadcastScheduleView", "Swtchinterest_Clicked", ex);
            }
        }



        /// <summary>
        /// The connectivity and session checks run before base.OnAppearing. If either fails, the
        /// method returns and nothing below runs.
        /// </summary>
        protected override async void OnAppearing()
        {
            try
            {
                if (!await CheckInternet()) return;
                if (await SignOutIfSessionExpired()) return;

                base.OnAppearing();

                // Runs on every appearance; it also rebuilds the page content through Initialize.
                SetToolBar();

                // IsViewLoaded limits the automatic fetch to the first appearance. Returning from
                // the calendar page keeps the current data, and later reloads come from
                // pull-to-refresh or a tap on the interest image.
                if (!IsViewLoaded)
                {
                    await ViewModel.GetBroadcastschedule();
                    IsViewLoaded = true;
                }

            }
            catch (Exception ex)
            {

                ProcessExceptionMessage("BroadcastScheduleView", "OnAppearing", ex);
            }
        }
        /// <summary>
        /// Shows the navigation bar, rebuilds the toolbar, and then calls Initialize again. That
        /// replaces Content with new controls bound to the same view model.
        /// </summary>
        private void SetToolBar()
        {
            try
            {

                NavigationPage.SetHasNavigationBar(this, true);

                SetToolbarIcons();


                Initialize();
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("HomePage", "SetHomeView", ex);
            }
        }

        void SetToolbarIcons()
        {
            // Clearing first keeps repeated appearances from adding a second calendar button.
            ToolbarItems.Clear();
            // Device.OnPlatform takes the iOS, Android and Windows Phone values in that order.
            // Only the Windows entry uses a different path.
            var calenderIcon = new ToolbarItem("Calendar", Device.OnPlatform<string>
                       ("ic_calender_schedule.png", "ic_calender_schedule.png", "//Assets/ic_calender_schedule.png"), async () =>
                       {
                           // The busy check and flag stop rapid taps from starting overlapping
                           // navigations.
                           if (ViewModel.IsBusy) return;
                           ViewModel.IsBusy = true;
                           var _Page = new BroadcastScheduleCalanderView();
                           var stack = Navigation.NavigationStack;
                           // The calendar page is pushed only when it is not already on top of the
                           // navigation stack, which avoids stacking two copies.
                           if (stack[stack.Count - 1].GetType() != typeof(BroadcastScheduleCalanderView))
                               await Navigation.PushAsync(_Page);
                           ViewModel.IsBusy = false;
                       }, ToolbarItemOrder.Default, 0);
            ToolbarItems.Add(calenderIcon);

        }
        /// <summary>
        /// Opens the calendar page through the base page's PushAsync, passing false as its second
        /// argument. Errors go to ProcessExceptionMessage instead of propagating from this async
        /// void method.
        /// </summary>
        public async void Method_OpenCalendar()
        {
            try
            {
                await PushAsync(new BroadcastScheduleCalanderView(), false);
            }
            catch (Exception ex)
            {

                ProcessExceptionMessage("MessageListPage", "Method_FilterMessage", ex);
            }
        }

    }
}
