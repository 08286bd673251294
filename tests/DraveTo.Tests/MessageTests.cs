/*
 * Exercises messaging against the test server: the inbox, outbox and draft lists, reading and
 * acknowledging messages, replies, new messages, drafts, push notifications and the notification
 * token. Screen tests drive TestPhone commands and check the text it renders. Two tests instead
 * resolve MessageViewModel and MessageSentViewModel from AppContainer and call them directly.
 * Server messages live in t.State.Messages, where tests add, remove or inspect entries to arrange
 * conditions and to verify what the app sent. Settings.Current is changed in place to control the
 * session timeout.
 */
using Autofac;
using DraveTo.Core.Models.DataModels;
using DraveTo.Core.Services;
using DraveTo.Core.Utility;
using DraveTo.Core.ViewModels;
using DraveTo.Forms;
using Xunit;

namespace DraveTo.Tests
{
    /// <summary>Messages, drafts and push notifications (issue 8).</summary>
    public class MessageTests
    {
        /// <summary>
        /// A push command addressed to receiver 1001 with key 7; the key reappears as notification
        /// #7, and the same command is reused to check where tapping the notification leads.
        /// </summary>
        const string PushForMaria = "push body=\"Please call the office\" NCTitle=Office badge=1 key=7 ReceiverId=1001 AgencyId=4021";

        static async Task<TestPhone> Start()
        {
            var t = await TestPhone.StartAsync();
            t.RegisterCaregiver();
            return t;
        }

        /// <summary>
        /// Last rather than Single: a reply is stored under the same title as the message it
        /// answers, so this returns the newest entry for user 501 with that title.
        /// </summary>
        static Server.Message Msg(TestPhone t, string title) => t.State.Messages.Last(m => m.UserNo == 501 && m.Title == title);

        /// <summary>
        /// Single throws unless exactly one row line holds the text, so callers always assert on a
        /// unique row.
        /// </summary>
        static string Row(string screen, string text) => screen.Split('\n').Single(l => l.Contains("row:") && l.Contains(text));

        // A quick typist: the editor changes letter by letter before the main thread has run any of it.
        static void TypeQuickly(TestPhone t, string editor, string text)
        {
            // Finds the editor by its on-screen index.
            var ed = (Xamarin.Forms.Editor)t.Phone.Find(editor);
            var outer = SynchronizationContext.Current;
            // Install changes the current SynchronizationContext, so the outer one is kept and
            // restored in finally; each assignment adds one more letter, all before any queued
            // main-thread work runs.
            Xamarin.Forms.StandInHost.Install();
            try { for (int i = 1; i <= text.Length; i++) ed.Text = text.Substring(0, i); }
            finally { SynchronizationContext.SetSynchronizationContext(outer); }
        }

        [Fact]
        public async Task ListShowsInboxOutboxAndTheDateFilterNarrowsIt()
        {
            await using var t = await Start();
            var screen = t.Do("tap Messages");
            Assert.Contains("<Inbox>", screen);
            Assert.Contains("_ic_message_unread.png", Row(screen, "Flu shots"));
            Assert.DoesNotContain("_ic_message_unread.png", Row(screen, "Welcome"));
            Assert.DoesNotContain("Timesheets", screen); // James Carter's
            // A Type 2 message counts as sent, so it must appear under Outbox and not under Inbox.
            t.State.Messages.Add(new Server.Message { Index = 50, MessageId = 150, UserNo = 501, Type = 2, Title = "Day off", Content = "Friday?", From = "Maria Lopez", Read = true, At = DateTime.Now });
            screen = t.Do("pick 1 Outbox");
            Assert.Contains("Segments: Inbox | <Outbox> | Draft", screen);
            Assert.Contains("row: Maria Lopez", Row(screen, "Day off"));
            Assert.DoesNotContain("Flu shots", screen);
            // A from bound alone is refused, and so is a to bound three days back that falls
            // before it; a to bound of today passes and drops the older Welcome message.
            screen = t.Do("pick 1 Inbox", "tool Filter", "pick 2 -1", "tap _ic_send.png");
            Assert.Contains("alert: Alert! / Please enter valid date.", screen);
            Assert.Contains("alert: Alert! / Please enter valid date.", t.Do("choose Ok", "pick 4 -3", "tap _ic_send.png"));
            screen = t.Do("choose Ok", "pick 4 +0", "tap _ic_send.png");
            Assert.Contains("Schedule change", screen);
            Assert.Contains("Flu shots", screen);
            Assert.DoesNotContain("Welcome", screen);
        }

        [Fact]
        public async Task TappingAnUnreadMessageAcknowledgesItAndHomesCountFollows()
        {
            await using var t = await Start();
            Settings.Current.SESSION_TIMEOUT_LIMIT = 0; // the agency set no session timeout
            // Two unread messages show as (02) on the home row.
            Assert.Contains("row: Messages | (02)", t.Phone.Screen());
            var screen = t.Do("tap Messages", "tap Schedule change");
            Assert.Contains("MessageDetailsPage", screen);
            Assert.Contains("Your visit with Harold Nguyen today starts at 2 PM.", screen);
            // Opening the message acknowledges it on the server.
            Assert.True(Msg(t, "Schedule change").Read);
            Assert.DoesNotContain("_ic_message_unread.png", Row(t.Do("back"), "Schedule change"));
            t.State.Messages.Remove(Msg(t, "Flu shots")); // gone from the server: the acknowledgement is refused
            screen = t.Do("tap Flu shots");
            Assert.Contains("Free flu shots", screen);
            // The refused message keeps its unread icon and still counts, so the home badge drops
            // from (02) only to (01).
            Assert.Contains("_ic_message_unread.png", Row(t.Do("back"), "Flu shots"));
            Assert.Contains("row: Messages | (01)", t.Do("back")); // the refused one still counts
        }

        [Fact]
        public async Task ReplyAndNewMessageKeepDraftsAndGoToOutbox()
        {
            await using var t = await Start();
            var screen = t.Do("tap Messages", "tap Flu shots", "tool Reply");
            Assert.Contains("MessageSentPage \"Reply Message\"", screen);
            Assert.Contains("Label: Flu shots", screen);
            // An empty reply body is refused with a notice before anything is sent.
            Assert.Contains("Title or message can not be blank.", t.Do("tap Send"));
            screen = t.Do("choose Ok", "type 1 I will be there.", "tap Send");
            Assert.Contains("MessageListPage", screen); // the details page under the reply is gone too
            // The reply is stored as Type 2 with the typed body; Msg picks it over the original
            // because it is the newer entry.
            Assert.Equal((2, "I will be there."), (Msg(t, "Flu shots").Type, Msg(t, "Flu shots").Content));
            t.Do("tap _ic_float_add", "type 1 Day off");
            // The body is typed in a burst and then left with back; the draft list must still hold
            // the full text, not a partial one.
            TypeQuickly(t, "2", "Can I have Friday off?");
            screen = t.Do("back", "pick 1 Draft");
            Assert.Contains("Can I have Friday off?", Row(screen, "Day off"));
            screen = t.Do("tap Day off");
            Assert.Contains("Editor: Day off", screen);
            Assert.False(Msg(t, "Schedule change").Read); // opening a draft acknowledges nothing
            t.Offline(); // the server out of reach: a notice, then Send again
            // While offline the send fails with a notice and the draft stays; once online, the
            // same Send succeeds and the draft leaves the list.
            Assert.Contains("alert: Network Error", t.Do("type 2 Can I have Friday off, please?", "tap Send"));
            t.Offline(false);
            screen = t.Do("choose OK", "tap Send");
            Assert.DoesNotContain("Day off", screen);
            screen = t.Do("pick 1 Outbox");
            Assert.Contains("Can I have Friday off, please?", Row(screen, "Day off"));
            Assert.Contains("I will be there.", Row(screen, "Flu shots"));
        }

        [Fact]
        public async Task PushOpensHomeForTheCaregiverAndTheLoginForAnother()
        {
            await using var t = await Start();
            var screen = t.Do("tap Messages", PushForMaria);
            // The notification is built from the push title and body.
            Assert.Contains("notification #7: Notification { title=Office text=Please call the office", screen);
            Assert.Contains("HomePageNew", t.Do("open"));
            // Logs out and registers caregiver 1002 on the same phone, so the push for 1001 no
            // longer matches the signed-in user.
            screen = t.Do("tool Logout", "choose Yes", "tap Register new Account", "type 1 1002", "type 2 care1002", "type 3 4021", "tap 4", "tap REGISTER CAREGIVER");
            Assert.Contains("James Carter", screen);
            // A push for another registered caregiver opens the login page for that caregiver
            // rather than the current one's home.
            screen = t.Do(PushForMaria, "open");
            Assert.Contains("LoginPage", screen);
            Assert.Contains("Maria Lopez", screen);
            Assert.Contains("Maria Lopez", t.Do("type 1 care1001", "tap LOGIN", "choose Later"));
        }

        [Fact]
        public async Task RefreshedTokenGoesToTheServerAtTheNextLoginOnce()
        {
            await using var t = await Start();
            // A token refreshed while logged out is not sent at once; it reaches the server at the
            // next successful login.
            t.Do("tool Logout", "choose Yes", "token tok-1");
            Assert.NotEqual("tok-1", t.State.NotificationTokens.GetValueOrDefault(501));
            Assert.Contains("HomePageNew", t.Do("type 1 care1001", "tap LOGIN", "choose Later"));
            Assert.Equal("tok-1", t.State.NotificationTokens[501]);
            // The server value is changed behind the app's back, so a second send would overwrite
            // it.
            t.State.NotificationTokens[501] = "other";
            t.Do("tool Logout", "choose Yes", "token tok-1", "type 1 care1001", "tap LOGIN"); // the update notice came an hour ago
            Assert.Equal("other", t.State.NotificationTokens[501]); // unchanged token: not sent again
        }

        [Fact]
        public async Task PushAfterTheSessionTimedOutOpensTheLogin()
        {
            await using var t = await Start();
            // Five hours since the last interaction is past the session limit, so the push opens
            // the login.
            Settings.Current.LAST_INTERACTION_TIME = DateTime.UtcNow.AddHours(-5);
            Assert.Contains("LoginPage", t.Do(PushForMaria, "open"));
            t.Do("type 1 care1001", "tap LOGIN", "choose Later");
            (Settings.Current.SESSION_TIMEOUT_LIMIT, Settings.Current.LAST_INTERACTION_TIME) = (0, DateTime.UtcNow.AddHours(-5)); // no timeout
            // With the limit set to zero the same five-hour gap is no timeout, and the push opens
            // home.
            Assert.Contains("HomePageNew", t.Do(PushForMaria, "open"));
        }

        [Fact]
        public async Task SpanAndDateFilterPickTheList()
        {
            await using var t = await Start();
            // The view models come straight from the container after registration, so they read
            // the same server and local draft store as the screens.
            var vm = AppContainer.Container.Resolve<MessageViewModel>();
            var sent = AppContainer.Container.Resolve<MessageSentViewModel>();
            // Saves a draft dated now and adds a sent message from three days back, so each span
            // has one item.
            sent.draftmessage = new DraftMessage { Title = "Note", MESSAGE_CONTENTS = "x" };
            await sent.SaveDraftMessage();
            t.State.Messages.Add(new Server.Message { Index = 50, MessageId = 150, UserNo = 501, Type = 2, Title = "Sent", Content = "y", From = "Maria Lopez", Read = true, At = DateTime.Now.AddDays(-3) });
            string Titles() => string.Join(",", vm.MessageItemsList.Select(m => m.MESSAGE_TITLE));
            await vm.FetchMessageList();
            Assert.Equal("Flu shots,Schedule change,Welcome", Titles()); // newest first
            vm.FROM_DATE = DateTime.Today.AddDays(-5);
            await vm.GetMessageListAsync();
            Assert.Equal("Flu shots,Schedule change,Welcome", Titles()); // one bound only: no filter
            // With the range from five days back to yesterday, today's inbox message drops out and
            // the two older ones stay.
            vm.TO_DATE = DateTime.Today.AddDays(-1);
            await vm.GetMessageListAsync();
            Assert.Equal("Schedule change,Welcome", Titles()); // both bounds count
            // Span 1 switches to sent messages; the three-day-old one lies inside the range.
            vm.MESSAGE_SPAN = 1;
            await vm.GetMessageListAsync();
            Assert.Equal("Sent", Titles());
            vm.MESSAGE_SPAN = 2;
            await vm.GetMessageListAsync();
            Assert.Equal("", Titles()); // today's draft is after the range
            // Clearing the to bound leaves a single bound, which again turns the filter off, so
            // the draft comes back.
            vm.TO_DATE = null;
            await vm.GetMessageListAsync();
            Assert.Equal("Note", Titles());
        }

        [Fact]
        public async Task DraftIsSavedInPlaceKeptWhenRefusedAndDeletedWhenSent()
        {
            await using var t = await Start();
            var messages = AppContainer.Container.Resolve<IMessageServcie>();
            var vm = AppContainer.Container.Resolve<MessageSentViewModel>();
            vm.draftmessage = new DraftMessage { Title = "Gloves" };
            // Saving twice updates the same draft rather than adding another, so exactly one draft
            // holds the later body.
            await vm.SaveDraftMessage();
            vm.draftmessage.MESSAGE_CONTENTS = "We are out of gloves.";
            await vm.SaveDraftMessage();
            var draft = Assert.Single(await messages.GetDraftMessageAsync());
            Assert.Equal(("Gloves", "We are out of gloves."), (draft.MESSAGE_TITLE, draft.MESSAGE_CONTENTS));
            (vm.MESSAGE_TITLE, vm.MESSAGE_DESC, vm.REPLY_MESSAGE_ID) = ("Gloves", "We are out of gloves.", 999); // a reply to no message
            // A reply to an unknown message id is refused, and the draft must survive it.
            await vm.SendCaregiverMessage();
            Assert.Single(await messages.GetDraftMessageAsync());
            vm.REPLY_MESSAGE_ID = 0;
            // A plain send succeeds, deletes the draft, and the server stores the message as Type
            // 2.
            await vm.SendCaregiverMessage();
            Assert.Empty(await messages.GetDraftMessageAsync());
            Assert.Equal(2, Msg(t, "Gloves").Type);
        }
    }
}
