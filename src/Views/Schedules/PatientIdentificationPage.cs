/*
 * Shows a schedule's patient identifiers as a tappable list, where each tap flips an item's
 * status, and lets the user save those changes or leave the page. The constructor puts the
 * schedule id and save permission on the view model. OnAppearing loads the list, builds the
 * layout, then hides Save when the schedule is read-only or saving is not allowed. The tap, Save
 * and Cancel handlers share the view model's IsBusy flag as a guard, so only one of them runs its
 * async work at a time. Saving from either button sets a global refresh flag before the page is
 * popped.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using DraveTo.Core.ViewModels;
using DraveTo.Forms.Helpers;
using DraveTo.Forms.Views;
using DraveTo.Forms.CustomControls;
using DraveTo.Core.Utility;
using DraveTo.Core.Infras;

namespace DraveTo.Views.Schedules
{
    public class PatientIdentificationPage : BasePage<PatientIdentifierViewModel>
    {
        /// <summary>
        /// Kept as a field because OnAppearing hides it after Initialize creates it; it stays null
        /// until Initialize has run.
        /// </summary>
        Button btnsave;
        Button btncancel = null;

        /// <summary>
        /// Only stores values on the view model; OnAppearing and the tap handler later rely on
        /// scheduleNO and CanSaveEnable being set here. Any failure is passed to
        /// ProcessExceptionMessage rather than thrown, so the page is still created.
        /// </summary>
        public PatientIdentificationPage(int scheduleId,bool CanSaveEnable)
        {
            try
            {
                Title = "Patient Identification ";
                ToolbarItems.Clear();
                ViewModel.scheduleNO = scheduleId;
                ViewModel.CanSaveEnable = CanSaveEnable;
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("PatientIdentificationPage", "Constructor", ex);
            }
        }

        /// <summary>
        /// Runs on every appearance, so the list is fetched and the whole layout rebuilt each time.
        /// Because it is async void, exceptions must be caught here or they would escape
        /// unobserved.
        /// </summary>
        protected override async void OnAppearing()
        {
            try
            {
                // If there is no connection or the session has expired, nothing is loaded or built
                // and the page keeps whatever content it already had.
                if (!await CheckInternet())
                    return;
                if (await SignOutIfSessionExpired())
                    return;
                await ViewModel.GetPatientIdentifierListAsync();
                // Initialize is what assigns btnsave, so the visibility check below must come
                // after it.
                Initialize();
                // Hiding Save does not block taps; the tap handler repeats these two checks and
                // shows an alert instead.
                if (Settings.Current.IS_READ || !ViewModel.CanSaveEnable)
                    btnsave.IsVisible = false;
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("PatientIdentificationPage", "OnAppearing", ex);
            }
        }

        public void Initialize()
        {
            try
            {
                // With RecycleElement, cells are reused across items, so everything item-specific
                // in the template must come from bindings rather than values set once.
                var patientIdentifierListView = new ListView(ListViewCachingStrategy.RecycleElement)
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    RowHeight = 60,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    SeparatorVisibility = SeparatorVisibility.None,
                    SelectedItem = false
                }; 
                // The source is the view model, so replacing patientIdentifierList there replaces
                // the rows shown.
                patientIdentifierListView.SetBinding(ListView.ItemsSourceProperty, new Binding(nameof(ViewModel.patientIdentifierList), BindingMode.OneWay, source: ViewModel));
                
                 patientIdentifierListView.ItemTapped += LstPatientIdentifier_ItemTapped;
                // The list's refresh indicator follows the view model's IsProcessing flag.
                patientIdentifierListView.SetBinding(ListView.IsRefreshingProperty, new Binding(nameof(ViewModel.IsProcessing), BindingMode.Default, source: ViewModel));
                 // Each row is a name line (mandatory marker plus name) above a status line (icon
                 // plus text), all on a white card. The grey padded outer row shows through as the
                 // gap between cards, since separators are turned off.
                 patientIdentifierListView.ItemTemplate = new DataTemplate(() =>
                {
                    // Visibility is read from settings once, when the cell is built, not bound, so
                    // it only changes when the page is rebuilt.
                    var mandatoryImage = new CalrarelImage("_ic_mandatory.png")
                    {
                        HeightRequest = 10,
                        WidthRequest = 10,
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        IsVisible = Settings.Current.PATIENT_Identifier_MANDATORY
                    };
                    var mandatoryStack = new CalrarelHorizontalStackContent(mandatoryImage)
                    {
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        Padding = 0,
                        WidthRequest = 10,
                        HeightRequest = 7
                    };
                    var lblPatientName = new CalrarelLabel(NamedSize.Small, "", false, false, true,Align.Left)
                    {
                        LineBreakMode = LineBreakMode.WordWrap,
                        VerticalOptions = LayoutOptions.StartAndExpand,
                        HorizontalOptions = LayoutOptions.StartAndExpand
                    };
                    // Template bindings have no source, so they resolve against each cell's item,
                    // a PatientIdentifierItem.
                    lblPatientName.SetBinding(Label.TextProperty, new Binding("Name"));
                    var nameStack = new CalrarelVerticalStackContent(new View[] { lblPatientName })
                    {
                        Padding = new Thickness(5, 3, 5, 1),
                        Spacing = 2,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        BackgroundColor = Color.White
                    };
                    var lblStatus = new CalrarelLabel(NamedSize.Micro, "", false,false, false,Align.Left)
                    {
                        HorizontalOptions = LayoutOptions.StartAndExpand
                    };
                    lblStatus.SetBinding(Label.TextProperty, new Binding("StatusString"));
                    // The text colour comes from the raw status flag through the
                    // PatientIdentifierColor converter, while the text and icon come from
                    // StatusString and StatusImage.
                    lblStatus.SetBinding(Label.TextColorProperty, new Binding("status",BindingMode.OneWay,new PatientIdentifierColor()));
                    var statusImage = new CalrarelImage("")
                    {
                        HeightRequest = 15,
                        WidthRequest = 15,
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        VerticalOptions = LayoutOptions.StartAndExpand
                        };
                    statusImage.SetBinding(Image.SourceProperty, new Binding(nameof(PatientIdentifierItem.StatusImage), BindingMode.OneWay));
                    var stsStack = new CalrarelHorizontalStackContent(new View[] { statusImage, lblStatus })
                    {
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        Padding=new Thickness(0),
                        Spacing=5
                    };

                    var statusRowStack = new CalrarelHorizontalStackContent(new View[] { stsStack })
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.StartAndExpand,
                        Padding = new Thickness(10, 0, 0, 0),
                    };
                    var nameRowStack = new CalrarelHorizontalStackContent(new View[] { mandatoryStack, nameStack })
                    {
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        VerticalOptions = LayoutOptions.StartAndExpand,
                        Padding = new Thickness(0),
                        Spacing = 5
                    };

                    var cellContentStack = new CalrarelVerticalStackContent(nameRowStack, statusRowStack)
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        Padding = new Thickness(5, 5, 5, 2),
                        Spacing = 0,
                        BackgroundColor = Color.White
                    };

                    // Bottom padding is 5 on iOS and 3 on Android and Windows Phone; this strip of
                    // grey background is what separates the rows.
                    var cellRowStack = new CalrarelHorizontalStackContent(cellContentStack)
                    {
                        Spacing = 0,
                        Padding = Device.OnPlatform(new Thickness(0, 0, 0, 5), new Thickness(0,0,0,3), new Thickness(0, 0, 0, 3)),
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        BackgroundColor = Color.FromHex("#F5F5F5")
                    };



                    return new ViewCell { View = cellRowStack };

                });

                // New button instances are made on each Initialize, and their Clicked handlers are
                // attached to those new instances.
                btnsave = new CalrarelButtonFixedWidth("Save", 200)
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.End
                };
                btnsave.Clicked += Btnsave_Clicked;
                btncancel = new CalrarelButtonFixedWidth("Cancel", 200)
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.End
                };
                btncancel.Clicked += Btncancel_Clicked;

                var btnStack = new CalrarelHorizontalStackContent(new View[] { btnsave,btncancel})
                {
                    VerticalOptions = LayoutOptions.End,
                    Padding = 2,
                    BackgroundColor=Color.White
                };

                var cvPatientIdentifier = new CalrarelCardView (patientIdentifierListView);
                var cvbtn = new CalrarelCardView(btnStack) { VerticalOptions = LayoutOptions.End };

                var contentStack = new CalrarelVerticalStackContent(cvPatientIdentifier, cvbtn)
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(4, 4, 4, 2),
                    Spacing = 3,
                    BackgroundColor = Color.FromHex("#F5F5F5")
                };
                // Only Windows Phone gets a title view inserted at the top of the content.
                if(Device.OS == TargetPlatform.WinPhone)
                {                
                    contentStack.Children.Insert(0, new calrarelWindowTitle("ADLIADL"));
                }
                Content = contentStack;
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("BreakTimePage", "Initialize", ex);
            }
        }

        /// <summary>
        /// When unsaved changes are flagged, the user is asked whether to save. Choosing Save
        /// saves, sets the refresh flag and pops the page. Choosing Cancel falls through and leaves
        /// without saving, as does the case with no flagged changes.
        /// </summary>
        private async void Btncancel_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Returns without popping if another handler is already running.
                if (ViewModel.IsBusy)
                    return;
                ViewModel.IsBusy = true;
                
                if (ViewModel.IsPISaveAlert)
                {
                    bool confirm = await DisplayAlert("Warning!", "You have not saved recently changed patient identifier.Do you want to Save?", "Save", "Cancel");
                    if (confirm)
                    {
                        ViewModel.IsLoading = true;
                        await ViewModel.SavePatientidentiferAsync();
                        // Keeps IsLoading true for half a second after the save finishes, before
                        // it is cleared and the page pops.
                        await Task.Delay(500);
                        ViewModel.IsLoading = false;
                       ViewModel.IsBusy = false;
                // Set only on the save path; leaving without saving does not request a refresh.
                Settings.Current.IS_REFRESH_REQUIRED = true;
                        await PopAsync(false);
                        return;
                    }
                }
                ViewModel.IsLoading = false;
                ViewModel.IsBusy = false;

                await PopAsync(false);
            }
            catch (Exception ex)
            {
                ViewModel.IsLoading = false;
                ViewModel.IsBusy = false;
                ProcessExceptionMessage("patient identification page", "btnCancel_Clicked", ex);
            }
        }

        /// <summary>
        /// Connectivity and session are checked before the busy guard, so they run even while other
        /// work is in progress. A save is refused unless IsPISaveAlert shows a change has been
        /// made. Declining the confirmation clears both flags and keeps the page open.
        /// </summary>
        private async void Btnsave_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (!await CheckInternet())
                    return;
                if (await SignOutIfSessionExpired())
                    return;
                // IsLoading is also checked here, so a tap during a Cancel-triggered save cannot
                // start a second save.
                if (ViewModel.IsBusy || ViewModel.IsLoading)
                    return;
                ViewModel.IsBusy = true;
                if (!ViewModel.IsPISaveAlert)
                {
                    await DisplayAlert("Alert!", "Please Select an Patient Identifier.", "Ok");
                    ViewModel.IsBusy = false;
                    return;
                }
                bool confirm = await DisplayAlert("Confirmation", "Do you want to update the patient identifier list?", "Update", "Cancel");
                if (confirm)
                {
                    ViewModel.IsLoading = true;
                    await ViewModel.SavePatientidentiferAsync();
                    await Task.Delay(500);
                    Settings.Current.IS_REFRESH_REQUIRED = true;
                    // The page pops before IsBusy and IsLoading are reset; the reset on the
                    // following lines still runs afterwards.
                    await PopAsync(false);
                }
                ViewModel.IsBusy = false;
                ViewModel.IsLoading = false;
            }
            catch (Exception ex)
            {
                ViewModel.IsBusy = false;
                ViewModel.IsLoading = false;
                ProcessExceptionMessage("DailyTaskPage", "btnSave_Clicked", ex);
            }
        }

        /// <summary>
        /// A tap is refused while busy, when saving is not allowed (not checked in), or when the
        /// schedule is read-only. Each refusal shows an alert and releases IsBusy. Otherwise the
        /// tapped item's status is toggled, it is marked dirty, and the list is updated and then
        /// reloaded.
        /// </summary>
        private async void LstPatientIdentifier_ItemTapped(object sender, ItemTappedEventArgs e)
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
                // The checked-in check comes before the read-only check, so a read-only schedule
                // that is also not checked in shows the check-in message.
                if (!ViewModel.CanSaveEnable)
                {
                    await DisplayAlert("Alert!", "You have not checked in, check in then try again", "Ok");
                    ViewModel.IsBusy = false;
                    return;
                }
                    if (Settings.Current.IS_READ)
                {
                    await DisplayAlert("Alert!", "Schedule has already been approved. You are not able to make changes.", "Ok");
                    ViewModel.IsBusy = false;
                    return;
                }
                var item = (PatientIdentifierItem)e.Item;
                if (item == null)
                    return;
                ViewModel.selectedItem = item;
               
                // Both branches mark the item dirty. For example, a status of true becomes false,
                // and tapping it again restores true but the item stays dirty.
                if (item.status)
                {
                    ViewModel.selectedItem.status = false;
                    ViewModel.selectedItem.isDirty = true;
                }
                else
                {
                    ViewModel.selectedItem.status = true;
                    ViewModel.selectedItem.isDirty = true;
                }
                // Set on every accepted tap, including one that returns an item to its starting
                // state.
                ViewModel.SaveAlert = true;
                (sender as ListView).SelectedItem = null;
                // IsBusy is released only after both the update and the reload complete, so taps
                // in between are ignored.
                await ViewModel.UpdateList();
                await ViewModel.GetPatientIdentifierlist();
                ViewModel.IsBusy = false;
            }
            catch (Exception ex)
            {
                ViewModel.IsBusy = false;
                ProcessExceptionMessage("DailyTaskPage", "lstContent_ItemTapped", ex);
            }
        }
    }
}
