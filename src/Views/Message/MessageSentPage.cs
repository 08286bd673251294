/*
 * Lets the user write a new message, reply to one, or continue a draft, and then send it. The
 * constructor picks the mode from ReplyMsgId and MessageType, stores the id in the view model,
 * builds the form with Initialize, and then cuts the title area down to either an editable title
 * or a read-only one. OnAppearing loads the draft or the title being replied to. Every edit to
 * either editor saves a draft, and Send posts the message and leaves the page. The view model's
 * IsBusy flag is shared by the save handlers and both buttons, so only one of them works at a
 * time.
 */
using System;
using DraveTo.Core.Models.DataModels;
using DraveTo.Core.Utility;
using DraveTo.Core.ViewModels;
using DraveTo.Forms.CustomControls;
using DraveTo.Forms.Helpers;
using DraveTo.Forms.Views;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;

namespace DraveTo.Views.Message
{
    public class MessageSentPage : BasePage<MessageSentViewModel>
    {
        #region page objects
        /// <summary>
        /// Kept as a field because the constructor removes one of its two children after Initialize
        /// builds it.
        /// </summary>
        StackLayout stkMsgTitle = null;
        /// <summary>
        /// Fields so that both save loops can read the current text of both editors, whichever one
        /// raised the event.
        /// </summary>
        Editor txtTitle, editMsgContents;

        /// <summary>
        /// Stored for OnAppearing, which loads a draft only when this value matches the draft type.
        /// </summary>
        int messageType = 0;
        #endregion

        #region constructor

        /// <summary>
        /// Worked cases: ReplyMsgId 12 with the draft type gives the title "Send Message" and
        /// DraftMessageID 12. ReplyMsgId 12 with any other type gives "Reply Message" and
        /// REPLY_MESSAGE_ID 12. ReplyMsgId 0 gives "Send Message" and sets REPLY_MESSAGE_ID to 0.
        /// </summary>
        public MessageSentPage(int ReplyMsgId = 0, int MessageType = 0)
        {
            try
            {
                Title = string.Format("{0} Message", (ReplyMsgId > 0 && MessageType != (int)EnumMessageType.DraftMessage) ? "Reply" : "Send");
                if (ReplyMsgId > 0 && MessageType == (int)EnumMessageType.DraftMessage)
                {
                    ViewModel.DraftMessageID = ReplyMsgId;
                }
                else
                {
                    ViewModel.REPLY_MESSAGE_ID = ReplyMsgId;
                }
                messageType = MessageType;

                ToolbarItems.Clear();
                // Must run before the removal below, because stkMsgTitle is created there.
                Initialize();

                // stkMsgTitle holds the title editor's card at index 0 and the bound title label
                // at index 1. A reply keeps only the read-only label, while a new message or a
                // draft keeps only the editor.
                if (ReplyMsgId > 0 && messageType != (int)EnumMessageType.DraftMessage)
                {
                    stkMsgTitle.Children.RemoveAt(0);
                }
                else
                {
                    stkMsgTitle.Children.RemoveAt(1);
                }

            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("MessageSentPage", "Constructor", ex);
            }
        }
        #endregion

        #region page events

        protected async override void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                // Draft loading needs both a positive DraftMessageID and the draft type. Otherwise
                // a positive REPLY_MESSAGE_ID loads the title being replied to. Both loads repeat
                // each time the page comes back into view.
                Settings.Current.BACK_TO_EXIT = false;
                if (ViewModel.DraftMessageID > 0 && messageType == (int)EnumMessageType.DraftMessage)
                    await ViewModel.GetDraftMessageDetail();
                else if (ViewModel.REPLY_MESSAGE_ID > 0)
                    await ViewModel.GetMessageTitle();

            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("MessageSentPage", "OnAppering", ex);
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
                ProcessExceptionMessage("MessageSentPage", "OnDisappearing", ex);
            }
        }

        #endregion

        #region initialize

        public void Initialize()
        {
            try
            {
                var spacer = 3;
                // There is one star column. Three Auto rows size to the title header, the title
                // area and the message header, and the last Star row gives the message body
                // whatever height is left.
                var grdMessageForm = new Grid
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    RowSpacing = spacer,
                    Padding = new Thickness(0),
                    BackgroundColor = Color.White
                };
                grdMessageForm.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                grdMessageForm.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grdMessageForm.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grdMessageForm.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grdMessageForm.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

                var lblMsgTitle = new CalrarelLabel(NamedSize.Small, "TITLE")
                {
                    TextColor = Color.Gray,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };

                var stkTitleHeader = new CalrarelHorizontalStackContent(lblMsgTitle)
                {
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    BackgroundColor = Color.FromHex("#dfdfdf")
                };

                var lblMsgTitleText = new CalrarelLabel(NamedSize.Small, "")
                {
                    LineBreakMode = LineBreakMode.WordWrap,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                };

                // Shares MESSAGE_TITLE with txtTitle, so whichever of the two survives the
                // constructor shows the same title.
                lblMsgTitleText.SetBinding<MessageSentViewModel>(Label.TextProperty, vm => vm.MESSAGE_TITLE);

                #region message title
                txtTitle = new Editor
                {
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    BackgroundColor = Color.FromHex("#F6F6F6")
                };
                // The handler is attached after SetBinding, so text applied while the binding is
                // set does not trigger a save. Later changes to Text do trigger it, whether typed
                // or pushed from the view model.
                txtTitle.TextChanged -= TxtTitle_TextChanged;
                txtTitle.SetBinding<MessageSentViewModel>(Editor.TextProperty, vm => vm.MESSAGE_TITLE, BindingMode.TwoWay);
                txtTitle.TextChanged += TxtTitle_TextChanged;

                stkMsgTitle = new CalrarelVerticalStackContent(
                    new CalrarelCardView(txtTitle)
                    {
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        OutlineColor = Color.FromHex("#DCDCDC")
                    },
                    lblMsgTitleText)
                {
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    Padding = new Thickness(5, 5, 5, 5)
                };
                #endregion

                var lblMsg = new CalrarelLabel(NamedSize.Small, "MESSAGE")
                {
                    TextColor = Color.Gray,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };

                var stkMsgLbl = new CalrarelHorizontalStackContent(lblMsg)
                {
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    BackgroundColor = Color.FromHex("#dfdfdf")
                };

                #region message contents

                editMsgContents = new Editor
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.FromHex("#F6F6F6")
                };
                editMsgContents.TextChanged -= EditMsgContents_TextChanged;
                // TwoWay keeps MESSAGE_DESC, which Send checks, in step with what the user types.
                editMsgContents.SetBinding<MessageSentViewModel>(Editor.TextProperty, vm => vm.MESSAGE_DESC, BindingMode.TwoWay);
                editMsgContents.TextChanged += EditMsgContents_TextChanged;

                var viewMsgDesc = new ContentView
                {
                    Padding = new Thickness(5, 5),
                    Content = new CalrarelCardView(editMsgContents)
                    {
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        OutlineColor = Color.FromHex("#DCDCDC")
                    }
                };

                #endregion

                #region LINKS

                var btnSend = new CalrarelButtonFixedWidth("Send")
                {
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                };

                btnSend.Clicked += btnSend_Clicked;

                var btnCancel = new CalrarelButtonFixedWidth("Cancel")
                {
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                };

                btnCancel.Clicked += btnCancel_Clicked;

                // Send and Cancel sit in their own card below the scroll view, so they stay on
                // screen however long the message grows.
                var stkBtnLinks = new CalrarelHorizontalStackContent(btnSend, btnCancel)
                {
                    VerticalOptions = LayoutOptions.End,
                    Padding = new Thickness(2),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.White
                };
                #endregion


                #region row layout
                // Row order follows the row definitions: the headers go in Auto rows 0 and 2, the
                // title area in row 1, and the body in Star row 3.
                grdMessageForm.Children.Add(stkTitleHeader, 0, 0);
                grdMessageForm.Children.Add(stkMsgTitle, 0, 1);
                grdMessageForm.Children.Add(stkMsgLbl, 0, 2);
                grdMessageForm.Children.Add(viewMsgDesc, 0, 3);
                #endregion

                var svMessageForm = new CalrarelScrollView(new CalrarelVerticalStackContent(new CalrarelCardView(grdMessageForm))
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(0, 0),
                    Spacing = 5
                });

                Content = new CalrarelVerticalStackContent(svMessageForm, new CalrarelCardView(stkBtnLinks) { VerticalOptions = LayoutOptions.End })
                {
                    Padding = new Thickness(4, 4, 4, 2),
                    Spacing = 3,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("MessageSentPage", "Initialize", ex);
            }
        }
        #endregion

        #region methods

        /// <summary>
        /// Saves the title as a draft. A keystroke that arrives while a save is awaited returns at
        /// the IsBusy check, so after the save the loop compares both draft fields with both
        /// editors and saves again until they match. Example: a save of "H" is in flight when "i"
        /// is typed, so that event is dropped. Afterwards Title "H" differs from "Hi", so "Hi" is
        /// copied and saved, and the loop ends.
        /// </summary>
        private async void TxtTitle_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (await CheckInternet() == false)
                    return;
                if (await SignOutIfSessionExpired())
                    return;
                if (ViewModel.IsBusy)
                    return;
                ViewModel.IsBusy = true;
                // The draft object is created on the first edit and reused afterwards, so later
                // saves carry both the title and the contents.
                if (ViewModel.draftmessage == null)
                    ViewModel.draftmessage = new DraftMessage();
                ViewModel.draftmessage.Title = e.NewTextValue;
                await ViewModel.SaveDraftMessage();
                // text typed while it saved returned at IsBusy: save what the editors hold now
                while (ViewModel.draftmessage.Title != txtTitle.Text || ViewModel.draftmessage.MESSAGE_CONTENTS != editMsgContents.Text)
                {
                    ViewModel.draftmessage.Title = txtTitle.Text;
                    ViewModel.draftmessage.MESSAGE_CONTENTS = editMsgContents.Text;
                    await ViewModel.SaveDraftMessage();
                }
                ViewModel.IsBusy = false;
            }
            catch (Exception ex)
            {
                ViewModel.IsBusy = false;
                ProcessExceptionMessage("MessageSentPage", "TxtTitle_TextChanged", ex);
            }
        }
        /// <summary>
        /// Follows the same flow as the title handler, but for the contents. Because the loop
        /// copies both editors, a change skipped earlier, while offline or busy, is saved along
        /// with the next change that passes the guards.
        /// </summary>
        private async void EditMsgContents_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (await CheckInternet() == false)
                    return;
                if (await SignOutIfSessionExpired())
                    return;
                if (ViewModel.IsBusy)
                    return;
                ViewModel.IsBusy = true;
                if (ViewModel.draftmessage == null)
                    ViewModel.draftmessage = new DraftMessage();
                ViewModel.draftmessage.MESSAGE_CONTENTS = e.NewTextValue;
                await ViewModel.SaveDraftMessage();
                // text typed while it saved returned at IsBusy: save what the editors hold now
                while (ViewModel.draftmessage.Title != txtTitle.Text || ViewModel.draftmessage.MESSAGE_CONTENTS != editMsgContents.Text)
                {
                    ViewModel.draftmessage.Title = txtTitle.Text;
                    ViewModel.draftmessage.MESSAGE_CONTENTS = editMsgContents.Text;
                    await ViewModel.SaveDraftMessage();
                }
                ViewModel.IsBusy = false;
            }
            catch (Exception ex)
            {
                ViewModel.IsBusy = false;
                ProcessExceptionMessage("MessageSentPage", "EditMsgContents_TextChanged", ex);
            }
        }

        #endregion

        #region Events
        /// <summary>
        /// The guards return quietly without touching IsBusy, so a draft save still running also
        /// makes this tap do nothing.
        /// </summary>
        public async void btnSend_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (await CheckInternet() == false)
                    return;
                if (await SignOutIfSessionExpired())
                    return;
                if (ViewModel.IsBusy)
                    return;
                ViewModel.IsBusy = true;
                // Whitespace-only text counts as blank. In reply mode the title comes from
                // GetMessageTitle, because the title editor was removed.
                if (string.IsNullOrWhiteSpace(ViewModel.MESSAGE_TITLE) || string.IsNullOrWhiteSpace(ViewModel.MESSAGE_DESC))
                {
                    await DisplayAlert("Alert!", "Title or message can not be blank.", "Ok");
                    ViewModel.IsBusy = false;
                    return;
                }
                await ViewModel.SendCaregiverMessage();
                // For a reply, the page just below this one is removed before popping. Example:
                // the stack [A, B, this] has Count 3, so index 1 (B) is removed and the pop lands
                // on A.
                if (ViewModel.REPLY_MESSAGE_ID > 0)
                    Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 2]);

                // Set before the pop, so it is already in place when the page underneath
                // reappears.
                Settings.Current.IS_REFRESH_REQUIRED = true;
                await PopAsync(false);
                ViewModel.IsBusy = false;
            }
            catch (Exception ex)
            {
                // Reset here because an exception skips the reset at the end of the try.
                ViewModel.IsBusy = false;
                ProcessExceptionMessage("MessageSentPage", "btnSave_Clicked", ex);
            }
        }

        /// <summary>
        /// Needs no connection or session check; only a save or send already running blocks it.
        /// </summary>
        public async void btnCancel_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (ViewModel.IsBusy)
                    return;
                ViewModel.IsBusy = true;
                await PopAsync(false);
                ViewModel.IsBusy = false;
            }
            catch (Exception ex)
            {
                ViewModel.IsBusy = false;
                ProcessExceptionMessage("MessageSentPage", "btnCancel_Clicked", ex);
            }
        }

        #endregion
    }
}
