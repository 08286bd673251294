/*
 * Shows the screening questions for one schedule, lets the user answer each one Yes or No from an
 * action sheet, and saves the answers through the view model. The constructor builds the layout
 * once. On the first appearance the page loads the questions and then builds the bound list; later
 * appearances only rebuild the list. An answer that differs from the item's ExpectedInput opens a
 * reason page that shares this page's view model. Each tap and button handler checks the view
 * model's IsBusy flag so actions can't overlap, and IsCOIVDAnswerSaveAlert marks unsaved changes
 * so Cancel asks before leaving.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

using DraveTo.Core.Infras;
using DraveTo.Core.Utility;
using DraveTo.Core.ViewModels;
using DraveTo.Core.Models.DataModels;
using DraveTo.Forms.CustomControls;
using DraveTo.Forms.Helpers;
using DraveTo.Forms.Views.Schedules;
using DraveTo.Core.Models.JSON;

namespace DraveTo.Views.Schedules
{
    /// <summary>
    /// ViewModel is handed by reference to each SurevyQuesitonReasonPage pushed from here, so that
    /// page works on the same CovidSelectedItem this page sets.
    /// </summary>
    public class CovidQuestionPage : Forms.Views.BasePage<Core.ViewModels.DmasSurveyQuestionViewModel>
    {
        #region Fields
        /// <summary>
        /// Both buttons are created in Initialize. btnsave is a field because OnAppearing hides it
        /// later, after construction.
        /// </summary>
        private Button btnsave, btncancel = null;
        #endregion Fields

        #region Properties
        /// <summary>
        /// When false, tapping a question only shows an alert that changes aren't allowed after
        /// check-in, and Save is built disabled.
        /// </summary>
        public bool IschkeinNotdone { get; set; }
        #endregion Properties

        #region Constructors
        /// <summary>
        /// The flag must be assigned before Initialize runs, because Initialize reads it to set
        /// btnsave.IsEnabled. In the other order, Save would always start disabled.
        /// </summary>
        public CovidQuestionPage(int ScheduleNo, bool ischkinNotdone)
        {
            try
            {
                this.Title = "Screening Questions";
                ViewModel.SCHEDULE_NO = ScheduleNo;
                this.IschkeinNotdone = ischkinNotdone;

                // Leaves the Save and Cancel buttons built in Initialize as the page's only
                // actions.
                this.ToolbarItems.Clear();

                Initialize();
            }
            catch (Exception ex)
            {
                // Exceptions are reported rather than rethrown, so a failure here can leave the
                // page without content.
                ProcessExceptionMessage(nameof(CovidQuestionPage), "Constructor", ex);
            }
        }
        #endregion Constructors


        #region AppearingDisappearingOverrides
        /// <summary>
        /// IsViewLoaded keeps the load-from-source step to the first appearance. Coming back from
        /// the reason page lands in the else branch, which only rebuilds the list.
        /// </summary>
        protected async override void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                if (!IsViewLoaded)
                {
                    // IS_READ hides Save completely. This is separate from IschkeinNotdone, which
                    // only disables it.
                    if (Settings.Current.IS_READ)
                        btnsave.IsVisible = false;
                    // Awaited so GetCOVIDQuestionList runs only after the load returns. The load
                    // itself returns early, without loading, when offline, when the session has
                    // expired or when IsBusy is already set.
                    await LoadCOIVDQuestion();
                    ViewModel.GetCOVIDQuestionList();
                    IsViewLoaded = true;
                }
                else
                {
                    // Rebuilds the list so answers and reasons changed on the reason page show up
                    // in the cells.
                    ViewModel.GetCOVIDQuestionList();
                }
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage(nameof(CovidQuestionPage), "OnAppearing", ex);
            }

        }

        /// <summary>
        /// Only calls the base; nothing is released or unsubscribed here.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
        #endregion AppearingDisappearingOverrides

        #region Methods
        /// <summary>
        /// Runs from the constructor, before any data exists. It builds the message label, the
        /// question list with its cell template and the Save/Cancel bar, then sets Content. Rows
        /// appear later through the ItemsSource binding.
        /// </summary>
        public void Initialize()
        {
            try
            {
                var labelinformative = new CalrarelLabel(NamedSize.Medium, "", false, false, true, Core.Infras.Align.Left) { FontSize = 15 };
                // The message is read from Settings once, when the page is built.
                labelinformative.Text = Settings.Current.COIVD19ScreeningMSg;
                labelinformative.LineBreakMode = LineBreakMode.WordWrap;
                labelinformative.HorizontalOptions = LayoutOptions.CenterAndExpand;

                // RecycleElement reuses cell views across items, so everything in a cell comes
                // from bindings. The Reason handler reads its item from BindingContext at click
                // time for the same reason.
                ListView surveyList = new ListView(ListViewCachingStrategy.RecycleElement);
                surveyList.HorizontalOptions = LayoutOptions.FillAndExpand;
                surveyList.HasUnevenRows = true;
                surveyList.RowHeight = 80;
                surveyList.VerticalOptions = LayoutOptions.FillAndExpand;
                surveyList.SeparatorVisibility = SeparatorVisibility.None;
                // Each cell stacks the bound question text over a row that holds the formatted
                // answer on the left and the Reason button on the right.
                surveyList.ItemTemplate = new DataTemplate(() =>
                {
                    var ques = new CalrarelLabel(NamedSize.Small, "", false, false, true, Core.Infras.Align.Left);
                    ques.LineBreakMode = LineBreakMode.WordWrap;
                    ques.SetBinding(Label.TextProperty, nameof(COVIDQuestionItem.Question));
                    ques.VerticalOptions = LayoutOptions.StartAndExpand;
                    ques.HorizontalOptions = LayoutOptions.StartAndExpand;

                    var stkCentral = new CalrarelVerticalStackContent();
                    stkCentral.Padding = new Thickness(5, 3, 5, 1);
                    stkCentral.Spacing = 2;
                    stkCentral.HorizontalOptions = LayoutOptions.FillAndExpand;
                    stkCentral.VerticalOptions = LayoutOptions.CenterAndExpand;
                    stkCentral.BackgroundColor = Color.White;
                    stkCentral.Children.Add(ques);


                    var Answer = new CalrarelLabel(NamedSize.Micro, "", false, false, false, Core.Infras.Align.Left);
                    Answer.HorizontalOptions = LayoutOptions.Start;
                    Answer.SetBinding(Label.TextProperty, nameof(COVIDQuestionItem.FormatedAnswer));
                    Answer.TextColor = BrareMexColor.ThemeDarkColor.ToFormsColor();

                    var stkAnswerLabel = new CalrarelHorizontalStackContent(Answer);
                    stkAnswerLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
                    stkAnswerLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
                    stkAnswerLabel.Padding = new Thickness(0);
                    stkAnswerLabel.Spacing = 5;

                    // Shown only when the item's IsReasonEnable is true. The tap handler sets it
                    // when the chosen answer differs from ExpectedInput.
                    var Reason = new CalrarelButtonTransparent("Reason>>");
                    Reason.HorizontalOptions = LayoutOptions.End;
                    Reason.TextColor = BrareMexColor.ThemeDarkColor.ToFormsColor();
                    Reason.SetBinding(VisualElement.IsVisibleProperty, nameof(COVIDQuestionItem.IsReasonEnable));
                    // Attached once per created cell view. With recycling, that one handler serves
                    // whatever item the cell currently shows.
                    Reason.Clicked += btnreason_Clicked;
                    Reason.HeightRequest = 40;
                    Reason.WidthRequest = 100;

                    var stkAnswerRow = new CalrarelHorizontalStackContent(stkAnswerLabel,Reason);
                    stkAnswerRow.HorizontalOptions = LayoutOptions.FillAndExpand;
                    stkAnswerRow.VerticalOptions = LayoutOptions.StartAndExpand;
                    stkAnswerRow.Padding = new Thickness(10, 0, 0, 0);

                    var outerStackt = new CalrarelHorizontalStackContent(stkCentral);
                    outerStackt.HorizontalOptions = LayoutOptions.StartAndExpand;
                    outerStackt.VerticalOptions = LayoutOptions.StartAndExpand;
                    outerStackt.Padding = new Thickness(0);
                    outerStackt.Spacing = 5;

                    var stkCellContent = new CalrarelVerticalStackContent(outerStackt, stkAnswerRow);
                    stkCellContent.HorizontalOptions = LayoutOptions.FillAndExpand;
                    stkCellContent.VerticalOptions = LayoutOptions.FillAndExpand;
                    stkCellContent.Padding = new Thickness(5, 5, 5, 2);
                    stkCellContent.Spacing = 0;
                    stkCellContent.BackgroundColor = Color.White;

                    var stkCellRow = new CalrarelHorizontalStackContent(stkCellContent);
                    stkCellRow.Spacing = 0;
                    // OnPlatform takes the iOS, Android and Windows Phone values in that order, so
                    // bottom padding is 5 on iOS and 3 elsewhere. That gap lets the #F5F5F5
                    // background show between the white cells as a divider, because
                    // SeparatorVisibility is None.
                    stkCellRow.Padding = Device.OnPlatform(new Thickness(0, 0, 0, 5), new Thickness(0, 0, 0, 3), new Thickness(0, 0, 0, 3));
                    stkCellRow.HorizontalOptions = LayoutOptions.FillAndExpand;
                    stkCellRow.VerticalOptions = LayoutOptions.FillAndExpand;
                    stkCellRow.BackgroundColor = Color.FromHex("#F5F5F5");

                    return new ViewCell { View = stkCellRow };
                });
                // Binds the list to COVIDQuestionList on the view model, which
                // GetCOVIDQuestionList refreshes.
                surveyList.SetBinding(ListView.ItemsSourceProperty, path: nameof(DmasSurveyQuestionViewModel.COVIDQuestionList),mode:BindingMode.TwoWay);
                surveyList.ItemTapped += SurveryQuestionList_ItemTapped;

                btnsave = new CalrarelButtonFixedWidth("Save", 200);
                btnsave.HorizontalOptions = LayoutOptions.StartAndExpand;
                btnsave.VerticalOptions = LayoutOptions.End;
                // IschkeinNotdone is already set here because the constructor assigns it before
                // calling Initialize.
                btnsave.IsEnabled = this.IschkeinNotdone;
                btnsave.Clicked += this.btnSave_Clicked;

                btncancel = new CalrarelButtonFixedWidth("Cancel", 200);
                btncancel.HorizontalOptions = LayoutOptions.CenterAndExpand;
                btncancel.VerticalOptions = LayoutOptions.End;
                btncancel.Clicked += this.btnCancel_Clicked;

                var stkButtonLayout = new CalrarelHorizontalStackContent(this.btnsave,this.btncancel);
                stkButtonLayout.Padding = new Thickness(2);
                stkButtonLayout.VerticalOptions = LayoutOptions.End;
                stkButtonLayout.BackgroundColor = Color.White;

                var cardSurveyList = new CalrarelCardView(surveyList);
                var stkInnerLayout = new CalrarelVerticalStackContent(labelinformative,cardSurveyList, new CalrarelCardView(stkButtonLayout) {VerticalOptions=LayoutOptions.End});
                stkInnerLayout.VerticalOptions = LayoutOptions.FillAndExpand;
                stkInnerLayout.Padding = new Thickness(4, 4, 4, 2);
                stkInnerLayout.Spacing = 3;
                stkInnerLayout.BackgroundColor = Color.FromHex("#F5F5F5");

                // Windows Phone gets an extra title bar inserted at the top of the layout.
                if (Device.OS == TargetPlatform.WinPhone)
                {
                    stkInnerLayout.Children.Insert(0, new calrarelWindowTitle("Survey questions"));
                }

                this.Content = stkInnerLayout;
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage(nameof(CovidQuestionPage), "Initialize", ex);
            }
        }

        /// <summary>
        /// Opens the reason page for the row whose Reason button was tapped and marks the answers
        /// as changed. PushAsync completes once the page is shown, not when the user leaves it, so
        /// the flag is set right after navigation.
        /// </summary>
        public async void btnreason_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (!await CheckInternet()) return;
                if (await SignOutIfSessionExpired()) return;
                if (ViewModel.IsBusy) return;
                ViewModel.IsBusy = true;
                // The ListView sets each cell's BindingContext, and the button inherits it, so
                // this is the row's COVIDQuestionItem.
                COVIDQuestionItem selected = ((Button)sender).BindingContext as COVIDQuestionItem;
                if (selected == null) return;
                ViewModel.CovidSelectedItem = selected;
                SurevyQuesitonReasonPage SurveyQuestionReasonPage = new SurevyQuesitonReasonPage(true);
                SurveyQuestionReasonPage.BindingContext = ViewModel;
                await PushAsync(SurveyQuestionReasonPage, false);
                ViewModel.IsCOIVDAnswerSaveAlert = true;
                ViewModel.IsBusy = false;
            }
            catch (Exception ex)
            {
                ViewModel.IsBusy = false;
                ProcessExceptionMessage(nameof(CovidQuestionPage), "btnreason_Clicked", ex);
            }
        }

        /// <summary>
        /// Records a Yes or No for the tapped question on CovidSelectedItem. When the answer
        /// matches ExpectedInput, the reason is cleared and hidden. When it differs, IsReasonEnable
        /// is set and the reason page opens. For example, with ExpectedInput false, picking Yes
        /// sets ActualInput true and AnswerText "Yes", then pushes the reason page. In both cases
        /// UpdateCOVIDQuestion runs and IsCOIVDAnswerSaveAlert marks the change.
        /// </summary>
        private async void SurveryQuestionList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                if (!await CheckInternet()) return;
                if (await SignOutIfSessionExpired()) return;
                if (ViewModel.IsBusy) return;
                if (IschkeinNotdone)
                {
                    var selecteditem = (COVIDQuestionItem)e.Item;

                    if (selecteditem != null)
                    {
                        ViewModel.IsBusy = true;
                        ViewModel.CovidSelectedItem = selecteditem;
                        // DisplayActionSheet returns the text of the chosen button. "Cancel" and
                        // any other value only clear the selection.
                        var choice = await DisplayActionSheet(selecteditem.Question, "Cancel", null, new[] { "Yes", "No" });
                        switch (choice)
                        {
                            case "Yes":
                                {
                                    ViewModel.CovidSelectedItem.ActualInput = true;
                                    ViewModel.CovidSelectedItem.IsReasonFilled = true;
                                    ViewModel.CovidSelectedItem.AnswerText = "Yes";

                                    if (selecteditem.ExpectedInput)
                                    {
                                        ViewModel.CovidSelectedItem.Reason = "";
                                        ViewModel.CovidSelectedItem.IsReasonEnable = false;
                                        await ViewModel.UpdateCOVIDQuestion();
                                        ViewModel.IsCOIVDAnswerSaveAlert = true;
                                    }
                                    else
                                    {
                                        ViewModel.CovidSelectedItem.IsReasonEnable = true;
                                        SurevyQuesitonReasonPage SurveyQuestionReasonPage = new SurevyQuesitonReasonPage(true);
                                        SurveyQuestionReasonPage.BindingContext = ViewModel;
                                        await PushAsync(SurveyQuestionReasonPage, false);
                                        // This runs as soon as the reason page is shown, before
                                        // the user enters a reason, because the push does not wait
                                        // for that page to close.
                                        await ViewModel.UpdateCOVIDQuestion();
                                        ViewModel.IsCOIVDAnswerSaveAlert = true;
                                    }
                                }
                                break;
                            case "No":
                                {
                                    ViewModel.CovidSelectedItem.ActualInput = false;
                                    ViewModel.CovidSelectedItem.IsReasonFilled = false;
                                    ViewModel.CovidSelectedItem.AnswerText = "No";
                                    if (!selecteditem.ExpectedInput)
                                    {
                                        ViewModel.CovidSelectedItem.Reason = "";
                                        ViewModel.CovidSelectedItem.IsReasonEnable = false;
                                        await ViewModel.UpdateCOVIDQuestion();
                                        ViewModel.IsCOIVDAnswerSaveAlert = true;
                                    }
                                    else
                                    {
                                        SurevyQuesitonReasonPage SurveyQuestionReasonPage = new SurevyQuesitonReasonPage(true);
                                        SurveyQuestionReasonPage.BindingContext = ViewModel;
                                        ViewModel.CovidSelectedItem.IsReasonEnable = true;
                                        await PushAsync(SurveyQuestionReasonPage, false);
                                        await ViewModel.UpdateCOVIDQuestion();
                                        ViewModel.IsCOIVDAnswerSaveAlert = true;
                                    }
                                }
                                break;

                            case "Cancel":
                                {
                                    (sender as ListView).SelectedItem = null;
                                }
                                break;
                            default:
                                {
                                    (sender as ListView).SelectedItem = null;
                                }
                                break;
                        }
                    }
                    ((ListView)sender).SelectedItem = null;
                    // Reloads the list so the cell shows the new FormatedAnswer and the Reason
                    // button's visibility.
                    await ViewModel.GetCOVIDQuestionList();
                    ViewModel.IsBusy = false;
                }
                else
                {
                        // IsBusy is never set on this branch, so nothing needs resetting.
                        ShowMessage("Alert!", "You can't do change as checkin is done.");
                }
            
            }
            catch (Exception ex)
            {
                ViewModel.IsBusy = false;
                ProcessExceptionMessage(nameof(CovidQuestionPage), "CovidQuestionPage_ItemTapped", ex);
            }
        }

        #region ApiMethods
        /// <summary>
        /// Wraps GetCOIVDQuestionAsync in the internet, session and IsBusy checks. It sets IsBusy
        /// while loading and clears it afterwards or on error.
        /// </summary>
        public async Task LoadCOIVDQuestion()
        {
            try
            {
                if (!await CheckInternet()) return;
                if (await SignOutIfSessionExpired()) return;
                if (ViewModel.IsBusy) return;

                ViewModel.IsBusy = true;
                await ViewModel.GetCOIVDQuestionAsync();
                ViewModel.IsBusy = false;
            }
            catch (Exception ex)
            {
                ViewModel.IsBusy = false;
                ProcessExceptionMessage(nameof(CovidQuestionPage), "LoadSchedules", ex);
            }
        }

        /// <summary>
        /// With no unsaved changes, Cancel simply pops the page. With IsCOIVDAnswerSaveAlert set,
        /// it asks first. Save commits the current edit, stops if a reason is blank, otherwise
        /// saves, sets IS_REFRESH_REQUIRED, reloads and pops. Cancel pops without saving.
        /// </summary>
        public async void btnCancel_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (ViewModel.IsBusy) return;
                ViewModel.IsBusy = true;
                if (ViewModel.IsCOIVDAnswerSaveAlert)
                {
                    var confirm = await DisplayAlert("Warning!", "You have not saved recently changed Answer.Do you want to Save?", "Save", "Cancel");
                    if (confirm)
                    {
                        // save first & navigate
                        await ViewModel.UpdateCOVIDQuestion();
                        // A true result means a required reason is blank. The alert is shown,
                        // IsBusy is cleared and the page stays open.
                        if(await ViewModel.GetCovidReasonInfo())
                        {
                            await DisplayAlert("Alert!", "Reason can not be balnk.", "Ok");
                            ViewModel.IsBusy = false;
                            return;
                        }
                        JUpdateCOVIDQuestionResponse result = await ViewModel.SaveCOVIDQUestionAnswerAsync();
                        // A non-blank MessageDesc is only shown to the user. Both branches then
                        // flag a refresh, reload and pop.
                        if (!string.IsNullOrWhiteSpace(result.MessageDesc))
                        {
                            await DisplayAlert("Alert!", result.MessageDesc, "Ok");
                            // Set before popping, so it is already true when the page below
                            // reappears.
                            Settings.Current.IS_REFRESH_REQUIRED = true;
                            await LoadCOIVDQuestion();
                            await PopAsync(false);
                            return;
                        }
                        else
                        {
                            Settings.Current.IS_REFRESH_REQUIRED = true;
                            await LoadCOIVDQuestion();
                            await PopAsync(false);
                            return;
                        }
                    }
                    else
                    {
                        // cancel discard changes & navigate back
                        await PopAsync(false);
                     
                        ViewModel.IsBusy = false;
                        return;
                    }
                }
                await PopAsync(false);
                ViewModel.IsBusy = false;
            }
            catch (Exception ex)
            {
                ViewModel.IsBusy = false;
                ProcessExceptionMessage(nameof(CovidQuestionPage), "btnCancel_Clicked", ex);

            }
        }

        /// <summary>
        /// Commits the current edit, refuses to save until every question is answered, then calls
        /// SaveCOVIDQUestionAnswerAsync. It shows any returned MessageDesc, sets
        /// IS_REFRESH_REQUIRED and pops.
        /// </summary>
        public async void btnSave_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (!await CheckInternet()) return;
                if (await SignOutIfSessionExpired()) return;
                if (ViewModel.IsBusy) return;
                ViewModel.IsBusy = true;
                await ViewModel.UpdateCOVIDQuestion();
              
                // With unanswered questions, the alert is shown, IsBusy is cleared and the page
                // stays open for more answers.
                if (!await ViewModel.IsAllQuestionAnswered())
                {
                    await base.DisplayAlert("Alert!", "Please answer all the screening question(s).", "Ok");
                    ViewModel.IsBusy = false;
                    return;
                }
                JUpdateCOVIDQuestionResponse result = await ViewModel.SaveCOVIDQUestionAnswerAsync();
                // The two branches differ only in the alert; the reload, refresh flag and pop are
                // the same.
                if (!string.IsNullOrWhiteSpace(result.MessageDesc))
                {
                    await base.DisplayAlert("Alert", result.MessageDesc, "Ok");
                    await LoadCOIVDQuestion();
                    Settings.Current.IS_REFRESH_REQUIRED = true;
                    await this.Navigation.PopAsync();
                }
                else
                {
                    await LoadCOIVDQuestion();
                    Settings.Current.IS_REFRESH_REQUIRED = true;
                    await this.Navigation.PopAsync();
                }
                ViewModel.IsBusy = false;
            }
            catch (Exception ex)
            {
                ViewModel.IsBusy = false;
                ProcessExceptionMessage(nameof(CovidQuestionPage), "btnSave_Clicked", ex);
            }
        }
        #endregion ApiMethods
        #endregion Methods
    }
}
