/*
 * Shows a page where the user types a free-text reason for a survey answer and saves it. The
 * constructor adds a toolbar Done item and calls Initialize. Initialize lays out a caption, an
 * editor bound two-way to the Reason of either SelectedItem or CovidSelectedItem on the binding
 * context, and a footer Done button. Both Done paths skip the save while busy or after a session
 * sign-out, then call UpdateDmasSurevyQuestion with the screening flag and pop the page.
 */
using System;
using DraveTo.Core.Infras;
using DraveTo.Core.Utility;
using DraveTo.Core.ViewModels;
using DraveTo.Forms.CustomControls;
using Xamarin.Forms;

namespace DraveTo.Forms.Views.Schedules
{
    public class SurevyQuesitonReasonPage : BaseView
    {
        /// <summary>
        /// Created in Initialize; OnAppearing focuses it so typing can start on the reason field
        /// right away.
        /// </summary>
        CalrarelEditor entryComment;
        public bool IsScreeningQuestion { get; set; }
        public DmasSurveyQuestionViewModel ViewModel
        {
            // Yields null when the binding context is not a DmasSurveyQuestionViewModel, and the
            // handlers use it without a null check, so the context must be set before Done is
            // pressed.
            get { return (BindingContext as DmasSurveyQuestionViewModel); }
        }
        string reasonCaption = "";
        public SurevyQuesitonReasonPage(bool isScreeningQuestion = false)
        {
            try
            {
                this.Title = "Reason";
                reasonCaption = "Unexpected input reason";
                ToolbarItems.Clear();
                // Must be assigned before Initialize runs, because Initialize reads it once to
                // pick which item's Reason the editor binds to.
                IsScreeningQuestion = isScreeningQuestion;
              
                // This lambda captures the constructor argument, not the property, so later
                // changes to IsScreeningQuestion do not reach this toolbar item.
                ToolbarItem btnDone = new ToolbarItem("Done", Device.OnPlatform("", "", ""), async () =>
                {
                    try
                    {
                        // IsBusy stops a second tap from starting a parallel save; it is cleared
                        // after the pop or in the catch block.
                        if (ViewModel.IsBusy || await SignOutIfSessionExpired())
                            return;

                        ViewModel.IsBusy = true;
                        await ViewModel.UpdateDmasSurevyQuestion(isScreeningQuestion);
                        await PopAsync(false);
                        ViewModel.IsBusy = false;
                    }
                    catch (Exception ex)
                    {
                        ViewModel.IsBusy = false;
                        ProcessExceptionMessage("SurevyQuesitonReasonPage", "Done_click", ex);
                    }
                });

                ToolbarItems.Add(btnDone);
                // With the navigation bar back button hidden, the Done actions, which save before
                // popping, are the on-screen ways off this page.
                NavigationPage.SetHasBackButton(this, false);
                Initialize();
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("SurevyQuesitonReasonPage", "Constructor", ex);
            }

        }

        protected override async void OnAppearing()
        {
            try
            {
                base.OnAppearing();

                if (await SignOutIfSessionExpired())
                    return;

                Settings.Current.BACK_TO_EXIT = false;
                entryComment.Focus();
            }
            catch (Exception ex)
            {
                ViewModel.IsLoading = false;
                ProcessExceptionMessage("SurevyQuesitonReasonPage", "OnAppearing", ex);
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
                ProcessExceptionMessage("SurevyQuesitonReasonPage", "OnDisappearing", ex);
            }
        }

        public void Initialize()
        {
            try
            {
                CalrarelLabel lblGuideline = new CalrarelLabel(NamedSize.Small, reasonCaption, align: Align.Left);
                entryComment = new CalrarelEditor("", 200, 100);
                entryComment.BackgroundColor = Color.FromHex("#F6F6F6");
                // The binding path is fixed here, and TwoWay mode writes typed text straight into
                // the chosen item's Reason, so the update call sees it without any copy step.
                if(!IsScreeningQuestion)
                    entryComment.SetBinding<DmasSurveyQuestionViewModel>(Editor.TextProperty, vm => vm.SelectedItem.Reason, BindingMode.TwoWay);
                else
                    entryComment.SetBinding<DmasSurveyQuestionViewModel>(Editor.TextProperty, vm => vm.CovidSelectedItem.Reason, BindingMode.TwoWay);
                entryComment.TextColor = Color.Black;
               
                CalrarelLabel lblMaxLength = new CalrarelLabel(NamedSize.Micro, "Max length=250", align: Align.Left);
                lblMaxLength.TextColor = Color.Red;
                lblMaxLength.VerticalOptions = LayoutOptions.End;
                lblMaxLength.HorizontalOptions = LayoutOptions.End;

                var btnSubmit = new CalrarelButtonFixedWidth("Done", 200);
                btnSubmit.HorizontalOptions = LayoutOptions.CenterAndExpand;
                btnSubmit.VerticalOptions = LayoutOptions.End;
                // Wired to the same check, save and pop sequence as the toolbar item.
                btnSubmit.Clicked += btnDone_Clicked;

                // The footer is placed outside the scroll view below, so the Done button stays
                // visible while the editor content scrolls.
                var footerStackLayout = new CalrarelHorizontalStackContent(btnSubmit);
                footerStackLayout.VerticalOptions = LayoutOptions.End;
                footerStackLayout.Padding = 2;
                footerStackLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
                footerStackLayout.BackgroundColor = Color.White;

                var vslbl = new CalrarelVerticalStackContent(
                  lblGuideline,
                  new CalrarelCardView(entryComment) { VerticalOptions = LayoutOptions.Start, OutlineColor = Color.FromHex("#DCDCDC") },
                  lblMaxLength);
                vslbl.VerticalOptions = LayoutOptions.StartAndExpand;
                vslbl.Spacing = 5;
                vslbl.Padding = 5;
                vslbl.BackgroundColor = Color.White;

                var vsSurveyScrollContent = new CalrarelVerticalStackContent(
                  new CalrarelCardView(vslbl) { VerticalOptions = LayoutOptions.FillAndExpand }
                  );
                vsSurveyScrollContent.VerticalOptions = LayoutOptions.FillAndExpand;
                vsSurveyScrollContent.Padding = 0;
                vsSurveyScrollContent.Spacing = 3;
                vsSurveyScrollContent.BackgroundColor = Color.White;

                // The scroll view takes the remaining height (FillAndExpand) and the footer card
                // is pushed to the bottom with End.
                var view = new CalrarelVerticalStackContent(
                   new CalrarelScrollView(vsSurveyScrollContent),
                  new CalrarelCardView(footerStackLayout) { VerticalOptions = LayoutOptions.End }
                   );
                view.VerticalOptions = LayoutOptions.FillAndExpand;
                view.Padding = new Thickness(4, 4, 4, 2);
                view.Spacing = 3;
                view.BackgroundColor = Color.FromHex("#F5F5F5");
                this.Content = view;
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("SurevyQuesitonReasonPage", "Initialize", ex);
            }
        }

        public async void btnDone_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (ViewModel.IsBusy || await SignOutIfSessionExpired())
                    return;


                ViewModel.IsBusy = true;
                // Reads the property at click time, unlike the toolbar lambda, which uses the
                // constructor argument.
                await ViewModel.UpdateDmasSurevyQuestion(IsScreeningQuestion);
                await PopAsync(false);
                // Only reached when both the update and the pop finish without throwing; otherwise
                // the catch block clears the flag.
                ViewModel.IsBusy = false;

            }
            catch (Exception ex)
            {
                ViewModel.IsBusy = false;
                // Note that the method name passed for logging differs from this handler's own
                // name.
                ProcessExceptionMessage("SurevyQuesitonReasonPage", "btnCancel_Clicked", ex);
            }

        }
    }
}
