using System;
using DraveTo.Core.ViewModels;
using DraveTo.Core.Utility;
using DraveTo.Forms.CustomControls;
using DraveTo.Forms.Helpers;
using Xamarin.Forms;

namespace DraveTo.Forms.Views.Schedules
{
    /// <summary>
    /// Page for viewing and editing the shift note of one schedule. The editor is two-way bound to
    /// SHIFT_NOTE_DESC, and Save posts that value back.
    /// </summary>
    public class ShiftNotePage : BasePage<ShiftNoteViewModel>
    {
        Button btnsave, btncancel = null;
        public bool IsTaskSaveAlert = false;

        /// <summary>
        /// ScheduleNo is put on the view model before the view is built, so every later fetch or
        /// save uses it. Failures are passed to ProcessExceptionMessage instead of leaving the
        /// constructor.
        /// </summary>
        public ShiftNotePage(int ScheduleNo)
        {
            try
            {
                Title = "Shift Note";

                ViewModel.SCHEDULE_NO = ScheduleNo;

                Initilize();
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("ShiftNotePage", "Constructor", ex);
            }
        }

        protected override async void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                Core.Utility.Settings.Current.BACK_TO_EXIT = false;

                // In read-only mode Save is hidden. The editor is disabled in Initilize from the
                // same setting.
                if(Core.Utility.Settings.Current.IS_READ)
                    this.btnsave.IsVisible = false;

                // Save stays disabled while the note is null or empty. This check runs before
                // FetchShiftnote, and editComment_TextChanged applies the same rule whenever the
                // editor text changes.
                this.btnsave.IsEnabled = string.IsNullOrEmpty(ViewModel.SHIFT_NOTE_DESC)?false:true;
                await ViewModel.FetchShiftnote();

            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("ShiftNotePage", "OnAppearing", ex);
            }
        }

        protected override void OnDisappearing()
        {
            try
            {
                base.OnDisappearing();
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("ShiftNotePage", "OnDisappearing", ex);
            }
        }

        public void Initilize()
        {
            try
            {
                var lableshift_note = new CalrarelLabel(NamedSize.Small, "Shift Note:", false);

                var editEditor = new CalrarelEditor("", 150, 250);
                editEditor.BackgroundColor = Color.FromHex("#F6F6F6");
                editEditor.SetBinding<ShiftNoteViewModel>(Editor.TextProperty, vm => vm.SHIFT_NOTE_DESC, BindingMode.TwoWay);
                editEditor.TextColor = Color.Black;
                editEditor.IsEnabled = !Core.Utility.Settings.Current.IS_READ;
                editEditor.TextChanged += editComment_TextChanged;

                var lablel_maxlength = new CalrarelLabel(NamedSize.Micro, "Max length=250");
                lablel_maxlength.TextColor = Color.Red;
                lablel_maxlength.VerticalOptions = LayoutOptions.End;
                lablel_maxlength.HorizontalOptions = LayoutOptions.End;

                btnsave = new CalrarelButtonFixedWidth("Save", 200);
                btnsave.HorizontalOptions = LayoutOptions.Start;
                btnsave.VerticalOptions = LayoutOptions.End;
                btnsave.Clicked += btnSave_Clicked;

                btncancel = new CalrarelButtonFixedWidth("Cancel", 200);
                btncancel.HorizontalOptions = LayoutOptions.CenterAndExpand;
                btncancel.VerticalOptions = LayoutOptions.End;
                btncancel.Clicked += btnCancel_Clicked;

                var stkButtons = new CalrarelHorizontalStackContent(btnsave, btncancel)
                {
                    VerticalOptions = LayoutOptions.End,
                    Padding = new Thickness(5),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.White
                };

                var dataShiftNoteStack = new CalrarelVerticalStackContent(
                           lableshift_note,
                           new CalrarelCardView(editEditor)
                           {
                               VerticalOptions = LayoutOptions.Start,
                               OutlineColor = Color.FromHex("#DCDCDC")
                           } ,
                           lablel_maxlength
                    )
                {
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    Padding = new Thickness(5),
                    Spacing = 10,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.White,
                };

                var dataStackShiftNoteFinal = new CalrarelVerticalStackContent(
                            new CalrarelCardView(new CalrarelScrollView(dataShiftNoteStack)
                            {
                                BackgroundColor = Color.White
                            }),
                            new CalrarelCardView(stkButtons)
                            {
                                VerticalOptions = LayoutOptions.End,
                            }
                        )
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(4, 4, 4, 2),
                    Spacing = 3,
                    BackgroundColor = Color.FromHex("#F5F5F5"),
                };


                // While IsBusy is true the whole form, including both buttons, is disabled through
                // NotConverter. The click handlers also check IsBusy themselves.
                dataStackShiftNoteFinal.SetBinding<ShiftNoteViewModel>(IsEnabledProperty
                      , vm => vm.IsBusy
                      , BindingMode.TwoWay
                      ,new NotConverter());

                var activityIndicator = new CalrarelActivityIndicator(true)
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Color = BrareMexColor.ThemeDarkColor.ToFormsColor(),
                };
                activityIndicator.SetBinding<ShiftNoteViewModel>(IsVisibleProperty, vm => vm.IsBusy, BindingMode.Default);
                activityIndicator.SetBinding<ShiftNoteViewModel>(ActivityIndicator.IsRunningProperty, vm => vm.IsBusy);

                activityIndicator.HorizontalOptions = LayoutOptions.CenterAndExpand;
                activityIndicator.VerticalOptions = LayoutOptions.CenterAndExpand;

                AbsoluteLayout mainlayout = new AbsoluteLayout()
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                };

                // The form fills the layout proportionally (0,0,1,1). The indicator is added after
                // it so it draws on top, centred at 0.5,0.5; -1 keeps its own size.
                AbsoluteLayout.SetLayoutFlags(dataStackShiftNoteFinal, AbsoluteLayoutFlags.All);
                AbsoluteLayout.SetLayoutBounds(dataStackShiftNoteFinal, new Rectangle(0d, 0d, 1, 1));

                AbsoluteLayout.SetLayoutFlags(activityIndicator, AbsoluteLayoutFlags.PositionProportional);
                AbsoluteLayout.SetLayoutBounds(activityIndicator, new Rectangle(.5, .5, -1, -1));

                mainlayout.Children.Add(dataStackShiftNoteFinal);
                mainlayout.Children.Add(activityIndicator);
                Content = mainlayout;
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("ShiftNotePage", "Initilize", ex);
            }
        }

        /// <summary>
        /// Any edit made while a previous text existed flags the page, so Cancel offers to save
        /// first. This handler never clears the flag, so undoing an edit still leads to the prompt.
        /// </summary>
        public void editComment_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                this.btnsave.IsEnabled = string.IsNullOrEmpty(ViewModel.SHIFT_NOTE_DESC) ? false : true;

                // A null OldTextValue means the text was set from nothing, and that is not counted
                // as an edit.
                if ((e.OldTextValue != null))
                {
                    IsTaskSaveAlert = true;
                }
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("ShiftNotePage", "btnSave_Clicked", ex);
            }
        }

        /// <summary>
        /// Connectivity and session checks run first and leave without touching IsBusy. The IsBusy
        /// guard then blocks a second tap while a save is running.
        /// </summary>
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

                var result = await ViewModel.UpdateShiftNote();
                // On success the page closes. On failure the service message is shown and the page
                // stays open with the text kept.
                if (result.Code == (int)ServiceResponseCode.SUCCESS) await PopAsync(false);
                else await DisplayAlert("Alert!", result.Message, "Ok");
                ViewModel.IsBusy = false;
            }
            catch (Exception ex)
            {
                // IsBusy must be cleared here too, otherwise the NotConverter binding would keep
                // the form disabled.
                ViewModel.IsBusy = false;
                ProcessExceptionMessage("ShiftNotePage", "btnSave_Clicked", ex);
            }
        }

        /// <summary>
        /// Cancel closes the page. When edits are flagged, the user may save first. A failed save
        /// shows the message and keeps the page open, while choosing "Cancel" in the prompt
        /// discards the edits. No connectivity or session check is made here.
        /// </summary>
        public async void btnCancel_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (ViewModel.IsBusy)
                    return;

                ViewModel.IsBusy = true;

                if (IsTaskSaveAlert)
                {
                    bool confirm = await DisplayAlert("Warning!", "You have not saved recently changed tasks.Do you want to Save?", "Save", "Cancel");
                    if (confirm)
                    {
                        var result = await ViewModel.UpdateShiftNote();
                        if (result.Code != (int)ServiceResponseCode.SUCCESS)
                        {
                            await DisplayAlert("Alert!", result.Message, "Ok");
                            ViewModel.IsBusy = false;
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
                ProcessExceptionMessage("ShiftNotePage", "btnCancel_Clicked", ex);
            }
        }

    }
}
