/*
 * Edits the reason text of the selected question in a single editor bound to SelectedAdl.COMMENTS,
 * with a Done button that only leaves the page. The bound text already holds whatever the user
 * typed, so Done does not write anything itself. Busy-flag handling and exception reporting follow
 * the same pattern as the question details page.
 */
using DraveTo.Core.Models.DataModels;
using DraveTo.Core.Utility;
using DraveTo.Core.ViewModels;
using DraveTo.Core.Infras;
using DraveTo.Forms.CustomControls;
using DraveTo.Forms.Helpers;
using DraveTo.Forms.Views;
using System;
using Xamarin.Forms;

namespace DraveTo.Views.Schedules
{ 
    public class ADL_IADL_ReasonPage : BaseView
    {
      
        /// <summary>
        /// This is null unless BindingContext is an ADLIADLViewModel, and btnDone_Clicked
        /// dereferences it, so the binding context must be set before the user taps Done.
        /// </summary>
        public  ADLIADLViewModel ViewModel => BindingContext as ADLIADLViewModel;

        Editor editreason = null;
        StackLayout stkreason = null;
        Button btndone = null;
        Label lblreaosnmaxlength = null;

        /// <summary>
        /// A failure while building the UI is reported through ProcessExceptionMessage rather than
        /// thrown, so the page can open without content.
        /// </summary>
        public ADL_IADL_ReasonPage()
        {
            try
            {
                Title = "Question Reason";
                ToolbarItems.Clear();
                Initialize();
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("ADL_IADLQuestionDetailsPage", "Constructor", ex);
            }
        }
        
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        public void Initialize()
        {
            try
            {
                // Editor text binds two-way by default, so each edit updates SelectedAdl.COMMENTS
                // at once. Leaving the page by any route keeps the typed text.
                editreason = new CalrarelEditor("", 120, 500);
                editreason.VerticalOptions = LayoutOptions.StartAndExpand;
                editreason.BackgroundColor = Color.FromHex("#F6F6F6");
                editreason.SetBinding<ADLIADLViewModel>(Editor.TextProperty, vm => vm.SelectedAdl.COMMENTS);

                // The label is static red text shown under the editor.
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

                var vstk1 = new CalrarelVerticalStackContent(stkreason)
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(0),
                    BackgroundColor = Color.White
                };

                var stkReasonContent = new CalrarelVerticalStackContent(vstk1)
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(0),
                    BackgroundColor = Color.FromHex("#dfdfdf"),
                    Spacing = 1

                };

                var scrollReason = new CalrarelScrollView(stkReasonContent);

                var cardReason = new CalrarelCardView(scrollReason);

                // The editor card scrolls inside the upper card, while the Done bar stays in its
                // own card at the bottom.
                var stk1 = new CalrarelVerticalStackContent(cardReason, new CalrarelCardView(hstk) { VerticalOptions = LayoutOptions.End })
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(4, 4, 4, 2),
                    Spacing = 3,
                    BackgroundColor = Color.FromHex("#F5F5F5")
                };

                // On Windows Phone a title bar is inserted at the top of the layout.
                if (Device.OS == TargetPlatform.WinPhone)
                {
                    stk1.Children.Insert(0, new calrarelWindowTitle("Question Reason"));
                }

                Content = stk1;
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("ADL_IADLQuestionDetailsPage", "Initialize", ex);
            }
        }

        public  async void btnDone_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The guard makes a second tap do nothing while navigation is in progress, and the
                // flag is reset after the pop or on error.
                if (ViewModel.IsBusy) return;
                if (await SignOutIfSessionExpired()) return;
                ViewModel.IsBusy = true;

                
                // Removes the last page in the navigation stack, then pops without animation. No
                // confirmation or validation happens first.
                this.Navigation.RemovePage(this.Navigation.NavigationStack[this.Navigation.NavigationStack.Count - 1]);
                await PopAsync(false);
                ViewModel.IsBusy = false;
            }
            catch (Exception ex)
            {
                // Resets the busy flag so that Done can be tapped again after a failure.
                ViewModel.IsBusy = false;
                ProcessExceptionMessage("ADL_IADLQuestionDetailsPage", "btnCancel_Clicked", ex);
            }
        }
        
        
    }
}
