/*
 * Shows a page where the user types a reason for a task marked not done or declined. The editor is
 * bound two-way to the selected task's TASK_DECLINE_REASON on the AideTaskViewModel set as
 * BindingContext. The constructor sets the caption and a toolbar Done item, then builds the layout
 * through Initialize; OnAppearing checks the session and focuses the editor. The toolbar item only
 * pops the page, while the bottom Done button calls UpdateTaskListAsyn before popping, and both
 * use the view model's IsBusy flag to ignore repeated taps.
 */
using System;
using Xamarin.Forms;
using DraveTo.Forms.CustomControls;
using DraveTo.Core.ViewModels;
using static DraveTo.Core.Utility.Settings;
using DraveTo.Core.Infras;
namespace DraveTo.Forms.Views.Schedules
{
    public class AideTaskReasonPage : BaseView
    {
        /// <summary>
        /// Created in Initialize and focused in OnAppearing, so Initialize must have run before the
        /// page appears.
        /// </summary>
        CalrarelEditor entryComment;
        public AideTaskViewModel ViewModel
        {
            // Yields null when the binding context is anything other than an AideTaskViewModel.
            get { return BindingContext as AideTaskViewModel; }
        }
        string reasonCaption = "";
        public AideTaskReasonPage(bool notDone = false)
        {
            try
            {
                Title = "Reason";
                // Only the caption differs between the two modes; both edit the same
                // TASK_DECLINE_REASON field.
                reasonCaption = notDone ? "Not Done reason" : "Declined reason";
                ToolbarItems.Clear();
                // This handler only pops the page and makes no UpdateTaskListAsyn call, so the
                // typed text stays only in the two-way-bound model.
                ToolbarItem btnDone = new ToolbarItem("Done", Device.OnPlatform<string>("", "", ""), async () =>
                {
                    try
                    {
                        // A tap while a previous pop is still running returns here instead of
                        // popping twice.
                        if (ViewModel.IsBusy)
                            return;
                        ViewModel.IsBusy = true;
						await PopAsync(false);
						ViewModel.IsBusy = false;
                    }
                    catch (Exception e)
                    {
                        // Resetting the flag on failure lets later taps run again.
                        ViewModel.IsBusy = false;
                        ProcessExceptionMessage("AideTaskDeclinedReasonPage", "Done_click", e);
                    }
                });

                ToolbarItems.Add(btnDone);
                // With the back button hidden, the page is left through one of the Done actions.
                NavigationPage.SetHasBackButton(this, false);
                // Must follow the reasonCaption assignment, because the title label built in
                // Initialize reads it.
                Initialize();
            }
            catch (Exception e)
            {
                ProcessExceptionMessage("AideTaskDeclinedReasonPage", "Constructor", e);
            }
        }

        #region Overrides
        protected override async void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                // When the session has expired, the method stops here and the editor is not
                // focused.
                if (await SignOutIfSessionExpired())
                    return;
                Current.BACK_TO_EXIT = false;
                // Puts the cursor in the reason editor as soon as the page shows.
                entryComment.Focus();
            }
            catch (Exception e)
            {
                ViewModel.IsLoading = false;
                ProcessExceptionMessage("AideTaskDeclinedReasonPage", "OnAppearing", e);
            }
        }

        protected override void OnDisappearing()
        {
            try
            {
                base.OnDisappearing();
            }
            catch (Exception e)
            {
                ProcessExceptionMessage("AideTaskDeclinedReasonPage", "OnDisappearing", e);
            }
        }

        #endregion

        /// <summary>
        /// Initialize layout
        /// </summary>
        public void Initialize()
        {
            try
            {
                CalrarelLabel title = new CalrarelLabel(NamedSize.Small, reasonCaption, false, false, true, Align.Left);

                entryComment = new CalrarelEditor("", 200, 100);
                entryComment.BackgroundColor = Color.FromHex("#F6F6F6");
                entryComment.TextColor = Color.Black;
                // Two-way binding writes each edit straight into
                // AideTaskSelected.TASK_DECLINE_REASON, so the save step only has to send the
                // model.
                entryComment.SetBinding<AideTaskViewModel>(Editor.TextProperty, vm => vm.AideTaskSelected.TASK_DECLINE_REASON, BindingMode.TwoWay, null, null);

                CalrarelLabel hintLabel = new CalrarelLabel(NamedSize.Micro, "Max length=100", false, false, true, Align.Left);
                hintLabel.TextColor = Color.Red;
                hintLabel.VerticalOptions = LayoutOptions.End;
                hintLabel.HorizontalOptions = LayoutOptions.End;

                CalrarelButtonFixedWidth btnDone = new CalrarelButtonFixedWidth("Done", 200);
                btnDone.HorizontalOptions = LayoutOptions.CenterAndExpand;
                btnDone.VerticalOptions = LayoutOptions.End;
                // Unlike the toolbar item, this button sends the update before leaving the page.
                btnDone.Clicked += btnDone_Clicked;

                var stkButtonList = new CalrarelHorizontalStackContent(new View[] { btnDone })
                {
                    VerticalOptions = LayoutOptions.End,
                    Padding = new Thickness(2),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.White
                };

                CalrarelVerticalStackContent content = new CalrarelVerticalStackContent(new View[] { title, new CalrarelCardView(entryComment) { VerticalOptions = LayoutOptions.Start, OutlineColor = Color.FromHex("#DCDCDC") }, hintLabel })
                {
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    Spacing = 5,
                    Padding = new Thickness(5),
                    BackgroundColor = Color.White
                };

                CalrarelVerticalStackContent dataStack = new CalrarelVerticalStackContent(new View[] { new CalrarelCardView(content) { VerticalOptions = LayoutOptions.FillAndExpand } })
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(0),
                    Spacing = 3,
                    BackgroundColor = Color.White
                };

                // The scrollable card with the reason sits above the button card, which stays at
                // the end of the page.
                CalrarelVerticalStackContent mainStack = new CalrarelVerticalStackContent(new View[] { new CalrarelScrollView(dataStack), new CalrarelCardView(stkButtonList) { VerticalOptions = LayoutOptions.End } })
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(4, 4, 4, 2),
                    Spacing = 3,
                    BackgroundColor = Color.FromHex("#F5F5F5")
                };


                // On Windows a title view is inserted at index 0 so it sits above the scroll area.
                if (Device.OS == TargetPlatform.Windows)
                {
                    mainStack.Children.Insert(0, new calrarelWindowTitle("Reason"));
                }

                Content = mainStack;
            }
            catch (Exception e)
            {
                ProcessExceptionMessage("AideTaskDeclinedReasonPage", "Initialize", e);
            }
        }

        /// <summary>
        /// To Save Comment
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public async void btnDone_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (ViewModel.IsBusy)
                    return;
                // The session check comes before IsBusy is set, so an expired session returns
                // without leaving the flag stuck on true.
                if (await SignOutIfSessionExpired())
                    return;
                ViewModel.IsBusy = true;
                // The update runs first; if it throws, PopAsync is skipped and the page stays open
                // with the text intact.
                await ViewModel.UpdateTaskListAsyn();
                await PopAsync(false);
                ViewModel.IsBusy = false;
            }
            catch (Exception ex)
            {
                // Clearing IsBusy here lets the user tap Done again after a failed update.
                ViewModel.IsBusy = false;
                ProcessExceptionMessage("AideTaskDeclinedReasonPage", "btnCancel_Clicked", ex);
            }
        }
    }
}
