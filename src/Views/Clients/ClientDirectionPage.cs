/*
 * Shows the direction text for one client as large wrapped text on a white card. The constructor
 * stores the client number on the view model before building the layout. The first OnAppearing
 * then calls GetClientDirection, and the text reaches the label through a binding on DirectionDesc
 * rather than by assignment.
 */
using System;
using Xamarin.Forms;
using DraveTo.Forms.CustomControls;
using DraveTo.Core.ViewModels;
using DraveTo.Core.Models;
using DraveTo.Core.Utility;
using DraveTo.Forms.Helpers;
using DraveTo.Core.Infras;
using System.Net.Http;

namespace DraveTo.Views.Clients
{
    public class ClientDirectionPage : Forms.Views.BasePage<ClientProfileViewModel>
    {
        #region ContentPage

        private StackLayout stkMsgContent = null;
        #endregion
        #region Constructor
        public ClientDirectionPage(int ClientNo = 0)
        {
            try
            {
                ToolbarItems.Clear();
                // Set before Initialize and before the first OnAppearing calls GetClientDirection
                // on the same view model. When no number is given, the default of 0 is stored as
                // is.
                ViewModel.CLIENT_NO = ClientNo;
                Initialize();
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("ClientDirectionPage", "Constructor", ex);

            }
        }

        protected override async void OnAppearing()
        {

            try
            {
                // IsViewLoaded limits the fetch to once per page instance, so coming back to this
                // page does not reload it. The flag is set only after the await completes without
                // throwing.
                if (IsViewLoaded == false)
                {
                    await this.ViewModel.GetClientDirection();
                    IsViewLoaded = true;
                }
                base.OnAppearing();
            }
            catch (Exception ex)
            {
                // Reset so the next appearance tries the fetch again after a failure.
                IsViewLoaded = false;
                ProcessExceptionMessage("ClientDirectionPage", "OnAppearing", ex);

            }
        }
        #endregion

        #region Methods

        public void Initialize()
        {

            try
            {          
                BrareMexLabel txtDirection = new BrareMexLabel()
                {
                    TextColor = Color.Black,
                    FontSize = 22
                };
                // The label's text is bound by property name, not assigned. It reads DirectionDesc
                // from the binding context instead of a value copied when the layout is built.
                txtDirection.SetBinding(Label.TextProperty, nameof(ViewModel.DirectionDesc));
                txtDirection.LineBreakMode = LineBreakMode.WordWrap;
                var DirectionLayout = new CalrarelVerticalStackContent(new CalrarelScrollView(txtDirection)) { Padding = new Thickness(5), Spacing = 5, BackgroundColor = Color.White, VerticalOptions = LayoutOptions.StartAndExpand };
                var CardView = new CalrarelCardView(DirectionLayout) { VerticalOptions = LayoutOptions.StartAndExpand };

                var rootLayout = new CalrarelVerticalStackContent(CardView);
                rootLayout.Padding = new Thickness(4, 4, 4, 2);
                rootLayout.Spacing = 0;
                rootLayout.VerticalOptions = LayoutOptions.FillAndExpand;
                rootLayout.BackgroundColor = Color.FromHex("#F5F5F5");


                Content = new CalrarelScrollView(rootLayout);

            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("ClientDirectionPage", "Initialize", ex);

            }
        }



        #endregion
    }
}
