/*
 * Shows the daily activity tasks of one schedule as a list. The user marks each task Done, Not
 * Done or Declined, opens a reason page for a task, and then saves or cancels. The constructor
 * stores the schedule number and permission flags on the ViewModel and builds the view tree once.
 * OnAppearing then decides whether Save is shown and loads the tasks, but only on the first
 * appearance. All four event handlers share the ViewModel's IsBusy flag so their awaited steps do
 * not overlap. IsTaskSaveAlert records unsaved edits, and Cancel checks it before leaving.
 */
using System;
using System.Threading.Tasks;
using DraveTo.Core.Infras;
using DraveTo.Core.Models.DataModels;
using DraveTo.Core.Utility;
using DraveTo.Core.ViewModels;
using DraveTo.Forms.CustomControls;
using DraveTo.Forms.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace DraveTo.Forms.Views.Schedules
{
    /// <summary>
    /// Derives from BasePage with AideTaskViewModel, which supplies the ViewModel property and the
    /// unqualified helpers called here, such as CheckInternet, SignOutIfSessionExpired, PushAsync
    /// and ProcessExceptionMessage.
    /// </summary>
    public class AideTaskListPage: BasePage<AideTaskViewModel>
    {
        /// <summary>
        /// Created in Initialize and kept as a field because OnAppearing changes its visibility
        /// after the tree is built, so Initialize must run first.
        /// </summary>
        private Button btnsave = null;
        /// <summary>
        /// Holds the list card and the footer; both save paths fade it to 0.2 opacity during the
        /// update and back to 1 afterwards.
        /// </summary>
        private StackLayout stkinnerLayout = null;
        /// <summary>
        /// A non-empty CheckoutTime makes the save paths require mandatory tasks; CanSave false is
        /// treated by the handlers as not checked in.
        /// </summary>
        public AideTaskListPage(int ScheduleNo, Boolean CanSave = false, string CheckoutTime = "",bool IsFutureDaySchedule = false)
        {
            try
            {
                Title = "Daily Activities";
                // The arguments go straight onto the ViewModel, where OnAppearing and every
                // handler read them later.
                ViewModel.SCHEDULE_NO = ScheduleNo;
                ViewModel.Can_Save_Enable = CanSave;
                ViewModel.CheckOutTime = CheckoutTime;
                ViewModel.IsFutureDaySchedule= IsFutureDaySchedule;
                ToolbarItems.Clear();
                // Hides the navigation bar back button, so leaving through Cancel is what lets the
                // unsaved-changes prompt run.
                NavigationPage.SetHasBackButton(this, false);
                Initialize();
            }
            catch (Exception ex) { ProcessExceptionMessage("DailyTaskPage", "Constructor", ex); }
        }
        protected override async void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                Settings.Current.BACK_TO_EXIT=false;
                // Awaited before the visibility checks below because they read
                // IsAllScreeningQuestionNotAnswred.
                await ViewModel.IsAllScreeningQuestionAnswered();
                // Guards the first-appearance work, so coming back from the reason page does not
                // reload the list or reset edits made so far.
                if (!IsViewLoaded)
                {
                    // First pass: Save is hidden for an approved schedule (IS_READ) or when saving
                    // is not enabled.
                    if (Settings.Current.IS_READ || !ViewModel.Can_Save_Enable)
                        btnsave.IsVisible = false;
                    // for covid testing allow to update aidetask also
                    if (!ViewModel.IsFutureDaySchedule)
                    {
                        // This block can show Save again after the check above hid it. Example:
                        // Can_Save_Enable false, IsAbleToAnswerSurveyAndAideTAsk true and
                        // screening mandatory with all questions answered gives a visible Save.
                        // The same case with an unanswered question hides it. With screening not
                        // mandatory, Save is shown.
                        if (Settings.Current.IsAbleToAnswerSurveyAndAideTAsk)
                        {
                            if (!ViewModel.Can_Save_Enable)
                            {
                                if (Settings.Current.COVID19_SCREENING_MANDATORY)
                                {
                                    if (!ViewModel.IsAllScreeningQuestionNotAnswred)
                                        btnsave.IsVisible = true;
                                    else
                                        btnsave.IsVisible = false;
                                }
                                else
                                {
                                    btnsave.IsVisible = true;
                                }
                            }
                        }
                    }
                    // GetAideTask is awaited before LoadAideTask, and the list shows whatever ends
                    // up in AideTaskList through its binding.
                    await ViewModel.GetAideTask();
                    await LoadAideTask();
                    // Set only after both loads return; an exception jumps to the catch and leaves
                    // it false, so the next appearance tries again.
                    IsViewLoaded = true;
                }
            }
            catch (Exception ex)
            {
                // Clears the loading overlay so a failed load does not leave the indicator and
                // message showing.
                ViewModel.IsLoading = false;
                ProcessExceptionMessage("DailyTaskPage", "OnAppearing", ex);
            }
        }
        protected override void OnDisappearing()
        {
            try
            {
                base.OnDisappearing();
            }
            catch (Exception ex) { ProcessExceptionMessage("DailyTaskPage", "OnDisappearing", ex); }
        }

        #region Onload/Onclick/SelectorChanged
        public void Initialize()
        {
            try
            {
                // RecycleElement reuses cell views while scrolling, so a cell shows its row only
                // through bindings. HasUnevenRows with RowHeight -1 lets a wrapped task name make
                // its row taller.
                ListView lstContent = new ListView(ListViewCachingStrategy.RecycleElement)
                {
                    HasUnevenRows = true,
                    RowHeight = -1,
                    SeparatorVisibility = SeparatorVisibility.None,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    SelectedItem = false,
                    RefreshCommand = ViewModel.RefreshCommand,
                    IsRefreshing = true,
                };
                
                // The ItemsSource binding resolves against the page's binding context, which is
                // expected to be this AideTaskViewModel.
                lstContent.SetBinding<AideTaskViewModel>(ItemsView<Xamarin.Forms.Cell>.ItemsSourceProperty, vm => vm.AideTaskList);
                lstContent.ItemTapped += lstContent_ItemTapped;
                // IsRefreshing follows IsProcessing, which LoadAideTask sets, so the
                // pull-to-refresh spinner reflects the fetch in place of the initial true.
                lstContent.SetBinding<AideTaskViewModel>(ListView.IsRefreshingProperty, vm => vm.IsProcessing);
                // The factory builds one cell tree per created cell; every binding inside targets
                // the AideTaskItem the list assigns as the cell's BindingContext.
                lstContent.ItemTemplate = new DataTemplate(() =>
                {
                    CalrarelImage imgMandatory = new CalrarelImage("_ic_mandatory.png")
                    {
                        HeightRequest = 10,
                        WidthRequest = 10,
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                    };
                    // The mandatory marker shows only for items whose IS_TASK_MANDATORY is true;
                    // its fixed 10 by 10 size keeps task names aligned.
                    imgMandatory.SetBinding<AideTaskItem>(CalrarelImage.IsVisibleProperty, vm => vm.IS_TASK_MANDATORY);
                    CalrarelHorizontalStackContent stkMandatory = new CalrarelHorizontalStackContent(imgMandatory)
                    {
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        Padding =0,
                        WidthRequest = 10,
                        HeightRequest = 7,
                    };

                    CalrarelLabel lblTaskName = new CalrarelLabel(NamedSize.Small, "", false, false, true, Align.Left)
                    {
                        LineBreakMode = LineBreakMode.WordWrap,
                        VerticalOptions = LayoutOptions.StartAndExpand,
                        HorizontalOptions = LayoutOptions.StartAndExpand
                    };
                    lblTaskName.SetBinding<AideTaskItem>(CalrarelLabel.TextProperty, vm => vm.TASK_NAME_DESC);
                    CalrarelVerticalStackContent stkTaskName = new CalrarelVerticalStackContent()
                    {
                        Padding = new Thickness(5,3,5,1),
                        Spacing = 2,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        BackgroundColor = Color.White,
                        Children = { lblTaskName }
                    };

                    CalrarelLabel lblTaskStatus = new CalrarelLabel(NamedSize.Micro) { HorizontalOptions = LayoutOptions.StartAndExpand };
                    lblTaskStatus.SetBinding<AideTaskItem>(CalrarelLabel.TextProperty, vm => vm.DAILY_TASK_STATUS);
                    // Text color and, below, the status icon are both derived from TASK_STATUS
                    // through converters, while the text itself comes from DAILY_TASK_STATUS.
                    lblTaskStatus.SetBinding<AideTaskItem>(CalrarelLabel.TextColorProperty, vm => vm.TASK_STATUS, BindingMode.OneWay, new TaskStatusColorConverter());

                    CalrarelImage imgStatusIcon = new CalrarelImage("")
                    {
                        HeightRequest = 15,
                        WidthRequest = 15,
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        VerticalOptions = LayoutOptions.StartAndExpand
                    };
                    imgStatusIcon.SetBinding<AideTaskItem>(CalrarelImage.SourceProperty, vm => vm.TASK_STATUS, BindingMode.OneWay, new TaskStatusImageConverter());

                    CalrarelHorizontalStackContent stkStatusIcon = new CalrarelHorizontalStackContent(imgStatusIcon, lblTaskStatus)
                    {
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        Padding = new Thickness(0, 0, 0, 0),
                        Spacing = 5
                    };

                    // One Reason button per row; its visibility follows the item's IS_RES_ENABLE.
                    CalrarelButtonTransparent btnReason = new CalrarelButtonTransparent("Reason>>")
                    {
                        HorizontalOptions = LayoutOptions.End,
                        TextColor=BrareMexColor.ThemeDarkColor.ToFormsColor()
                    };
                    btnReason.SetBinding<AideTaskItem>(VisualElement.IsVisibleProperty, vm => vm.IS_RES_ENABLE);
                    // Every recycled cell shares this single handler, which finds its row from the
                    // button's BindingContext rather than from the list selection.
                    btnReason.Clicked += btnreason_Clicked;
                    btnReason.HeightRequest = 40;
                    btnReason.WidthRequest = 100;

                    // The status row places the icon and status text on the left and the Reason
                    // button at the end.
                    CalrarelHorizontalStackContent stkStatusRow = new CalrarelHorizontalStackContent(stkStatusIcon, btnReason)
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.StartAndExpand,
                        Padding = new Thickness(10, 0, 0, 0),

                    };   

                    CalrarelHorizontalStackContent stkTaskRow = new CalrarelHorizontalStackContent(stkMandatory,stkTaskName)
                    {
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        VerticalOptions = LayoutOptions.StartAndExpand,                        
                        Padding = new Thickness(0, 0, 0, 0),
                        Spacing=5
                    };
                    CalrarelVerticalStackContent stkCellContent = new CalrarelVerticalStackContent(stkTaskRow, stkStatusRow)
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        Padding = new Thickness(5, 5, 5, 2),
                        Spacing = 0,
                        BackgroundColor = Color.White
                    };

                    CalrarelHorizontalStackContent stkCell = new CalrarelHorizontalStackContent(stkCellContent)
                    {
                        Spacing = 0,
                        Padding = Device.OnPlatform(new Thickness(0, 0, 0, 5), new Thickness(0, 0, 0, 3), new Thickness(0, 0, 0, 3)),
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        BackgroundColor = Color.FromHex("#F5F5F5")
                    };
                    return new ViewCell { View = stkCell };
                });

                CalrarelActivityIndicator loadIndicator = new CalrarelActivityIndicator(true) { HorizontalOptions = LayoutOptions.CenterAndExpand, Color = BrareMexColor.ThemeDarkColor.ToFormsColor() };
                // The indicator and the message below are both visible only while IsLoading is
                // true, and the save paths set that flag.
                loadIndicator.SetBinding<AideTaskViewModel>(CalrarelActivityIndicator.IsVisibleProperty, vm => vm.IsLoading);
                loadIndicator.SetBinding<AideTaskViewModel>(ActivityIndicator.IsRunningProperty, vm => vm.IsLoading);

                CalrarelLabel loadText = new CalrarelLabel(NamedSize.Small) { };
                loadText.SetBinding<AideTaskViewModel>(CalrarelLabel.IsVisibleProperty, vm => vm.IsLoading);
                loadText.SetBinding<AideTaskViewModel>(CalrarelLabel.TextProperty, vm => vm.LoadingMessage);
                loadText.TextColor = BrareMexColor.ThemeBlue.ToFormsColor();
               
                loadIndicator.VerticalOptions = LayoutOptions.CenterAndExpand;
                loadIndicator.HorizontalOptions = LayoutOptions.CenterAndExpand;
                loadIndicator.BackgroundColor = Color.Default;

                
                CalrarelLabel lblNoContent = new CalrarelLabel(NamedSize.Small, "No Task");
                lblNoContent.TextColor = BrareMexColor.ThemeDarkColor.ToFormsColor();
                // The "No Task" label is shown only when IsTaskEmpty is true.
                lblNoContent.SetBinding<AideTaskViewModel>(Label.IsVisibleProperty, vm => vm.IsTaskEmpty);

                btnsave = new CalrarelButtonFixedWidth("Save",200)
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.End
                };
                // Bound through NotConverter, so Save is hidden while the list is empty.
                // OnAppearing also sets IsVisible directly on first appearance.
                btnsave.SetBinding<AideTaskViewModel>(VisualElement.IsVisibleProperty, vm => vm.IsTaskEmpty, BindingMode.OneWay, new NotConverter());
                btnsave.Clicked += btnSave_Clicked;

                CalrarelButtonFixedWidth btncancel = new CalrarelButtonFixedWidth("Cancel",200)
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.End
                };
                // Cancel has no internet or session check, so the user can leave the page offline
                // unless they choose to save.
                btncancel.Clicked += btnCancel_Clicked;

                CalrarelHorizontalStackContent stkfooterbtn = new CalrarelHorizontalStackContent(btnsave, btncancel)
                {
                    VerticalOptions = LayoutOptions.End,
                    Padding = new Thickness(2, 2, 2, 2),
                    BackgroundColor = Color.White
                };

                // The list card takes the remaining height and the footer card stays at the
                // bottom.
                stkinnerLayout = new CalrarelVerticalStackContent(new CalrarelCardView(lstContent) { BackgroundColor = Color.FromHex("#F5F5F5") }, new CalrarelCardView(stkfooterbtn) { VerticalOptions=LayoutOptions.End })
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(4, 4, 4, 2),
                    Spacing=3,
                    BackgroundColor = Color.FromHex("#F5F5F5"),
                };

                // Overlay layout: the inner content uses All flags with bounds (0,0,1,1) to fill
                // the whole area. The centred views use PositionProportional with size -1, so each
                // keeps its own measured size.
                AbsoluteLayout layout = new AbsoluteLayout() { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
                AbsoluteLayout.SetLayoutFlags(stkinnerLayout, AbsoluteLayoutFlags.All);
                AbsoluteLayout.SetLayoutBounds(stkinnerLayout, new Rectangle(0, 0, 1, 1));

                AbsoluteLayout.SetLayoutFlags(lblNoContent, AbsoluteLayoutFlags.PositionProportional);
                AbsoluteLayout.SetLayoutBounds(lblNoContent, new Rectangle(0.5, 0.5, -1, -1));

                AbsoluteLayout.SetLayoutFlags(loadIndicator, AbsoluteLayoutFlags.PositionProportional);
                AbsoluteLayout.SetLayoutBounds(loadIndicator, new Rectangle(0.5, 0.5, -1, -1));

                AbsoluteLayout.SetLayoutFlags(loadText, AbsoluteLayoutFlags.PositionProportional);
                // The Y of 0.6 puts the loading message just below the indicator, which is centred
                // at 0.5.
                AbsoluteLayout.SetLayoutBounds(loadText, new Rectangle(0.5, 0.6, -1, -1));
                
                // Later children draw above earlier ones, so lblNoContent, added last, sits on top
                // of the list.
                layout.Children.Add(loadIndicator);                
                layout.Children.Add(loadText);                
                layout.Children.Add(stkinnerLayout);
                layout.Children.Add(lblNoContent);
                this.Content = layout;
            }
            catch (Exception ex) { ProcessExceptionMessage("DailyTaskPage", "Initialize", ex); }
        }
        /// <summary>
        /// Open task reason page
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public async void btnreason_Clicked(object sender, EventArgs e)
        {
            try
            {
                // logout if token is expire.
                if (!await CheckInternet()) return;
                // A true result means the user was signed out, so the handler stops.
                if (await SignOutIfSessionExpired()) return;
                // IsBusy blocks a second tap while this one is awaiting; the alert branches reset
                // it before returning.
                if (ViewModel.IsBusy) return;
                ViewModel.IsBusy = true;
                // The reason page always needs Can_Save_Enable, unlike tapping a row, which
                // IsAbleToAnswerSurveyAndAideTAsk also allows.
                if (!ViewModel.Can_Save_Enable)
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
                // The button's BindingContext is the recycled cell's current AideTaskItem; "as"
                // yields null for any other value.
                var item = (((Button)sender).BindingContext) as AideTaskItem;
                if (item == null) return;
                ViewModel.AideTaskSelected = item;
                // True only for NotStarted; a task with status Yes or No opens the reason page
                // with false.
                bool IsNotDone = item.TASK_STATUS == (int)EnumTaskStatus.NotStarted ? true : false;
                AideTaskReasonPage reasonPage = new AideTaskReasonPage(IsNotDone);
                // The reason page binds to this same ViewModel, so it works on the
                // AideTaskSelected set above.
                reasonPage.BindingContext = ViewModel;
                await PushAsync(reasonPage,false);
                // Marks the edits as unsaved, so a later Cancel asks whether to save.
                ViewModel.IsTaskSaveAlert = true;
                ViewModel.IsBusy = false;
            }
            catch(Exception ex)
            {
                ViewModel.IsBusy = false;
                ProcessExceptionMessage("DailyTaskPage", "tapreason_Tapped", ex);
            }
        }
        
        /// <summary>
        /// To change task status text
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public async void lstContent_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                // logout if token is expire.
                if (!await CheckInternet()) return;
                if (await SignOutIfSessionExpired()) return;
                if (ViewModel.IsBusy) return;
                ViewModel.IsBusy = true;
                // Without check-in, tapping is still allowed when IsAbleToAnswerSurveyAndAideTAsk
                // is set; the screening check below then applies.
                if (!ViewModel.Can_Save_Enable && !Settings.Current.IsAbleToAnswerSurveyAndAideTAsk)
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
                // For a future-day schedule without check-in the tap is ignored with no message.
                if(ViewModel.IsFutureDaySchedule && !ViewModel.Can_Save_Enable) 
                {
                    ViewModel.IsBusy = false;
                    return;
                }
                // Blocks the uncheck-in path when screening is mandatory and a question is
                // unanswered or has an unexpected answer.
                if (!ViewModel.Can_Save_Enable && Settings.Current.IsAbleToAnswerSurveyAndAideTAsk && ViewModel.IsAllScreeningQuestionNotAnswred && Settings.Current.COVID19_SCREENING_MANDATORY)
                {
                    await DisplayAlert("Alert!", "You have either not answered all the Screening questions or selected Unexpected answers.", "Ok");
                     ViewModel.IsBusy = false;
                     return;
                }
                    
                // Opens task selected
                var item = (AideTaskItem)e.Item;
                if (item == null) return;
                ViewModel.AideTaskSelected = item;
                // Shows the name only up to the first "(": for example, "Bathing (assist)" becomes
                // "Bathing " with the trailing space kept. Names without "(" are used whole.
                string TaskName = item.TASK_NAME_DESC.Contains("(") ? item.TASK_NAME_DESC.Remove(item.TASK_NAME_DESC.IndexOf('(')) : item.TASK_NAME_DESC;
                // The sheet returns the chosen text, or "Cancel" or null when dismissed, and those
                // fall to the default case.
                var choice = await DisplayActionSheet(TaskName, "Cancel", null, "Done", "Not Done","Declined");
                switch (choice)
                {
                    case "Not Done":
                        // Not Done and Done clear the decline reason; Declined, below, keeps any
                        // reason already stored.
                        item.TASK_STATUS = (int)EnumTaskStatus.NotStarted;
                        item.TASK_DECLINE_REASON = string.Empty;
                        break;
                    case "Done":                        
                        item.TASK_STATUS = (int)EnumTaskStatus.Yes;
                        item.TASK_DECLINE_REASON = string.Empty;
                        break;
                    case "Declined":
                        item.TASK_STATUS = (int)EnumTaskStatus.No;
                        break;
                    default:
                        (sender as ListView).SelectedItem = null;
                        break;
                }
                // Only the three real choices mark unsaved changes, so dismissing the sheet leaves
                // IsTaskSaveAlert as it was.
                if (choice == "Done" || choice == "Not Done" || choice == "Declined") ViewModel.IsTaskSaveAlert = true;
                (sender as ListView).SelectedItem = null;                
                ViewModel.IsBusy = false;
            }
            catch (Exception ex)
            {
                ViewModel.IsBusy = false;
                ProcessExceptionMessage("DailyTaskPage", "lstContent_ItemTapped", ex);
            }
        }

        /// <summary>
        /// Cancel changes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public async void btnCancel_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (ViewModel.IsBusy)
                    return;
                ViewModel.IsBusy = true;
                // Only unsaved edits prompt. With no edits, or when the user picks Cancel in the
                // prompt, the code falls through and pops without saving.
                if (ViewModel.IsTaskSaveAlert)
                {
                    bool confirm = await DisplayAlert("Warning!", "You have not saved recently changed tasks.Do you want to Save?", "Save", "Cancel");                    
                    if (confirm)
                    {
                        // The mandatory check applies only when a checkout time was passed; with
                        // an empty CheckoutTime the save goes ahead even if mandatory tasks are
                        // not done.
                        if (!string.IsNullOrEmpty(ViewModel.CheckOutTime))
                        {
                            bool isMandatoryTaskNotDone = ViewModel.GetMandatotyTaskNotDone();
                            if (isMandatoryTaskNotDone)
                            {
                                await DisplayAlert("Alert!", "Mandatory tasks must be performed.", "Ok");
                                ViewModel.IsBusy = false;
                                return;
                            }
                        }
                        
                        // Dims the content before the update, which the save path here shares with
                        // btnSave_Clicked.
                        await stkinnerLayout.FadeTo(0.2);
                        ViewModel.IsLoading = true;
                        bool result = await ViewModel.UpdateTasks();
                        // Keeps the loading overlay up for 500 ms after the update before clearing
                        // it and restoring opacity.
                        await Task.Delay(500);
                        ViewModel.IsLoading = false;
                        await stkinnerLayout.FadeTo(1);
                        ViewModel.IsBusy = false;
                        // The page closes only on success; on failure it stays open and shows
                        // SaveMessage, or a default text when that is empty.
                        if (result) await PopAsync(false);
                        else await DisplayAlert("Alert!", string.IsNullOrEmpty(ViewModel.SaveMessage) ? "The Daily Task list could not be saved." : ViewModel.SaveMessage, "Ok");
                        return;
                    }
                }
                // Reached when there are no edits or the user declined to save, so it resets the
                // flags and leaves.
                ViewModel.IsLoading = false;
                await stkinnerLayout.FadeTo(1);
                ViewModel.IsBusy = false;
                await PopAsync(false);
            }
            catch (Exception ex)
            {
                ViewModel.IsLoading = false;
                ViewModel.IsBusy = false;
                ProcessExceptionMessage("DailyTaskPage", "btnCancel_Clicked", ex);
            }
        }

        /// <summary>
        /// Save changes 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public async void btnSave_Clicked(object sender, EventArgs e)
        {
            try
            {
                // logout if token is expire.
                if (!await CheckInternet()) return;
                if (await SignOutIfSessionExpired()) return;
                if (ViewModel.IsBusy)
                    return;

                // Save also refuses to start while IsLoading is set, in addition to the IsBusy
                // guard.
                if (ViewModel.IsLoading)
                    return;
                ViewModel.IsBusy = true;
                // An empty list is rejected before any validation or confirmation.
                if (ViewModel.IsTaskEmpty)
                {
                    await DisplayAlert("Alert!", "There are no task to save.", "Ok");
                    ViewModel.IsBusy = false;
                    return;
                }

                // Computed every time but consulted only when CheckOutTime is non-empty. Example:
                // with CheckOutTime "" an unfinished mandatory task still reaches the
                // confirmation.
                bool isMandatoryTaskNotDone = ViewModel.GetMandatotyTaskNotDone();
                if (!string.IsNullOrEmpty(ViewModel.CheckOutTime))
                {
                    if(isMandatoryTaskNotDone)
                    {
                        await DisplayAlert("Alert!", "Mandatory tasks must be performed.", "Ok");
                        ViewModel.IsBusy = false;
                        return;
                    }
                }
                // The update runs only if the user picks "Update"; picking "Cancel" falls through
                // to the reset below.
                bool confirm = await DisplayAlert("Confirmation", "Do you want to update the Daily Task list?", "Update", "Cancel");                
                if (confirm)
                {
                    await stkinnerLayout.FadeTo(0.2);
                    ViewModel.IsLoading = true;
                    bool result = await ViewModel.UpdateTasks();
                    // On success the page is popped before the flags below are reset.
                    if (result) await PopAsync(false);
                    else await DisplayAlert("Alert!", string.IsNullOrEmpty(ViewModel.SaveMessage) ? "The Daily Task list could not be saved." : ViewModel.SaveMessage, "Ok");
                }
                // Runs after a successful save, a failed save or a declined confirmation,
                // restoring the flags and full opacity.
                ViewModel.IsBusy = false;
                ViewModel.IsLoading = false;
                await stkinnerLayout.FadeTo(1);                
            }
            catch (Exception ex)
            {
                ViewModel.IsBusy = false;
                ViewModel.IsLoading = false;
                ProcessExceptionMessage("DailyTaskPage", "btnSave_Clicked", ex);
            }
        }
        #endregion

        /// <summary>
        /// To load aide task list
        /// </summary>
        /// <returns></returns>
        public async Task LoadAideTask()
        {
            try
            {
                // no internet
                if (!await CheckInternet()) return;
                // logout if token is expire.
                if (await SignOutIfSessionExpired()) return;

                // stop multiple loading at the same time
                if (ViewModel.IsProcessing) return;
                // IsProcessing keeps two fetches from running together, and the list's
                // IsRefreshing binding shows the spinner meanwhile.
                ViewModel.IsProcessing = true;

                // get aide task list from server.
                var Response = (await ViewModel.FetchAideTaskList());
                // Nothing is done here on AccessGranted; any other response code goes to
                // ProcessErrorCode, which handles the error message and sign-out.
                if (Response.Code.Equals(TResponseCode.AccessGranted))
                {
                }
                else
                {
                    // service fault occure,so check error message and signout
                    await ProcessErrorCode(Response);
                }
                // Cleared on both branches, and by the catch, so a later refresh is not blocked.
                ViewModel.IsProcessing = false;
            }
            catch (Exception ex)
            {
                ViewModel.IsProcessing = false;
                ProcessExceptionMessage("DailyTaskPage", "OnLoad", ex);
            }
        }
    }
}
