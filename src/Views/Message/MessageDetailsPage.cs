/*
 * Shows one message read-only: every label is bound through the page's MessageViewModel to its
 * SelectedMessage, so the caller must set the BindingContext for any text to appear. The
 * constructor adds a Reply toolbar item only for inbox messages and then builds the layout in
 * Initialize. OnAppearing checks the session before clearing the BACK_TO_EXIT setting. Replying
 * pushes a MessageSentPage for the selected message's ID, with the view model's IsBusy flag
 * guarding against repeated taps.
 */
using System;
using FluentValidation;
using DraveTo.Core.Infras;
using DraveTo.Core.Services;
using DraveTo.Core.ViewModels;
using DraveTo.Forms.Views;
using Xamarin.Forms;
using DraveTo.Forms.CustomControls;
using DraveTo.Forms.Helpers;
using DraveTo.Core.Utility;

namespace DraveTo.Views.Message
{
    public class MessageDetailsPage : BaseView
    {
        /// <summary>
        /// Returns null when BindingContext is not a MessageViewModel, and Method_ReplyMessage
        /// reads it without checking, so the context must be set before Reply is tapped.
        /// </summary>
        public MessageViewModel ViewModel => BindingContext as MessageViewModel;

        StackLayout stkMsgContent = null;

        /// <summary>
        /// MessageType is compared as an int against the enum value; the default gives an inbox
        /// page, and any other value builds the page without the Reply item.
        /// </summary>
        public MessageDetailsPage(int MessageType = (int)EnumMessageType.InboxMessage)
        {
            try
            {
                this.Title = "Message Details";
                // Clearing first leaves the toolbar holding at most the Reply item.
                this.ToolbarItems.Clear();

                // The lambda only runs when the item is tapped, so the view model needs to exist
                // only by then.
                var btnReply = new ToolbarItem("Reply", "_ic_reply.png", () =>
                {
                    Method_ReplyMessage();
                });

                if (MessageType == (int)EnumMessageType.InboxMessage)
                    ToolbarItems.Add(btnReply);

                Initialize();
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("MessageDetailsPage", "Constructor", ex);
            }
        }

        protected override async void OnAppearing()
        {
            try
            {
                base.OnAppearing();

                // If the session has expired the method returns here, and BACK_TO_EXIT keeps its
                // previous value.
                if (await SignOutIfSessionExpired()) return;

                Settings.Current.BACK_TO_EXIT=false;

            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("MessageDetailsPage", "OnAppering", ex);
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
                ProcessExceptionMessage("MessageDetailsPage", "OnDisappearing", ex);
            }
        }

        public void Initialize()
        {
            try
            {
                // The header and its value share a horizontal stack with Spacing 0, so "From-"
                // runs straight into the sender text.
                var lblMessFromHeader = new CalrarelLabel(NamedSize.Small, "From-", false, false, true, Align.Left)
                { VerticalOptions = LayoutOptions.CenterAndExpand, };

                var lblMessFromInformation = new CalrarelLabel(NamedSize.Small, "", false, false, true, Align.Left)
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                };
                // The path goes through SelectedMessage, so the label fills in whenever
                // BindingContext or SelectedMessage is set, not while the page is built.
                lblMessFromInformation.SetBinding<MessageViewModel>(Label.TextProperty, vm => vm.SelectedMessage.MESSAGE_ADDED_BY);

                var actionFrom = new CalrarelHorizontalStackContent(lblMessFromHeader, lblMessFromInformation)
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Spacing = 0
                };

                var lblTitleHeader = new CalrarelLabel(NamedSize.Small, "TITLE", false, false, true, Align.Left)
                {
                    TextColor = Color.Gray,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                };

                var lblMessageHeader = new CalrarelLabel(NamedSize.Small, "MESSAGE", false, false, true, Align.Left)
                {
                    TextColor = Color.Gray,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                };

                var lblTagDate = new CalrarelLabel(NamedSize.Micro, "", false, false, true, Align.Left)
                {
                    FontSize = 12,
                    TextColor = Color.Gray,
                    VerticalOptions = LayoutOptions.End,
                };
                // No string format is given, so the date shows as the bound value's own text.
                lblTagDate.SetBinding<MessageViewModel>(Label.TextProperty, vm => vm.SelectedMessage.MESSAGE_ADDED_DATE);

                var actionTitle = new CalrarelHorizontalStackContent(lblTitleHeader)
                {
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    BackgroundColor = Color.FromHex("#F5F5F5")
                };

                var lblTitle = new CalrarelLabel(NamedSize.Small, "", false, false, true, Align.Left)
                {
                    FontSize = 15,
                    
                };
                lblTitle.SetBinding<MessageViewModel>(Label.TextProperty, vm => vm.SelectedMessage.MESSAGE_TITLE);
                // WordWrap lets a long title span several lines.
                lblTitle.LineBreakMode = LineBreakMode.WordWrap;

                var stkTitleDate = new CalrarelVerticalStackContent(lblTitle, lblTagDate) { VerticalOptions = LayoutOptions.FillAndExpand };
                var actionMessageHeader = new CalrarelHorizontalStackContent(lblMessageHeader)
                {
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    BackgroundColor = Color.FromHex("#F5F5F5")
                };

                var lblMessage = new BrareMexLabel { TextColor = Color.Black, FontSize = 16 };
                lblMessage.SetBinding<MessageViewModel>(Label.TextProperty, vm => vm.SelectedMessage.MESSAGE_CONTENTS);
                lblMessage.LineBreakMode = LineBreakMode.WordWrap;

                // Kept in a field so the message body's container stays reachable after Initialize
                // returns.
                stkMsgContent = new CalrarelVerticalStackContent(lblMessage)
                {
                    VerticalOptions = LayoutOptions.Start,
                };

                // Only the body scrolls, so a long message scrolls inside the card.
                var actionMessageContent = new CalrarelScrollView(stkMsgContent);

                // The order of the children sets the order on screen from top to bottom: sender,
                // title header, title with date, message header, body.
                var actionMain = new CalrarelVerticalStackContent(actionFrom, actionTitle, stkTitleDate, actionMessageHeader, actionMessageContent)
                {
                    Padding = new Thickness(0),
                    Spacing=3,
                    BackgroundColor = Color.White,
                    VerticalOptions = LayoutOptions.StartAndExpand
                };

                var actionContent = new CalrarelCardView(actionMain) { VerticalOptions = LayoutOptions.StartAndExpand };

                // The outer stack's gray background and 4-unit padding leave a border around the
                // white card.
                var layoutRoot = new CalrarelVerticalStackContent(actionContent)
                {
                    BackgroundColor = Color.FromHex("#F5F5F5"),
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(4, 4, 4, 2),
                    Spacing = 0,
                };

                Content = layoutRoot;

            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("MessageDetailsPage", "Initialize", ex);
            }
        }

        /// <summary>
        /// If IsBusy is already set the tap is ignored, so a double tap cannot push two pages. The
        /// flag is cleared once PushAsync completes, or in the catch block on failure. The second
        /// argument to MessageSentPage is always 0.
        /// </summary>
        public async void Method_ReplyMessage()
        {
            try
            {
                if (ViewModel.IsBusy) return;

                ViewModel.IsBusy = true;
                
                var toview = new MessageSentPage(ViewModel.SelectedMessage.MESSAGE_ID, 0);
                
                await this.Navigation.PushAsync(toview);
                
                ViewModel.IsBusy = false;

            }
            catch (Exception ex)
            {
                // Clearing the flag here lets later taps try again after a failed push.
                ViewModel.IsBusy = false;
                ProcessExceptionMessage("MessageDetailsPage", "OnDisappearing", ex);
            }
        }
    }
}
