/*
 * Shows the saved user accounts as a pull-to-refresh list under a logo, with a button to register
 * a new account. The view model's FetchUsers fills UsersList, which the list is bound to, and its
 * IsProcessing drives the refresh spinner. Tapping an account opens LoginPage with that account's
 * CaregiverId and ReferenceId, and the button opens RegistrationPage. On iOS both pages go through
 * PushAsync, while elsewhere they replace the application's main page inside a new NavigationPage.
 * A shared Constants flag makes a session-timeout alert appear once when the page shows.
 */
using System;
using DraveTo.Core.Infras;
using DraveTo.Core.Models.DataModels;
using DraveTo.Core.ViewModels;
using DraveTo.Forms.CustomControls;
using DraveTo.Forms.Helpers;
using DraveTo.Forms.ListCells;
using Xamarin.Forms;

namespace DraveTo.Forms.Views.App
{
    public class UserAccountPage : BaseView<UserAccountViewModel>
    {
        readonly bool _isOpenedAsModel;
        ListView UserAccountList = null;

        /// <summary>
        /// Initialize is async void, so the constructor returns at its first await. The layout is
        /// assigned to Content only after FetchUsers finishes, and any exception after that point
        /// is caught inside Initialize rather than by this try block.
        /// </summary>
        public UserAccountPage(bool isOpendedAsModel)
        {
            try
            {
                _isOpenedAsModel = isOpendedAsModel;
                NavigationPage.SetHasNavigationBar(this, false);

                Initialize();
            }
            catch (Exception ex) { ProcessExceptionMessage(nameof(UserAccountPage), "Constructor", ex); }
        }
        protected async override void OnAppearing()
        {
            base.OnAppearing();

            try
            {
                // Fetches on every appearance, in addition to the fetch started by Initialize.
                await ViewModel.FetchUsers();

                // The flag is cleared only after the user dismisses the alert, so later
                // appearances skip it until other code sets the flag again.
                if (Constants.showSessionOutMessage)
                {
                    await DisplayAlert("Session out", "Your login session has timed out. Please re-login to activate the session", "Ok");
                    Constants.showSessionOutMessage = false;
                }                
            }
            catch (Exception ex) { ProcessExceptionMessage(nameof(UserAccountPage), "OnAppearing", ex); }
        }

        protected override void OnDisappearing()
        {
            try
            {
                base.OnDisappearing();
                // Clearing the flag here keeps a pending timeout message from showing the next
                // time this page appears.
                Constants.showSessionOutMessage = false;
            }
            catch (Exception ex) { ProcessExceptionMessage(nameof(UserAccountPage), "OnDisappearing", ex); }
        }

        async void Initialize()
        {
            try
            {
                await ViewModel.FetchUsers();

                CalrarelImage imgLogo = new CalrarelImage("_ic_braremex_logo_small.png")
                {
                    Aspect = Aspect.AspectFit
                };

                CalrarelVerticalStackContent stkimageheader = new CalrarelVerticalStackContent(imgLogo)
                {
                    VerticalOptions = LayoutOptions.Fill,
                    Padding = new Thickness(40, 30, 40, 15)
                };

                // RecycleElement reuses cell instances as rows scroll, so each UserAccountListCell
                // shows whichever item is currently bound to it. IsRefreshing starts true so the
                // spinner shows until the IsProcessing binding below takes over.
                UserAccountList = new ListView(ListViewCachingStrategy.RecycleElement)
                {
                    HasUnevenRows = true,
                    VerticalOptions = LayoutOptions.Start,
                    IsPullToRefreshEnabled = true,
                    IsRefreshing = true,
                    RefreshCommand = ViewModel.RefreshCommand,
                    ItemTemplate = new DataTemplate(typeof(UserAccountListCell)),
                    SeparatorVisibility = SeparatorVisibility.None
                };

                UserAccountList.SetBinding<UserAccountViewModel>(ListView.IsRefreshingProperty, vm => vm.IsProcessing);
                UserAccountList.SetBinding<UserAccountViewModel>(ItemsView<Cell>.ItemsSourceProperty, vm => vm.UsersList);

                UserAccountList.ItemTapped += UserAccountList_ItemTapped;
                UserAccountList.BackgroundColor = BrareMexColor.ThemeDarkColor.ToFormsColor();

                if (Device.OS.Equals(TargetPlatform.iOS))
                {
                    UserAccountList.GroupShortNameBinding = new Binding("HeaderShort");
                }

                CalrarelVerticalStackContent frameUserList = new CalrarelVerticalStackContent(UserAccountList)
                {
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(5, 5, 5, 15)
                };

                CalrarelButtonFullWidth btnRegister = new CalrarelButtonFullWidth("Register new Account");
                btnRegister.BackgroundColor = BrareMexColor.ButtonBlueColor.ToFormsColor();
                btnRegister.VerticalOptions = LayoutOptions.End;
                btnRegister.Clicked += regNew_Tapped;

                CalrarelVerticalStackContent regBtnStk = new CalrarelVerticalStackContent(btnRegister)
                {
                    VerticalOptions = LayoutOptions.End,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(10, 5, 10, 10)
                };

                // Stacks the logo header, the account list and the register button in that order,
                // on the same dark theme background as the list.
                CalrarelVerticalStackContent stkinnerLayout = new CalrarelVerticalStackContent(new View[] {
                    stkimageheader,
                    frameUserList,
                    regBtnStk
                })
                {
                    Padding = 0,
                    Spacing = 3,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = BrareMexColor.ThemeDarkColor.ToFormsColor()
                };

                Content = stkinnerLayout;

            }
            catch (Exception ex) { ProcessExceptionMessage(nameof(UserAccountPage), "InitializeUserAccountPageView", ex); }
        }

        private async void UserAccountList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                // The cast expects each item in UsersList to be a UserItem. Any other item type
                // throws InvalidCastException, which is caught and logged below.
                UserItem selecteditem = (UserItem)e.Item;
                // On iOS the login page goes through PushAsync. On other platforms it replaces
                // Application.Current.MainPage inside a new NavigationPage, which discards the
                // current navigation stack.
                if (Device.OS == TargetPlatform.iOS)
                {
                    await PushAsync(new LoginPage(false, selecteditem.CaregiverId, selecteditem.ReferenceId), false);
                }
                else
                {
                    Application.Current.MainPage = new NavigationPage(new LoginPage(false, selecteditem.CaregiverId, selecteditem.ReferenceId));
                }
            }
            catch (Exception ex)
            {
                WriteExceptionLog(ex);
            }
        }

        async void regNew_Tapped(object sender, System.EventArgs e)
        {
            try
            {
                // Uses the same per-platform navigation as an account tap, but passes no account
                // details.
                if (Device.OS == TargetPlatform.iOS)
                {
                    await PushAsync(new RegistrationPage(), false);
                }
                else
                    Application.Current.MainPage = new NavigationPage(new RegistrationPage());
            }
            catch (Exception ex)
            {
                WriteExceptionLog(ex);
            }
        }
    }
}
