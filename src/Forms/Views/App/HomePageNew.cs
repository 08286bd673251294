/*
 * Shows the app's home screen: a splash layout of logo and spinner until the page appears, then a
 * profile card above a list of menu cards bound to the HomeViewModel. OnAppearing loads the view
 * model's menu items and user data first, then checks the session: a live session gets the full
 * home view, and a timed-out one pushes SplashPage. The company logo loads last on a background
 * task, and the bound header image shows it through CompanyLogoConverter. Tapped menu cards are
 * routed by their Name text to other pages. A "RefreshHome" message rebuilds the home layout so it
 * shows the account now logged in.
 */
using System;
using DraveTo.Core.Infras;
using DraveTo.Core.ViewModels;
using DraveTo.Forms.CustomControls;
using DraveTo.Forms.Helpers;
using DraveTo.Core.Utility;
using Xamarin.Forms;
using DraveTo.Forms.Views.Message;
using DraveTo.Forms.Views.Schedules;
using DraveTo.Views.Helps;
using DraveTo.Forms.Views.Clients;
using System.Threading.Tasks;
using DraveTo.Core.Models.DataModels;
using DraveTo.Core.Models;


namespace DraveTo.Forms.Views.App
{
    /// <summary>
    /// Page whose BindingContext is the HomeViewModel supplied through BasePage, so every binding
    /// set with SetBinding&lt;HomeViewModel&gt; below resolves against that view model.
    /// </summary>
    public class HomePageNew : BasePage<HomeViewModel>
    {
        ListView UserAccountList = null;
        public HomePageNew()
        {
            try
            {
                Title = Core.Infras.Constants.APPLICATION_NAME;
                // The navigation bar stays hidden while the splash layout is shown, and
                // SetHomeView turns it back on when the home view is built.
                NavigationPage.SetHasNavigationBar(this, false);
              

                // Puts up a placeholder straight away so the page is not blank while OnAppearing
                // awaits user and session data.
                InitializeSplashView();

                //To Refresh Home when Login from other Account
                MessagingCenter.Subscribe<string>(this, "RefreshHome", (RefreshHome) =>
                    {
                        // Rebuilds the whole home layout, which rereads Settings values such as
                        // USER_FULL_NAME that are otherwise read only when the layout is built.
                        Intialize();
                    });

            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("HomePage", "Constructor", ex);
            }
        }

        /// <summary>
        /// Runs on every appearance, including a return from a pushed page, so the view model data,
        /// session check and layout are refreshed each time.
        /// </summary>
        protected override async void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                // Lets the back button exit the app while this page is on screen. OnDisappearing
                // clears the flag again.
                Settings.Current.BACK_TO_EXIT = true;                 
                // Menu items are set before the user data awaits, so the bound list already has
                // items when the layout is built.
                ViewModel.SetHomeViewItem();
                await ViewModel.GetUserInfo();
                await ViewModel.SetUser();


                // The session is checked only after GetUserInfo and SetUser have finished, so the
                // check uses the data they load.
                if (!IsSessionTimeOut())
                {
                    SetHomeView();            
                }
                else
                {
                    // A timed-out session sends the user to SplashPage without animation, and the
                    // home view is not built.
                    await PushAsync(new SplashPage(), false);
                }
                

                // The logo fetch runs off the UI thread. It is awaited last, so a slow fetch holds
                // back neither the session check nor the layout.
                await Task.Run(async () => 
                {
                    await ViewModel.GetCompanyLogo();                
                });             

            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("HomePage", "OnAppearing", ex);
            }
        }

        /// <summary>
        /// Reverses the back-to-exit flag set in OnAppearing, so other pages use normal back
        /// navigation.
        /// </summary>
        protected override void OnDisappearing()
        {
            try
            {
                base.OnDisappearing();                
                Settings.Current.BACK_TO_EXIT = false;
                MessagingCenter.Unsubscribe<string>("RefreshHome", "RefreshHome");
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("HomePage", "OnDisaapearing", ex);
            }
        }


        /// <summary>
        /// Clears the toolbar before adding the item, so building the home view again on each
        /// appearance leaves a single Logout button.
        /// </summary>
        private void SetToolbarIcons()
        {
            ToolbarItems.Clear();
                // Device.OnPlatform takes the iOS, Android and Windows Phone values in that order,
                // and only the Windows Phone path carries the Assets folder prefix.
                var logoutToolbar = new ToolbarItem("Logout", Device.OnPlatform<string>("_ic_sign_out.png", "_ic_sign_out.png", "//Assets/_ic_sign_out.png"), async () => 
                {

                    // IsBusy works as a re-entry guard, so a second tap while the dialog or logout
                    // is still running does nothing.
                    if (ViewModel.IsBusy) return;
                    ViewModel.IsBusy = true;

                    bool response = await DisplayAlert("Logout", "Are you sure you want to logout ?", "Yes", "No");

                    // Choosing "No" skips logout, and IsBusy is still reset below.
                    if (response)
                    {
                        // The logout audit is recorded before the session is killed, so the update
                        // still runs while the session data is in place.
                        await ViewModel.UpdateLogoutAudit();
                        Settings.Current.KillUserSession();
                        var userlist = await ViewModel.GetUserList();

                        // With more than one stored account the user picks an account, and with
                        // one or none the login page opens. Both are pushed as modals.
                        if (userlist.Count > 1)
                            await PushModalAsync(new UserAccountPage(true), false);
                        else
                            await PushModalAsync(new LoginPage(false,0,0), false);
                    }

                    // Reset on both the confirm and the cancel path so the button works again
                    // afterwards.
                    ViewModel.IsBusy = false;

                });

                ToolbarItems.Add(logoutToolbar);

        }



        /// <summary>
        /// Builds the logged-in view, adding the navigation bar and the Logout toolbar item before
        /// the content is replaced.
        /// </summary>
        private void SetHomeView()
        {
            try
            {

                NavigationPage.SetHasNavigationBar(this, true);
                SetToolbarIcons();

                Intialize();
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("HomePage", "SetHomeView", ex);
            }
        }

        private void InitializeSplashView()
        {
            try
            {
                var imageIcon = new CalrarelImage("_ic_braremex_logo.png")
                {
                    Aspect = Aspect.AspectFit,
                };

                var imageLayout = new CalrarelVerticalStackContent(imageIcon)
                {
                    VerticalOptions = LayoutOptions.Fill,
                    Padding = new Thickness(40,15,40,15)
                };

                var activityIndicatorView = new CalrarelActivityIndicator(true)
                {
                    IsRunning = true,
                    IsVisible = true
                };

                var activityIndicatorLayout = new CalrarelVerticalStackContent(activityIndicatorView)
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };

                var fullContent = new CalrarelVerticalStackContent(imageIcon, activityIndicatorLayout)
                {
                    VerticalOptions = LayoutOptions.FillAndExpand
                };

                // Replaces the page content with a section holding the logo and a running spinner.
                // Intialize replaces it later with the home layout.
                Content = new CalrarelSection(false, fullContent, 0, true);

            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("HomePage", "InitializeSplashView", ex);
            }
        }


        /// <summary>
        /// Builds fresh controls on each call and assigns them to Content, so a repeated call swaps
        /// the old layout out rather than adding to it.
        /// </summary>
        private void  Intialize()
        {
           
            try {

                Image image = new Image()
                {
                    HeightRequest = 80,
                    WidthRequest = 80,
                    Aspect = Aspect.Fill,
                    BackgroundColor = BrareMexColor.White.ToFormsColor()

                };
                


                // The logo source is bound one way to CompanyLogo through the converter, so the
                // image updates when the background logo fetch in OnAppearing sets that property.
                image.SetBinding<HomeViewModel>(Image.SourceProperty, vm => vm.CompanyLogo, BindingMode.OneWay, new CompanyLogoConverter());
                

                CalrarelVerticalStackContent imagelayout = new CalrarelVerticalStackContent(image)
                {
                    BackgroundColor = BrareMexColor.ThemeGray.ToFormsColor(),
                    Padding = 2,
                };

                // The user's full name is formatted once from Settings when the layout is built
                // and is not bound, so it changes only when this method runs again.
                CalrarelLabel name = new CalrarelLabel(NamedSize.Medium, string.Format("{0}", Core.Utility.Settings.Current.USER_FULL_NAME), false, false, true, Align.Left)
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    LineBreakMode = LineBreakMode.WordWrap
                };

                CalrarelLabel companyname = new CalrarelLabel(NamedSize.Micro,"CompanyName", true, false, false, Align.Left)
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    LineBreakMode = LineBreakMode.WordWrap,
                    TextColor = Color.Gray
                };

                // Whether the badge link shows comes from Settings when the layout is built and is
                // not bound.
                CalrarelLabel lblCGBadge = new CalrarelLabel(NamedSize.Medium, "View Badge", false, false, true, Align.Left)
                {
                    TextColor = Color.Blue,
                    LineBreakMode = LineBreakMode.WordWrap,
                    FontSize = 18,
                    IsVisible = Settings.Current.Is_CG_Badge_Enabled,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.Start,
                };

                // A label has no click event of its own, so a tap gesture is attached to make
                // "View Badge" open the badge page.
                TapGestureRecognizer tapGesture = new TapGestureRecognizer();
                lblCGBadge.GestureRecognizers.Add(tapGesture);
                tapGesture.Tapped += ViewCGBadge_Tapped;

                CalrarelVerticalStackContent labelsLayout = new CalrarelVerticalStackContent(name,companyname, lblCGBadge)
                {
                    VerticalOptions = LayoutOptions.Start,
                    Padding = new Thickness(5, 5, 5, 5),
                };


                CalrarelHorizontalStackContent profileLayout = new CalrarelHorizontalStackContent(imagelayout, labelsLayout)
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Spacing = 0,
                };


                CalrarelCardView cardview = new CalrarelCardView(profileLayout)
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    CornerRadius = 5,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    BorderColor = Color.LightGray,
                    Padding = new Thickness(5),
                    BackgroundColor = Color.WhiteSmoke
                };

                // RecycleElement reuses cell views across rows, so each value that differs between
                // items must come from a binding, as every item-specific value in this template
                // does.
                ListView menuList = new ListView(ListViewCachingStrategy.RecycleElement)
                {
                    ItemTemplate = new DataTemplate(() =>
                    {
                        Grid cardsContainer = new Grid()
                        {
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            RowSpacing = 3,
                            ColumnSpacing = 5,
                            Padding = new Thickness(5,5)
                        };
                        // The three star widths are proportions of 20:40:30. With 270 units of
                        // width left after spacing, the columns get 60, 120 and 90 units for icon,
                        // name and arrow.
                        cardsContainer.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(20, GridUnitType.Star) });
                        cardsContainer.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(40, GridUnitType.Star) });
                        cardsContainer.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(30, GridUnitType.Star) });

                        // Fixed row heights of 15, 30, 20 and 15. Row 1 holds the name and the
                        // arrow, and rows 0 and 3 act as top and bottom margins.
                        cardsContainer.RowDefinitions.Add(new RowDefinition() { Height =  15 }) ;
                        cardsContainer.RowDefinitions.Add(new RowDefinition() { Height = 30 });
                        cardsContainer.RowDefinitions.Add(new RowDefinition() { Height = 20 });
                        cardsContainer.RowDefinitions.Add(new RowDefinition() { Height = 15 });


                        Image menuImage = new Image()
                        {
                            Aspect = Aspect.AspectFit,
                            HeightRequest = 40,
                            WidthRequest = 40,
                            HorizontalOptions = LayoutOptions.Fill
                           
                        };
                        // The item's ImageName goes through DashBoardImageConverter to give the
                        // icon source.
                        menuImage.SetBinding<HomePageItem>(Image.SourceProperty, vm => vm.ImageName, BindingMode.OneWay, new DashBoardImageConverter());

                        CalrarelLabel menuItemName = new CalrarelLabel(NamedSize.Micro, "", false, false, true, Align.Left)
                        {
                            FontSize = 15,
                            HorizontalOptions = LayoutOptions.StartAndExpand,
                            LineBreakMode = LineBreakMode.TailTruncation,
                        };
                        menuItemName.SetBinding<HomePageItem>(Label.TextProperty, vm => vm.Name);

                        CalrarelLabel menuItemCount = new CalrarelLabel(NamedSize.Micro, "", false, false, true, Align.Left)
                        {
                            TextColor = Color.Red,
                            FontSize = 11,
                            HorizontalOptions = LayoutOptions.Start,
                        };
                        menuItemCount.SetBinding<HomePageItem>(Label.TextProperty, vm => vm.COunt);
                        // The count label shows only when the item's IsCountVisible is true, so
                        // items without a count leave no empty red text.
                        menuItemCount.SetBinding<HomePageItem>(VisualElement.IsVisibleProperty, vm => vm.IsCountVisible);

                        CalrarelHorizontalStackContent nameLayout = new CalrarelHorizontalStackContent(menuItemName, menuItemCount)
                        {
                            HorizontalOptions = LayoutOptions.Start,
                            VerticalOptions = LayoutOptions.Start,
                            Spacing = 5,
                            Padding = new Thickness(0,0,0,0)
                        };

                        Image next = new Image()
                        {
                            Source = "_ic_next_right.png",
                            HorizontalOptions = LayoutOptions.End,
                            HeightRequest = 12,                           
                        };

                        // Arguments are left, right, top, bottom, so the icon takes column 0
                        // across rows 0 to 2.
                        cardsContainer.Children.Add(menuImage, 0, 1, 0, 3);
                        // This overload takes column then row, so the name goes in column 1, row
                        // 1, and the arrow below goes in column 2, row 1.
                        cardsContainer.Children.Add(nameLayout, 1, 1);
                        cardsContainer.Children.Add(next, 2, 1);

                        CalrarelVerticalStackContent verticalLayout = new CalrarelVerticalStackContent(cardsContainer)
                        {
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            Padding = new Thickness(5,0, 5, 0),
                            Spacing = 0
                        };

                        CalrarelCardView frame = new CalrarelCardView(verticalLayout)
                        {
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            CornerRadius = 5,
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            BorderColor = Color.LightGray,
                            BackgroundColor = Color.WhiteSmoke,
                            Padding=new Thickness(5)
                        };

                        CalrarelHorizontalStackContent backroundframe = new CalrarelHorizontalStackContent(frame) { Spacing = 0, Padding = new Thickness(0, 2, 0, 3),
                        HorizontalOptions=LayoutOptions.FillAndExpand,
                        VerticalOptions=LayoutOptions.FillAndExpand};                        

                        return new ViewCell { View = backroundframe };
                    }),

                    RowHeight = 90,
                    IsPullToRefreshEnabled = false,
                    SeparatorVisibility = SeparatorVisibility.None,
                    SelectedItem = false,
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                // Pull-to-refresh is off, but binding IsRefreshing to IsProcessing still shows the
                // list's refresh indicator while the view model is busy.
                menuList.SetBinding<HomeViewModel>(ListView.IsRefreshingProperty, vm => vm.IsProcessing);
                menuList.SetBinding<HomeViewModel>(ItemsView<Cell>.ItemsSourceProperty, vm => vm.MenuItems);

                // A new list is built on each call, so the handler is attached only to the list
                // now on screen.
                menuList.ItemTapped += MenuList_ItemTapped;

                Grid homeview = new Grid()
                {
                    RowSpacing =5,
                    ColumnSpacing=5,
                    VerticalOptions=LayoutOptions.FillAndExpand
                   
                };

                homeview.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
                // The profile card row sizes to its content, and the star row gives all remaining
                // height to the menu list.
                homeview.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });
                homeview.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });

                homeview.Children.Add(cardview, 0, 0);
                homeview.Children.Add(menuList, 0, 1);

                CalrarelVerticalStackContent verticalMainLayout = new CalrarelVerticalStackContent(homeview)
                {
                    Padding = new Thickness(5),
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    
                };

                if(Device.OS == TargetPlatform.Windows)
                {
                    // On Windows a title bar is added above the home grid at index 0.
                    verticalMainLayout.Children.Insert(0, new calrarelWindowTitle("BrareMex"));
                }

                

                Content = verticalMainLayout;

                }
                catch (Exception ex)
                {
                    ProcessExceptionMessage("HomePage", "InitialiseHomeView", ex);
                }
        }

        /// <summary>
        /// Opens the caregiver badge page from the "View Badge" label.
        /// </summary>
        async void ViewCGBadge_Tapped(object sender, EventArgs e)
        {
            try
            {
                await PushAsync(new CaregiverBadgePage(), false);
                
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("HomePage", "ViewCGBadge_Tapped", ex);
            }
        }

        /// <summary>
        /// Routes a tapped menu card by its Name. The case labels have to match the names the view
        /// model gives MenuItems exactly, and a name that matches no case does nothing.
        /// </summary>
        async void MenuList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                // A direct cast, so an item that is not a HomePageItem throws and is reported
                // through the catch below.
                var selectedItem = (HomePageItem)e.Item;

                if (selectedItem != null && !string.IsNullOrWhiteSpace(selectedItem.Name))
                {
                    switch (selectedItem.Name)
                    {

                        case "Client Profile":
                            // Opens the profile of the client stored as REG_CLIENT_ID in Settings.
                            await PushAsync(new ClientInformationPage(Settings.Current.REG_CLIENT_ID), false);;
                            break;

                        case "Clients":
                            await PushAsync(new ClientsPage(), false);
                            break;

                        case "Schedules":
                            await PushAsync(new ScheduleListPage(), false);
                            break;

                        case "Settings":
                            await PushAsync(new SettingPage(), false);
                            break;

                        case "Messages":
                            {
                                // Messages need a connection. If CheckInternet reports none, the
                                // handler returns without navigating.
                                if (!await CheckInternet())
                                    return;

                                await PushAsync(new MessageListPage(), false);
                                break;
                            }

                        case "Open Schedules":
                            // "Open Schedules" opens BroadcastScheduleView, which sits in a
                            // different namespace and is named in full here.
                            await PushAsync(new DraveTo.Views.App.BroadcastScheduleView(), false);
                            break;

                    }
                }


            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("HomePage", "homeViewModel.OnIconClick", ex);
            }
        }

        /// <summary>
        /// Does the same routing as MenuList_ItemTapped, but takes the target from a tap gesture's
        /// command parameter instead of an item Name.
        /// </summary>
        async void MenuTouch_Tapped(object sender, EventArgs e)
        {
            try
            {
                // If the event args are not TappedEventArgs or hold no parameter, the value is
                // null and nothing happens.
                var parameter = (e as TappedEventArgs)?.Parameter;

                if(parameter != null)
                {
                    switch ((string)parameter)
                    {
                        case "Clients":

                            // Without client-centric mode Clients opens the client list. With it,
                            // the page goes straight to the single client stored as
                            // REG_CLIENT_CG_ID.
                            if (!Settings.Current.IS_CLIENT_CENTRIC())
                                await PushAsync(new ClientsPage(), false);
                            else
                                await PushAsync(new ClientInformationPage(Settings.Current.REG_CLIENT_CG_ID), false);

                            break;

                        case "Schedules":
                            await PushAsync(new ScheduleListPage(), false);
                            break;

                        case "Settings":
                            await PushAsync(new SettingPage(), false);
                            break;

                        case "Messages":
                            {
                                // Same connectivity check as the list handler, so an offline tap
                                // on Messages does nothing.
                                if (!await CheckInternet())
                                    return;

                                await PushAsync(new MessageListPage(), false);
                                break;
                            }

                        // The "ScheduleBroadcast" key leads to the same page as the list's "Open
                        // Schedules" item.
                        case "ScheduleBroadcast":
                            await PushAsync(new DraveTo.Views.App.BroadcastScheduleView(), false);
                            break;
                    }
                }
                
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("HomePage", "homeViewModel.OnIconClick", ex);
            }
        }
        
    }
}
