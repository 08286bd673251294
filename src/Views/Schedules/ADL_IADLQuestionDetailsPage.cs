/*
 * Shows one activities-of-daily-living question with Yes and No answer frames, an optional reason
 * editor and a Done button, all bound to the view model's SelectedAdl. The chosen answer is held
 * in Adl_values as 1 for Yes, 2 for No or 0 for none; OnAppearing seeds it from the saved value
 * and AnswerFrame_Tapped changes it as the user taps. btnDone_Clicked asks for confirmation, then
 * calls ClearOlderData to reset the other questions of the same section, copies Adl_values into
 * SelectedAdl and leaves the page. Only one question per section therefore keeps an answer after
 * Done.
 */
using DraveTo.Core.Models.DataModels;
using DraveTo.Core.Utility;
using DraveTo.Core.ViewModels;
using DraveTo.Core.Infras;
using DraveTo.Forms.CustomControls;
using DraveTo.Forms.Helpers;
using DraveTo.Forms.Views;
using System;
using System.Linq;
using Xamarin.Forms;

namespace DraveTo.Views.Schedules
{ 
    public class ADL_IADLQuestionDetailsPage : BaseView
    {
        /// <summary>
        /// This is null when BindingContext is not an ADLIADLViewModel, and every handler below
        /// dereferences it, so the binding context must be set before the page appears or is
        /// tapped.
        /// </summary>
        public  ADLIADLViewModel ViewModel => BindingContext as ADLIADLViewModel;
       
        Frame frameyes, frameno = null;
        Label lblYes, lblNo,lblreaosnmaxlength = null;
        /// <summary>
        /// The pending answer code: 1 is Yes, 2 is No and 0 is unanswered. It reaches
        /// SelectedAdl.ADL_IADL_VALUES only on a confirmed Done, or as 0 in the default tap branch.
        /// </summary>
        int Adl_values = 0;
        Editor editreason = null;
        StackLayout stkreason = null;
        Button btndone = null;

        /// <summary>
        /// A failure while building the UI is passed to ProcessExceptionMessage instead of being
        /// thrown, so the page can still be pushed with partial or empty content.
        /// </summary>
        public ADL_IADLQuestionDetailsPage()
        {
            try
            {
                Title = "Question Details";
                ToolbarItems.Clear();
                Initialize();
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("ADL_IADLQuestionDetailsPage", "Constructor", ex);
            }
        }
        
        protected async override void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                // Stops before touching the view model when the session has ended and the user is
                // being signed out.
                if (await SignOutIfSessionExpired()) return;

                // Starting from the saved value keeps the confirmation text right. Done stays
                // disabled until Yes or No is tapped, so the user cannot confirm an unchanged
                // answer.
                Adl_values = ViewModel.SelectedAdl.ADL_IADL_VALUES;
                btndone.IsEnabled = false;
                Settings.Current.BACK_TO_EXIT = false;

            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("ADL_IADLQuestionDetailsPage", "OnAppearing", ex);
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
                ProcessExceptionMessage("ADL_IADLQuestionDetailsPage", "OnAppearing", ex);
            }
        }

        public void Initialize()
        {
            try
            {
                var lblquestion = new LableSection();
                // The question text comes from the bound SelectedAdl, so it needs the binding
                // context and shows nothing until that is set.
                lblquestion.SetBinding<ADLIADLViewModel>(LableSection.TextProperty, vm => vm.SelectedAdl.QUSETION_DESC);
                lblquestion.VerticalOptions = LayoutOptions.Start;
                lblquestion.BackgroundColor = Color.White;

                lblYes = new CalrarelLabel(NamedSize.Small, "Yes", false, true, false, Align.Left);
                lblYes.VerticalOptions = LayoutOptions.CenterAndExpand;
                lblYes.HorizontalOptions = LayoutOptions.CenterAndExpand;

                frameyes = GetFrameView(lblYes);
                var contentyes = GetContentView(frameyes);

                // The converters map the IS_YES_SELECTED flag to colours, so the first render
                // reflects the saved answer. AnswerFrame_Tapped then sets these same colours
                // directly on each tap.
                frameyes.SetBinding<ADLIADLViewModel>(Frame.BackgroundColorProperty, vm => vm.SelectedAdl.IS_YES_SELECTED, BindingMode.TwoWay, new ADL_IADLBorderColor());
                lblYes.SetBinding<ADLIADLViewModel>(Label.TextColorProperty, vm => vm.SelectedAdl.IS_YES_SELECTED, BindingMode.TwoWay, new ADL_IADLTextColor());

                TapGestureRecognizer tgryes = new TapGestureRecognizer();
                frameyes.GestureRecognizers.Add(tgryes);
                // Both frames share AnswerFrame_Tapped, and this string is the only thing that
                // tells the handler which frame was tapped.
                tgryes.CommandParameter = "YES_ENABLE";
                tgryes.Tapped += AnswerFrame_Tapped;
                
                lblNo = new CalrarelLabel(NamedSize.Small, "No", false, true, false, Align.Left);
                lblNo.VerticalOptions = LayoutOptions.CenterAndExpand;
                lblNo.HorizontalOptions = LayoutOptions.CenterAndExpand;

                frameno = GetFrameView(lblNo);
                var contentno = GetContentView(frameno);

                frameno.SetBinding<ADLIADLViewModel>(Frame.BackgroundColorProperty, vm => vm.SelectedAdl.IS_NO_SELECTED, BindingMode.TwoWay, new ADL_IADLBorderColor());
                lblNo.SetBinding<ADLIADLViewModel>(Label.TextColorProperty, vm => vm.SelectedAdl.IS_NO_SELECTED, BindingMode.TwoWay, new ADL_IADLTextColor());

                TapGestureRecognizer tgrno = new TapGestureRecognizer();
                frameno.GestureRecognizers.Add(tgrno);
                tgrno.CommandParameter = "NO_ENABLE";
                tgrno.Tapped += AnswerFrame_Tapped;


                var stkYes = new CalrarelHorizontalStackContent(contentyes)
                {
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Spacing = 0
                };
                var stkNo = new CalrarelHorizontalStackContent(contentno)
                {
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Spacing = 0
                };

                var stackcardview = new CalrarelHorizontalStackContent(stkYes, stkNo)
                {
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Padding = new Thickness(5)
                };

                // The text is bound to SelectedAdl.COMMENTS, so typed reasons land on the model at
                // once rather than on Done. Choosing No and confirming clears them again.
                editreason = new CalrarelEditor("", 120, 500);
                editreason.VerticalOptions = LayoutOptions.StartAndExpand;
                editreason.BackgroundColor = Color.FromHex("#F6F6F6");
                editreason.SetBinding<ADLIADLViewModel>(Editor.TextProperty, vm => vm.SelectedAdl.COMMENTS);

                lblreaosnmaxlength = new CalrarelLabel(NamedSize.Micro, "Max length=500", false, false, true, Align.Left);
                lblreaosnmaxlength.TextColor = Color.Red;
                lblreaosnmaxlength.VerticalOptions = LayoutOptions.End;
                lblreaosnmaxlength.HorizontalOptions = LayoutOptions.End;

                stkreason = new CalrarelVerticalStackContent(new CalrarelCardView(editreason) {
                    VerticalOptions= LayoutOptions.Start,
                    OutlineColor=Color.FromHex("#DCDCDC")
                },lblreaosnmaxlength)
                {
                    VerticalOptions = LayoutOptions.Start,
                    Padding = new Thickness(5),
                    Spacing = 0
                };
                // The reason box is visible only while Yes is selected in the model. The tap
                // handler also shows or hides it directly.
                stkreason.SetBinding<ADLIADLViewModel>(VisualElement.IsVisibleProperty, vm => vm.SelectedAdl.IS_YES_SELECTED);

                btndone = new CalrarelButtonFixedWidth("Done", 200);
                btndone.HorizontalOptions = LayoutOptions.CenterAndExpand;
                btndone.VerticalOptions = LayoutOptions.End;
                btndone.Clicked += btnDone_Clicked;
                                
                var hstk = new CalrarelHorizontalStackContent(btndone)
                {
                    VerticalOptions = LayoutOptions.End,
                    Padding = new Thickness(2),
                    BackgroundColor = Color.White
                };

                var stkAnswer = new CalrarelVerticalStackContent(stackcardview, stkreason)
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(0),
                    BackgroundColor = Color.White
                };
                
                var stkActivities = new CalrarelVerticalStackContent(lblquestion,stkAnswer)
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(0),
                    BackgroundColor = Color.FromHex("#dfdfdf"),
                    Spacing = 1
                    
                };

                var scrollactivities = new CalrarelScrollView(stkActivities);

                var card_activitiestask = new CalrarelCardView(scrollactivities);
                
                // The question and answers sit in a scrollable card, with the Done bar in a
                // separate card pinned below it.
                var stkPage = new CalrarelVerticalStackContent(card_activitiestask, new CalrarelCardView(hstk) { VerticalOptions = LayoutOptions.End })
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(4, 4, 4, 2),
                    Spacing = 3,
                    BackgroundColor = Color.FromHex("#F5F5F5")
                };

                // On Windows Phone a title bar is inserted at index 0, so it appears above the
                // content.
                if (Device.OS == TargetPlatform.WinPhone)
                {
                    stkPage.Children.Insert(0, new calrarelWindowTitle("Question Details"));
                }

                Content = stkPage;
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("ADL_IADLQuestionDetailsPage", "Initialize", ex);
            }
        }

        private void AnswerFrame_Tapped(object sender, EventArgs e)
        {
            try
            {
                // This direct cast throws if the arguments are not TappedEventArgs, which the
                // catch block then handles. The null checks only stop a null argument or a missing
                // parameter.
                TappedEventArgs tap = (TappedEventArgs)e;
                if(tap== null) return;
                if (tap.Parameter == null) return;

                switch (tap.Parameter.ToString())
                {
                    case "YES_ENABLE":
                        // For example, tapping Yes sets 1, highlights Yes, greys out No, shows the
                        // reason box and enables Done. Nothing is written to the view model yet.
                        Adl_values = 1;
                        frameyes.BackgroundColor = Color.FromHex("#00A3CC");
                        lblYes.TextColor = Color.FromHex("#EBF4FA");

                        frameno.BackgroundColor = Color.FromHex("#ececec");
                        lblNo.TextColor = Color.FromHex("#cccccc");

                        stkreason.IsVisible = true;

                        frameno.BackgroundColor = Color.FromHex("#ececec");
                        lblNo.TextColor = Color.FromHex("#cccccc");
                        btndone.IsEnabled = true;

                        break;

                    case "NO_ENABLE":
                        frameno.BackgroundColor = Color.FromHex("#00A3CC");
                        lblNo.TextColor = Color.FromHex("#EBF4FA");
                        // Setting 2 here makes the Done confirmation read 'No' and causes the
                        // comments to be wiped on save.
                        Adl_values = 2;
                        frameyes.BackgroundColor = Color.FromHex("#ececec");
                        lblYes.TextColor = Color.FromHex("#cccccc");

                        stkreason.IsVisible = false;

                        frameyes.BackgroundColor = Color.FromHex("#ececec");
                        lblYes.TextColor = Color.FromHex("#cccccc");
                        btndone.IsEnabled = true;

                    break;

                    default:
                        // Unlike the Yes and No branches, this branch writes 0 to the model
                        // immediately and disables Done.
                        ViewModel.SelectedAdl.ADL_IADL_VALUES = 0;
                        Adl_values = 0;
                        frameno.BackgroundColor = Color.FromHex("#ececec");
                        lblNo.TextColor = Color.FromHex("#cccccc");

                        stkreason.IsVisible = false;

                        frameyes.BackgroundColor = Color.FromHex("#ececec");
                        lblYes.TextColor = Color.FromHex("#cccccc");
                        btndone.IsEnabled = false;
                        break;

                }
                // Clears the busy flag on every path through the handler, including the exception
                // path below.
                ViewModel.IsBusy = false;
            }
            catch (Exception ex)
            {
                ViewModel.IsBusy = false;
                ProcessExceptionMessage("ADL_IADLQuestionDetailsPage", "AnswerFrame_Tapped", ex);
            }


        }
        public async void btnDone_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The IsBusy guard lets a second tap do nothing while a save is in progress. Every
                // early return after this point resets the flag.
                if (ViewModel.IsBusy) return;
                if (await SignOutIfSessionExpired()) return;
                ViewModel.IsBusy = true;
                
                // The prompt maps the code to text: 1 gives 'Yes', 2 gives 'No' and any other
                // value gives 'NA'.
                bool confirm = await DisplayAlert("Alert!", $"You have selected '{((Adl_values == 1 ? "Yes" : (Adl_values == 2 ? "No" : "NA")))}',do u want to save.?", "Ok", "cancel");
                if (!confirm)
                {
                    ViewModel.IsBusy = false;
                    return;
                }
               
                // Resets the other questions in this section before the new value is stored. The
                // selected question is excluded by its index id, so the order here does not
                // overwrite the new answer.
                ClearOlderData();

                ViewModel.SelectedAdl.ADL_IADL_VALUES = Adl_values;
                // A No answer discards any reason typed through the bound editor.
                if (ViewModel.SelectedAdl.ADL_IADL_VALUES == 2)
                    ViewModel.SelectedAdl.COMMENTS = string.Empty;

                // Removes the last page in the navigation stack, then pops without animation.
                this.Navigation.RemovePage(this.Navigation.NavigationStack[this.Navigation.NavigationStack.Count - 1]);
                await PopAsync(false);
                ViewModel.IsBusy = false;
            }
            catch (Exception ex)
            {
                ViewModel.IsBusy = false;
                ProcessExceptionMessage("ADL_IADLQuestionDetailsPage", "btnCancel_Clicked", ex);
            }
        }
        
        /// <summary>
        /// Wraps an answer label in a 60x50 tappable frame. The frame has a shadow on Android and
        /// Windows Phone but not on iOS.
        /// </summary>
        public Frame GetFrameView(View view)
        {
            var frame = new Frame
            {
                HeightRequest = 60,
                WidthRequest = 50,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(10, 5, 10, 5),
                HasShadow = Device.OnPlatform(
                    iOS: false,
                    Android: true,
                    WinPhone: true
                ),
                Content = view,
            };
            return frame;
        }
        public ContentView GetContentView(View view)
        {
            var contentview = new ContentView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = view
            };
            return contentview;
        }
        
        /// <summary>
        /// For example, when a section holds questions A, B and C and B is saved, A and C get their
        /// value and score set to 0 and their comments emptied. Questions in other sections are not
        /// touched.
        /// </summary>
        public void ClearOlderData()
        {
            // The ToList call snapshots the matches before the loop changes them.
            foreach (var oldc in ViewModel.AdlSectionDetailslist.Where(x => x.SECTION_ID == ViewModel.SelectedAdl.SECTION_ID && x.ADL_IADL_INDEX_ID != ViewModel.SelectedAdl.ADL_IADL_INDEX_ID).ToList())
            {
                oldc.ADL_IADL_VALUES = 0;
                oldc.COMMENTS = string.Empty;
                oldc.SCORE = 0;
            }
            // Set on every confirmed Done, whether or not any other question was actually cleared.
            ViewModel.IsTaskSaveAlert = true;
        }

    }
}
