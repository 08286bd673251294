/*
 * Lists the survey questions for one schedule number, lets the user answer each one Yes or No, and
 * saves the answers. The constructor stores the schedule number in the view model before anything
 * loads. The first OnAppearing fetches the questions, and every OnAppearing rebuilds the bound
 * list. Tapping a row asks Yes/No. When the answer differs from ExpectedInput, a reason page is
 * opened that shares this page's ViewModel. Row taps and reason edits set IsSurevyAnswerSaveAlert,
 * which Cancel checks before offering to save. ViewModel.IsBusy guards every action, and most
 * actions also need internet and an unexpired session.
 */
using DraveTo.Core.Models.DataModels;
using DraveTo.Core.Utility;
using DraveTo.Core.ViewModels;
using DraveTo.Forms.CustomControls;
using DraveTo.Forms.Helpers;
using DraveTo.Forms.Views;
using DraveTo.Forms.Views.Schedules;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DraveTo.Views.Schedules
{
    public class SurveryQuestionPage : BasePage<DmasSurveyQuestionViewModel>
    {
        /// <summary>
        /// Kept as a field so OnAppearing can hide Save in read mode after Initialize has created
        /// it.
        /// </summary>
        private Button btnsave;
        private Button btncancel = null;
        /// <summary>
        /// SCHEDULE_NO is set before Initialize and before any load, so the fetch in OnAppearing
        /// can use it. The base page's toolbar items are cleared because this page supplies its own
        /// Save button at the bottom.
        /// </summary>
        public SurveryQuestionPage(int ScheduleNo)
        {
            try
            {
                Title = "Survey Questions";

                //Set ScheduleNO to Connect it with SurveyQuestion
                ViewModel.SCHEDULE_NO = ScheduleNo;
                
                //To Remove toolbar default save button
                ToolbarItems.Clear();

                Initialize();
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("SurveryQuestionPage", "Constructor", ex);
            }
        }

        /// <summary>
        /// IsViewLoaded separates the first appearance, which fetches from the server, from later
        /// ones. Returning from the reason page raises OnAppearing again, so those later
        /// appearances only rebuild the list, and reason edits show in the rows.
        /// </summary>
        protected override async void OnAppearing()
        {
            try
            {
                base.OnAppearing();

                // implement for first time only
                if (!IsViewLoaded)
                {
                    // When Settings.Current.IS_READ is true, only Save is hidden; Cancel and row
                    // taps stay active.
                    if (Settings.Current.IS_READ == true)
                        btnsave.IsVisible = false;
                    // The fetch is awaited before GetSurevyQuestionList is called. IsViewLoaded is
                    // set only after both, so if either throws, the next appearance tries the
                    // first-load path again.
                    await LoadSurveyQuestion();
                    ViewModel.GetSurevyQuestionList();
                    IsViewLoaded = true;
                }
                else// implement in each tap on each tab
                {
                    ViewModel.GetSurevyQuestionList();
                }               

            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("SurveryQuestionPage", "OnAppearing", ex);
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        public void Initialize()
        {
            try
            {
                // RecycleElement reuses cell views across rows. Every value a row shows must
                // therefore come from a binding, and handlers must read the current item from the
                // sender's BindingContext, not from a captured variable.
                ListView SurveryQusetionList = new ListView(ListViewCachingStrategy.RecycleElement)
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HasUnevenRows = true,
                    RowHeight = 80,
                    VerticalOptions = LayoutOptions.FillAndExpand,                  
                    SeparatorVisibility=SeparatorVisibility.None
                };

                // Each row shows the question text, the FormatedAnswer below it, and a "Reason>>"
                // button whose visibility is bound to IsReasonEnable.
                SurveryQusetionList.ItemTemplate = new DataTemplate(() =>
                {
                    CalrarelLabel lblQusetion = new CalrarelLabel(NamedSize.Small)
                    {
                        LineBreakMode = LineBreakMode.WordWrap,                       
                    };

                    lblQusetion.SetBinding(Label.TextProperty, (SurveyQuestionItem vm) => vm.Question);
                    lblQusetion.VerticalOptions = LayoutOptions.StartAndExpand;
                    lblQusetion.HorizontalOptions = LayoutOptions.StartAndExpand;

                    CalrarelVerticalStackContent stacklblQusetion = new CalrarelVerticalStackContent()
                    {
                        Padding = new Thickness(5, 3, 5, 1),
                        Spacing = 2,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        BackgroundColor = Color.White
                    };
                    stacklblQusetion.Children.Add(lblQusetion);


                    CalrarelLabel lblAns = new CalrarelLabel(NamedSize.Micro, "", false, false, false)
                    {
                        HorizontalOptions = LayoutOptions.Start,
                    };
                    // FormatedAnswer is a separate property from AnswerText, which ItemTapped
                    // sets. It is shown in the theme's dark colour.
                    lblAns.SetBinding(Label.TextProperty, (SurveyQuestionItem vm) => vm.FormatedAnswer);
                    lblAns.TextColor = BrareMexColor.ThemeDarkColor.ToFormsColor();

                    CalrarelHorizontalStackContent AnswerStack = new CalrarelHorizontalStackContent()
                    {
                        Children =
                        {
                            lblAns
                        },
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        Padding = new Thickness(0, 0, 0, 0),
                        Spacing = 5
                    };

                    CalrarelButtonTransparent btnReason = new CalrarelButtonTransparent("Reason>>")
                    {
                        HorizontalOptions = LayoutOptions.End,                        
                    };
                    btnReason.TextColor = BrareMexColor.ThemeDarkColor.ToFormsColor();
                    // The reason button appears only for items whose IsReasonEnable is true.
                    // ItemTapped sets that flag when the chosen answer differs from ExpectedInput.
                    btnReason.SetBinding(VisualElement.IsVisibleProperty, (SurveyQuestionItem vm) => vm.IsReasonEnable);
                    // Every recycled cell shares this one handler, and the handler finds its row
                    // through the button's BindingContext.
                    btnReason.Clicked += btnreason_Clicked;
                    btnReason.HeightRequest = 40;
                    btnReason.WidthRequest = 100;

                    CalrarelHorizontalStackContent reasonStack = new CalrarelHorizontalStackContent()
                    {
                        Children =
                        {
                           AnswerStack,
                           btnReason,
                        },
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.StartAndExpand,
                        Padding = new Thickness(10, 0, 0, 0),

                    };
                    CalrarelHorizontalStackContent questionRowStack = new CalrarelHorizontalStackContent()
                    {
                        Children =
                        {
                            stacklblQusetion
                        },
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        VerticalOptions = LayoutOptions.StartAndExpand,
                        Padding = new Thickness(0, 0, 0, 0),
                        Spacing = 5
                    };

                    CalrarelVerticalStackContent stackCellContent = new CalrarelVerticalStackContent
                    {
                        Children =
                        {
                             questionRowStack,reasonStack
                        },
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        Padding = new Thickness(5, 5, 5, 2),
                        Spacing = 0,
                        BackgroundColor = Color.White

                    };



                    // With SeparatorVisibility set to None, this outer stack's grey bottom padding
                    // draws the gap between rows: 5 units on iOS and 3 on Android and WinPhone.
                    CalrarelHorizontalStackContent stackInnerCellRow = new CalrarelHorizontalStackContent
                    {
                        Children =
                            {
                                stackCellContent
                            },
                        Spacing = 0,

                        Padding = Device.OnPlatform(
                             iOS: new Thickness(0, 0, 0, 5),
                             Android: new Thickness(0, 0, 0, 3),
                             WinPhone: new Thickness(0, 0, 0, 3)),

                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        BackgroundColor = Color.FromHex("#F5F5F5")
                    };
                    return new ViewCell()
                    {
                        View = stackInnerCellRow,
                    };
                });

                // The binding is one-way because the page never writes back to SurveyQuestionList;
                // the view model replaces or refills it in GetSurevyQuestionList.
                SurveryQusetionList.SetBinding(ListView.ItemsSourceProperty, (DmasSurveyQuestionViewModel vm) => vm.SurveyQuestionList, BindingMode.OneWay);
                SurveryQusetionList.ItemTapped += SurveryQuestionList_ItemTapped;

                btnsave = new CalrarelButtonFixedWidth("Save", 200)
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.End
                };
                btnsave.Clicked += btnSave_Clicked;



                btncancel = new CalrarelButtonFixedWidth("Cancel", 200)
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.End
                };


                btncancel.Clicked += btnCancel_Clicked;

                CalrarelHorizontalStackContent calrarelHorizontalStackContentBtn = new CalrarelHorizontalStackContent
                {
                    Children = { btnsave,btncancel },
                    VerticalOptions = LayoutOptions.End,
                    Padding = 2,
                    BackgroundColor = Color.White
                };
                CalrarelCardView CalrarelCardSurveryQsnView = new CalrarelCardView(SurveryQusetionList);
                CalrarelVerticalStackContent innerContent = new CalrarelVerticalStackContent()
                {
                    Children =
                     {
                         CalrarelCardSurveryQsnView,new CalrarelCardView(calrarelHorizontalStackContentBtn)
                         {
                             VerticalOptions = LayoutOptions.End,
                         }
                     },
                    VerticalOptions = LayoutOptions.FillAndExpand,//for Left allignment Filland Expand
                    Padding = new Thickness(4, 4, 4, 2),
                    Spacing = 3,
                    BackgroundColor = Color.FromHex("#F5F5F5")
                };

                // Only on WinPhone is a title control inserted above the list, at index 0, so it
                // sits above both cards.
                if (Device.OS == TargetPlatform.WinPhone)
                {
                    innerContent.Children.Insert(0, new calrarelWindowTitle("Survey questions"));
                }
                Content = innerContent;
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("SurveryQuestionPage", "Initialize", ex);
            }
        }

        /// <summary>
        /// Opens the reason page for the tapped row's item, which is made SelectedItem on the
        /// shared ViewModel, so edits on that page apply to the same object. PushAsync finishes
        /// once the page is shown, not when it closes, so IsSurevyAnswerSaveAlert is set right away
        /// and IsBusy is released while the reason page is still open.
        /// </summary>
        public async void btnreason_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (await CheckInternet())
                {
                    bool signOutIfSessionExpired = await SignOutIfSessionExpired();
                    if (!signOutIfSessionExpired)
                    {
                        if (!ViewModel.IsBusy)
                        {
                            ViewModel.IsBusy = true;
                            // Uses the button's own BindingContext because recycled cells change
                            // it to whichever item the row currently shows.
                            var item = ((Button)sender).BindingContext as SurveyQuestionItem;
                            if (item != null)
                            {
                                ViewModel.SelectedItem = item;
                                var page = new SurevyQuesitonReasonPage(false);
                                page.BindingContext = ViewModel;
                                await PushAsync(page, false);
                                ViewModel.IsSurevyAnswerSaveAlert = true;
                                ViewModel.IsBusy = false;
                            }

                        }
                    }

                }
            }
            catch (Exception ex)
            {
                ViewModel.IsBusy = false;
                ProcessExceptionMessage("SurveryQuestionPage", "btnreason_Clicked", ex);
            }
        }

        /// <summary>
        /// Worked example: an item with ExpectedInput true is tapped and "No" is chosen.
        /// ActualInput becomes false, AnswerText becomes "No", IsReasonEnable becomes true, and the
        /// reason page is pushed. UpdateDmasSurevyQuestion then runs as soon as the push completes,
        /// not after the reason is entered. If "Yes" is chosen for that item instead, Reason is
        /// cleared and IsReasonEnable becomes false, so the row's reason button hides.
        /// </summary>
        async void SurveryQuestionList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                if (await CheckInternet())
                {
                    if (await SignOutIfSessionExpired() == false)
                    {
                        if (!ViewModel.IsBusy)
                        {
                            var selecteditem = (SurveyQuestionItem)e.Item;

                            if (selecteditem != null)
                            {
                                // IsBusy is set only for a non-null item. It stays set through the
                                // action sheet, any push, the update and the list reload.
                                ViewModel.IsBusy = true;
                                ViewModel.SelectedItem = selecteditem;

                                // DisplayActionSheet returns the text of the pressed button.
                                // "Cancel", or any other result such as a dismissal, falls to the
                                // cases that only clear the selection.
                                var choice = await DisplayActionSheet(selecteditem.Question, "Cancel", null, "Yes", "No");
                                switch (choice)
                                {
                                    case "Yes":
                                        ViewModel.SelectedItem.ActualInput = true;
                                        // IsReasonFilled is set true on Yes and false on No,
                                        // whatever ExpectedInput is. Only IsReasonEnable and the
                                        // reason page depend on the match with ExpectedInput.
                                        ViewModel.SelectedItem.IsReasonFilled = true;
                                        ViewModel.SelectedItem.AnswerText = "Yes";
                                        if (!selecteditem.ExpectedInput)
                                        {
                                            ViewModel.SelectedItem.IsReasonEnable = true;
                                            var reasonpage = new SurevyQuesitonReasonPage(false);
                                            reasonpage.BindingContext = ViewModel;
                                            await PushAsync(reasonpage, false);
                                        }
                                        else
                                        {
                                            ViewModel.SelectedItem.Reason = "";
                                            ViewModel.SelectedItem.IsReasonEnable = false;
                                        }
                                        // Writes the SelectedItem changes back through the view
                                        // model, then marks the answers unsaved so Cancel will
                                        // prompt.
                                        await ViewModel.UpdateDmasSurevyQuestion();
                                        ViewModel.IsSurevyAnswerSaveAlert = true;

                                        break;
                                    case "No":

                                        ViewModel.SelectedItem.ActualInput = false;
                                        ViewModel.SelectedItem.IsReasonFilled = false;
                                        ViewModel.SelectedItem.AnswerText = "No";
                                        if (selecteditem.ExpectedInput)
                                        {
                                            var reasonpage = new SurevyQuesitonReasonPage(false);
                                            reasonpage.BindingContext = ViewModel;
                                            ViewModel.SelectedItem.IsReasonEnable = true;
                                            await PushAsync(reasonpage, false);
                                        }
                                        else
                                        {
                                            ViewModel.SelectedItem.Reason = "";
                                            ViewModel.SelectedItem.IsReasonEnable = false;
                                        }
                                        await ViewModel.UpdateDmasSurevyQuestion();
                                        ViewModel.IsSurevyAnswerSaveAlert = true;
                                        break;
                                    case "Cancel":
                                        (sender as ListView).SelectedItem = null;
                                        break;
                                    default:
                                        (sender as ListView).SelectedItem = null;
                                        break;
                                }
                            }
                            ((ListView)sender).SelectedItem = null;
                            // Rebuilds the list after every tap, including a cancelled one, so
                            // recycled rows pick up the new answer and reason visibility. IsBusy
                            // is released only after the rebuild.
                            await ViewModel.GetSurevyQuestionList();
                            ViewModel.IsBusy = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ViewModel.IsBusy = false;
                ProcessExceptionMessage("SurveryQuestionPage", "SurveryQuestionList_ItemTapped", ex);
            }
        }

        /// <summary>
        /// Fetches the questions for SCHEDULE_NO. The fetch is skipped without any message when
        /// there is no internet, the session has expired, or IsBusy is already set. A failure
        /// clears IsBusy and is reported under the tag "LoadSchedules".
        /// </summary>
        public async Task LoadSurveyQuestion()
        {
            try
            {
                if (await CheckInternet())
                {
                    bool signOutIfSessionExpired = await SignOutIfSessionExpired();
                    if (!signOutIfSessionExpired)
                    {
                        if (!ViewModel.IsBusy)
                        {
                            ViewModel.IsBusy = true;
                            await ViewModel.GetSurveyQuestionAsync();
                            ViewModel.IsBusy = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ViewModel.IsBusy = false;
                ProcessExceptionMessage("SurveryQuestionPage", "LoadSchedules", ex);
            }
        }

        /// <summary>
        /// Cancel runs without the internet or session checks. If answers were changed since the
        /// last save, the user picks Save or Cancel. Save runs the same update, reason check and
        /// save as btnSave_Clicked, and pops the page only when the save succeeds. Choosing Cancel
        /// pops the page without saving.
        /// </summary>
        public async void btnCancel_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (!ViewModel.IsBusy)
                {
                    ViewModel.IsBusy = true;
                    if (ViewModel.IsSurevyAnswerSaveAlert == true)
                    {
                        var confirm = await DisplayAlert("Warning!", "You have not saved recently changed Answer.Do you want to Save?", "Save", "Cancel");
                        if (confirm)
                        {
                            await ViewModel.UpdateDmasSurevyQuestion();
                            // A true result from GetReasonInfo stops the save with the
                            // blank-reason alert. IsBusy is cleared so the user can fix the reason
                            // and try again.
                            if (await ViewModel.GetReasonInfo() == true)
                            {
                                await DisplayAlert("Alert!", "Reason can not be balnk.", "Ok");
                                ViewModel.IsBusy = false;
                                return;
                            }
                            bool result = await ViewModel.SaveDmasSurevyAnswerAsync();
                            if (result)
                            {
                                // On success, the shared IS_REFRESH_REQUIRED setting is set and
                                // the questions are reloaded before the page pops without
                                // animation. IsBusy is not reset on this path before returning.
                                Settings.Current.IS_REFRESH_REQUIRED = true;
                                await LoadSurveyQuestion();
                                await PopAsync(false);
                                return;
                            }
                            // A failed save keeps the page open with its answers, shows the alert
                            // and releases IsBusy.
                            await DisplayAlert("Alert!", "The Survey answers could not be saved.", "Ok");
                            ViewModel.IsBusy = false;
                            return;
                        }
                        else
                        {
                            await PopAsync(false);
                            ViewModel.IsBusy = false;
                            return;
                        }
                    }
                    await PopAsync(false);
                    ViewModel.IsBusy = false;
                }
            }
            catch (Exception ex)
            {
                ViewModel.IsBusy = false;
                ProcessExceptionMessage("SurveryQuestionPage", "btnCancel_Clicked", ex);
            }

        }

        /// <summary>
        /// Save updates the selected item, blocks on a missing reason, and saves all answers. On
        /// success it reloads the questions, sets IS_REFRESH_REQUIRED and pops through
        /// Navigation.PopAsync with animation, unlike the unanimated PopAsync(false) used
        /// elsewhere. On failure it shows an alert and stays. IsBusy is cleared on both outcomes.
        /// </summary>
        public async void btnSave_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (await CheckInternet())
                {
                    if (await SignOutIfSessionExpired() == false)
                    {
                        if (!ViewModel.IsBusy)
                        {
                            ViewModel.IsBusy = true;
                            // UpdateDmasSurevyQuestion runs first so the latest SelectedItem edits
                            // are in place before GetReasonInfo checks the reasons and
                            // SaveDmasSurevyAnswerAsync runs.
                            await ViewModel.UpdateDmasSurevyQuestion();

                            if (await ViewModel.GetReasonInfo() == true)
                            {
                                await DisplayAlert("Alert!", "Reason can not be balnk.", "Ok");
                                ViewModel.IsBusy = false;
                                return;
                            }
                            bool result = await ViewModel.SaveDmasSurevyAnswerAsync();
                            if (result)
                            {
                                await LoadSurveyQuestion();
                                Settings.Current.IS_REFRESH_REQUIRED = true;
                                await Navigation.PopAsync();
                            }
                            else await DisplayAlert("Alert!", "The Survey answers could not be saved.", "Ok");
                            ViewModel.IsBusy = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ViewModel.IsBusy = false;
                ProcessExceptionMessage("SurveryQuestionPage", "btnSave_Clicked", ex);
            }
        }
    }
}
