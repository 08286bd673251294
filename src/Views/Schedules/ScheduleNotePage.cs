/*
 * Shows a schedule's client name and note on a read-only page, with a Cancel button that closes
 * it. The caller supplies a ScheduleDetailsViewModel as the BindingContext. The constructor builds
 * the whole layout once. Each time the page appears it checks for an expired session, and Cancel
 * pops the page while ViewModel.IsBusy blocks repeat taps. Exceptions in every member are passed
 * to ProcessExceptionMessage with the page and member name, so none of them propagate to the
 * caller.
 */
using DraveTo.Core.Infras;
using DraveTo.Core.Utility;
using DraveTo.Core.ViewModels;
using DraveTo.Forms.CustomControls;
using DraveTo.Forms.Views;
using System;
using Xamarin.Forms;

namespace DraveTo.Views.Schedules
{
    public class ScheduleNotePage : BaseView
    {
        #region Properties       
        /// <summary>
        /// This is a cast of BindingContext, so it is null until a caller assigns a
        /// ScheduleDetailsViewModel, or if it assigns another type. The bindings below use paths
        /// taken from that type and resolve against whatever context is assigned later.
        /// </summary>
        public ScheduleDetailsViewModel ViewModel => BindingContext as ScheduleDetailsViewModel;
        #endregion

        #region Constructors
        public ScheduleNotePage()
        {
            try
            {
                Title = "Schedule Note";
                // The layout is built before any BindingContext exists. The label bindings stay
                // unresolved until the caller assigns the view model, and then update.
                InitializeView();
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("ScheduleNotePage", "Constructor", ex);
            }
        }
        #endregion

        #region Override        
        protected async override void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                // The session check runs on every appearance, not only the first. Its result is
                // not used here.
                await SignOutIfSessionExpired();
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("ScheduleNotePage", "OnAppearing", ex);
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
                ProcessExceptionMessage("ScheduleNotePage", "OnDisappearing", ex);
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Builds two cards stacked on a grey page. The first card holds a grey "CLIENT NAME"
        /// header, the bound client name, a grey "SCHEDULE NOTE" header, and the bound note inside
        /// a CalrarelScrollView, so a long note scrolls within the card. The second card holds only
        /// the Cancel button, kept at the bottom by LayoutOptions.End.
        /// </summary>
        private void InitializeView()
        {
            try
            {
                //Client name
                CalrarelLabel lblClientNameHeader = new CalrarelLabel(NamedSize.Small, "CLIENT NAME")
                {                    
                    VerticalOptions = LayoutOptions.CenterAndExpand,                    
                };

                CalrarelLabel txtSchedule = new CalrarelLabel(NamedSize.Small, "SCHEDULE NOTE")
                {                   
                    VerticalOptions = LayoutOptions.CenterAndExpand,                    
                };

                CalrarelHorizontalStackContent ClientNameHeader = new CalrarelHorizontalStackContent
                {
                    Children = { lblClientNameHeader },
                    VerticalOptions = LayoutOptions.StartAndExpand
                };

                ClientNameHeader.BackgroundColor = Color.FromHex("#F5F5F5");
                CalrarelLabel lblClientName = new CalrarelLabel(NamedSize.Small)
                {                    
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    FontSize = 15
                };
                // The binding path is ScheduleDetails.CLIENT_NAME. With WordWrap, a long name
                // wraps onto more lines instead of being cut off.
                lblClientName.SetBinding(Label.TextProperty, (ScheduleDetailsViewModel vm) => vm.ScheduleDetails.CLIENT_NAME);
                lblClientName.LineBreakMode = LineBreakMode.WordWrap;

                CalrarelVerticalStackContent stackClientName = new CalrarelVerticalStackContent
                {
                    Children = { lblClientName },
                    VerticalOptions = LayoutOptions.FillAndExpand
                };

                //Schedule
                CalrarelHorizontalStackContent ScheduleHeader = new CalrarelHorizontalStackContent
                {
                    Children = { txtSchedule },
                    VerticalOptions = LayoutOptions.StartAndExpand,
                };
                ScheduleHeader.BackgroundColor = Color.FromHex("#F5F5F5");

                CalrarelLabel lblScheduleNote = new CalrarelLabel(NamedSize.Small);                
                // The note is bound the same way, through ScheduleDetails.SCHEDULE_NOTE. Its stack
                // uses LayoutOptions.Start so the scroll view measures it at its natural height.
                lblScheduleNote.SetBinding(Label.TextProperty, (ScheduleDetailsViewModel vm) => vm.ScheduleDetails.SCHEDULE_NOTE);
                lblScheduleNote.LineBreakMode = LineBreakMode.WordWrap; ;
                
                CalrarelVerticalStackContent stackScheduleNote = new CalrarelVerticalStackContent
                {
                    Children = { lblScheduleNote },
                    VerticalOptions = LayoutOptions.Start
                };
                CalrarelButtonFixedWidth btnCancel = new CalrarelButtonFixedWidth("Cancel", 200)
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.End
                };
                btnCancel.Clicked += btnCancel_Clicked;
                CalrarelHorizontalStackContent stackBtnCancel = new CalrarelHorizontalStackContent
                {
                    Children = { btnCancel },
                    VerticalOptions = LayoutOptions.End,
                    Padding = 2,
                    BackgroundColor = Color.White
                };

                //StackLayout             
                CalrarelVerticalStackContent stackContentScheduleDetails = new CalrarelVerticalStackContent
                {
                    Children =
                    {
                        ClientNameHeader,stackClientName,ScheduleHeader,new CalrarelScrollView(stackScheduleNote)
                    },
                    Spacing = 0,
                    Padding = 0,
                    VerticalOptions = LayoutOptions.StartAndExpand
                };


                // The outer stack has 2-unit spacing and padding, so a thin strip of the grey
                // background shows between the two cards and around their edges.
                CalrarelVerticalStackContent mainStackScheduleDetails = new CalrarelVerticalStackContent
                {
                    Children =
                    {
                        new CalrarelCardView(stackContentScheduleDetails) { BackgroundColor = Color.White},
                        new CalrarelCardView(stackBtnCancel)  { VerticalOptions=LayoutOptions.End}
                    },
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(4, 2, 4, 2),
                    Spacing = 2,
                    BackgroundColor = Color.FromHex("#F5F5F5")
                };

                Content = mainStackScheduleDetails;
               


            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("ScheduleNotePage", "InitializeView", ex);
            }
        }

        /// <summary>
        /// IsBusy keeps a second tap from starting another pop while the first one runs. The catch
        /// block resets IsBusy, so a failed pop does not leave the button dead.
        /// </summary>
        public async void btnCancel_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (!ViewModel.IsBusy)
                {
                    ViewModel.IsBusy = true;
                    await PopAsync(false);
                    ViewModel.IsBusy = false;
                }
            }
            catch (Exception ex)
            {
                ViewModel.IsBusy = false;
                ProcessExceptionMessage("ScheduleNotePage", "btnCancel_Clicked", ex);
            }
        }
        #endregion
    }

}
