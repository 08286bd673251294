/*
 * Lists the ADL/IADL sections of one schedule and client, opens a question page for each section,
 * and saves or leaves the answers. The constructor stores the schedule and client numbers on the
 * view model supplied by BasePage before building the layout. The first appearance fetches through
 * FetchADLIADL; later appearances, such as returning from a section, call GetAdlSection. Tapping a
 * section passes this same view model to ADL_IADLDetailsPage, so answers chosen there are the ones
 * SaveAdlIadl sends. IsBusy guards every handler, and IsTaskSaveAlert drives the unsaved-changes
 * prompt on Cancel.
 */
using System;
using System.Linq;
using Autofac;
using DraveTo.Core.Infras;
using DraveTo.Core.Services;
using DraveTo.Forms.CustomControls;
using DraveTo.Forms.Views;
using Xamarin.Forms;
using IContainer = Autofac.IContainer;
using DraveTo.Core.ViewModels;
using DraveTo.Forms.Helpers;
using System.Threading.Tasks;
using Syncfusion.SfSchedule.XForms;
using DraveTo.Core.Utility;
using DraveTo.Core.Models.DataModels;
using DraveTo.ListCells;

namespace DraveTo.Views.Schedules
{
    public class ADL_IADLPage : BasePage<ADLIADLViewModel>
    {
        #region Constructor

        public ADL_IADLPage(int ScheduleNo, int ClientNo)
        {
            try
            {

                Title = "ADL - IADL";
                // The numbers are stored before Initialize and before any fetch, so the view model
                // has them when OnAppearing loads data.
                ViewModel.SCHEDULE_NO = ScheduleNo;
                ViewModel.CLIENT_NO = ClientNo;
                ToolbarItems.Clear();
                Initialize();
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("ADL_IADLPage", "Constructor", ex);

            }
        }

        #endregion
        /// <summary>
        /// Kept as a field so OnAppearing can hide Save on read-only schedules after the layout
        /// exists.
        /// </summary>
        Button btnsave;
        Button btncancel = null;
        #region LifeCycle

        #region OnAppearing

        protected override async void OnAppearing()
        {

            try
            {
                base.OnAppearing();

                // IsViewLoaded separates the first appearance, which fetches, from returns to the
                // page, which only rebuild sections from the view model.
                if (!IsViewLoaded)
                {
                    // Approved schedules cannot be saved. Only Save is hidden; Cancel still lets
                    // the user leave.
                    if (Settings.Current.IS_READ)
                        btnsave.IsVisible = false;
                    await LoadAdlIadl();
                    // Set even when LoadAdlIadl returned early for no connection, an expired
                    // session or busy, so later appearances take the GetAdlSection path.
                    IsViewLoaded = true;
                }

                else
                {
                    ViewModel.GetAdlSection();
                }

            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("ADL_IADLPage", "OnAppearing", ex);
            }
        }

        #region OnDisappearing

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

        }

        #endregion

        #endregion

        #endregion
        #region Initialize

        public void Initialize()
        {
            try
            {
                // Rows have a fixed height of 60, and each row is an ADLIADLSectionCell bound to
                // one item of AdlSectionlist.
                ListView Lstadliadl = new ListView(ListViewCachingStrategy.RecycleElement) { HorizontalOptions = LayoutOptions.FillAndExpand, RowHeight = 60, VerticalOptions = LayoutOptions.FillAndExpand, SeparatorVisibility = SeparatorVisibility.None };
                Lstadliadl.ItemTemplate = new DataTemplate(typeof(ADLIADLSectionCell));

                Lstadliadl.SetBinding<ADLIADLViewModel>(ListView.ItemsSourceProperty, vm => vm.AdlSectionlist);
                Lstadliadl.ItemTapped += Evnt_Lstadliadl_ItemTapped;

                // Both buttons are 200 wide. Save is start-aligned and Cancel is centred in the
                // shared bottom stack.
                btnsave = new CalrarelButtonFixedWidth("Save", 200);
                btnsave.HorizontalOptions = LayoutOptions.StartAndExpand;
                btnsave.VerticalOptions = LayoutOptions.End;
                btnsave.Clicked += btnSave_Clicked;

                btncancel = new CalrarelButtonFixedWidth("Cancel", 200);
                btncancel.HorizontalOptions = LayoutOptions.CenterAndExpand;
                btncancel.VerticalOptions = LayoutOptions.End;
                btncancel.Clicked += btnCancel_Clicked;

                CalrarelHorizontalStackContent buttonStack = new CalrarelHorizontalStackContent(btnsave, btncancel)
                {
                    VerticalOptions = LayoutOptions.End,
                    Padding = new Thickness(2),
                    BackgroundColor = Color.White

                };
                
                var CardLstadliadl = new CalrarelCardView(Lstadliadl);

                // End alignment pins the button card under the list card, which fills the space
                // above it.
                var CardBtnsave = new CalrarelCardView(buttonStack) { VerticalOptions = LayoutOptions.End };

                CalrarelVerticalStackContent stackUiContent = new CalrarelVerticalStackContent(CardLstadliadl, CardBtnsave)
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(4, 4, 4, 2),
                    Spacing = 3,
                    BackgroundColor = Color.FromHex("#F5F5F5")
                };
                if (Device.OS == TargetPlatform.WinPhone)
                {
                    // Index 0 puts the window title above the list on Windows Phone only.
                    stackUiContent.Children.Insert(0, new calrarelWindowTitle("ADLIADL"));
                }
                this.Content = stackUiContent;
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("BreakTimePage", "Initialize", ex);
            }
        }

        #endregion


        #region Methods
        #endregion
        /// <summary>
        /// Unlike the question page, this handler also checks the connection before its session and
        /// busy guards.
        /// </summary>
        public async void Evnt_Lstadliadl_ItemTapped(object sender, ItemTappedEventArgs e)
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
                ViewModel.SelectedAdl = (ADLIADLItems)e.Item;
                // A new question page is created per tap and shares this view model. SelectedAdl
                // is assigned first because that page's OnAppearing reads it for the title and the
                // question load.
                Page page = new ADL_IADLDetailsPage();
                page.BindingContext = ViewModel;
                await PushAsync(page, false);

                ((ListView)sender).SelectedItem = null;
                ViewModel.IsBusy = false;
            }
            catch (Exception ex)
            {
                ViewModel.IsBusy = false;
                ProcessExceptionMessage("ADL_IADLPage", "Evnt_Lstadliadl_ItemTapped", ex);
            }
        }
        /// <summary>
        /// Returns early without fetching when offline, signed out or already busy. Otherwise
        /// FetchADLIADL is awaited with IsBusy held around it.
        /// </summary>
        public async Task LoadAdlIadl()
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

                await ViewModel.FetchADLIADL();

                ViewModel.IsBusy = false;


            }
            catch (Exception ex)
            {
                ViewModel.IsBusy = false;
                ProcessExceptionMessage("ADL_IADLPage", "LoadSchedules", ex);
            }
        }

        /// <summary>
        /// Only warns when IsTaskSaveAlert is set. If the user declines or the save reports
        /// failure, control falls through to the plain pop below.
        /// </summary>
        public async void btnCancel_Clicked(object sender, EventArgs e)
        {
            try
            {

                if (ViewModel.IsBusy)
                    return;
                ViewModel.IsBusy = true;
                if (ViewModel.IsTaskSaveAlert)
                {
                    var confirm = await DisplayAlert("Warning!", "You have not saved recently changed tasks.Do you want to Save?", "Save", "Cancel");
                    if (confirm)
                    {
                        // Saving from the warning only leaves the page when SaveAdlIadl returns
                        // true; that path sets the refresh flag and reloads before popping.
                        var result = await ViewModel.SaveAdlIadl();

                        if (result)
                        {
                            Settings.Current.IS_REFRESH_REQUIRED = true;
                            await LoadAdlIadl();
                            await PopAsync(false);
                            return;
                        }
                    }
                }

                await PopAsync(false);
                ViewModel.IsBusy = false;

            }
            catch (Exception ex)
            {
                ViewModel.IsBusy = false;
                ProcessExceptionMessage("ADL_IADLQuestionDetailsPage", "btnCancel_Clicked", ex);
            }
        }
        public async void btnSave_Clicked(object sender, EventArgs e)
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
                // At least one section in AdlSectionlist must have a nonzero ADL_IADL_VALUES. If
                // every section is 0, the alert is shown, IsBusy is cleared and nothing is saved.
                if (ViewModel.AdlSectionlist.Where(X => X.ADL_IADL_VALUES != 0).ToList().Count == 0)
                {
                    await DisplayAlert("Alert!", "Please select task to save.", "Ok");
                    this.ViewModel.IsBusy = false;
                    return;
                }
                var result = await ViewModel.SaveAdlIadl();

                // A false result keeps the page open with the answers intact; only success
                // reloads, raises IS_REFRESH_REQUIRED for other pages and navigates back.
                if (result)
                {
                    await LoadAdlIadl();
                    Settings.Current.IS_REFRESH_REQUIRED = true;
                    await Navigation.PopAsync();
                }
                ViewModel.IsBusy = false;
            }
            catch (Exception ex)
            {
                ViewModel.IsBusy = false;
                ProcessExceptionMessage("ADL_IADLQuestionDetailsPage", "btnSave_Clicked", ex);
            }
        }
        #region Preview

        #endregion
    }
    
}
