using Autofac;
using DraveTo.Core.Infras;
using DraveTo.Core.ViewModels;
using DraveTo.Forms;
using Xunit;

namespace DraveTo.Tests
{
    /// <summary>Visit records, part 2: vitals, screening, survey, patient identification, voice, POC acknowledgement, photos (issue 7).</summary>
    public class VisitRecords2Tests
    {
        /// <summary>
        /// Row label that opens the screening questions page; OnVisit and the screening tests share
        /// it.
        /// </summary>
        const string Screening = "tap Screening Questions";
        /// <summary>
        /// Answers No to each of the three screening questions, the answers that let check-in go
        /// ahead; a Yes blocks it, as the screening test shows.
        /// </summary>
        static readonly string[] AnswerNo = { "tap fever", "choose No", "tap cough", "choose No", "tap close contact", "choose No" };

        // A caregiver on the details page of today's visit, clocked in there unless told not to
        // (9003: Maria Lopez at Eleanor Brooks; 9004: Maria at Harold Nguyen; 9012: James Carter at Rosa Delgado).
        static async Task<(TestPhone, Server.Schedule)> OnVisit(int no = 9003, bool clockIn = true)
        {
            // Maps the schedule number to the caregiver id, the GPS fix sent before registering
            // and the client row tapped on the schedule list. Any number other than 9004 and 9012
            // gets the 9003 values, while the final lookup still searches for the number given.
            var (id, gps, client) = no switch
            {
                9004 => ("1001", "gps 39.7701 -89.6701", "Nguyen"),
                9012 => ("1002", "gps 39.8201 -89.6101", "Delgado"),
                _ => ("1001", "gps 39.7991 -89.6441", "Brooks"),
            };
            // Each scenario gets its own HOME, settings and server, so no state carries over
            // between tests.
            var t = await TestPhone.StartAsync();
            // The fix is set before anything else so that location-dependent saves later in the
            // flow have one.
            t.Do(gps);
            // The password follows the same "care" + id pattern as RegisterCaregiver's default.
            t.RegisterCaregiver(id, "care" + id);
            t.Do("tap Schedules", "tap " + client);
            // Builds Screening, the three No answers, Save, CHECK-IN and the confirming choice as
            // one 10-command sequence run in that order.
            if (clockIn) t.Do(AnswerNo.Prepend(Screening).Concat(new[] { "tap Save", "tap CHECK-IN", "choose Check-in" }).ToArray());
            // Single throws if the server holds no schedule with this number, so a wrong mapping
            // fails here rather than in the test body.
            return (t, t.State.Schedules.Single(s => s.ScheduleNo == no));
        }

        [Fact]
        public async Task VitalsOfEveryKindAreValidatedSavedAndListed()
        {
            var (t, x) = await OnVisit(9012);
            await using var _ = t;
            // Saving a pulse reading with nothing typed shows the blank-entry error first.
            var screen = t.Do("tap Vitals", "tap Pulse | Add", "tap Save");
            Assert.Contains("alert: Error! / Please enter Pulse.", screen);
            // Each tuple holds the row to tap, an out-of-range value, its expected error and a
            // value that should be accepted.
            var kinds = new[]
            {
                ("Pulse | Add", "400", "Pulse must be a number from 20 to 250.", "72"),
                ("Temperature | Add", "abc", "Temperature must be a number from 90 to 110.", "98.6"),
                ("Gulcose | Add", "0", "Blood Gulcose must be a number above 0.", "110"),
                ("Weight | Add", "-3", "Weight must be a number above 0.", "142.5"),
                ("Oximetry | Add", "101", "O2 Sat must be a number from 0 to 100.", "97"),
            };
            // Dismisses the blank-entry alert and returns to the vitals list so the loop starts
            // from the list.
            t.Do("choose OK", "back");
            foreach (var (row, bad, message, good) in kinds)
            {
                // The bad value is refused with its own message, and the reading page stays open.
                Assert.Contains("alert: Error! / " + message, t.Do("tap " + row, "type 1 " + bad, "tap Save"));
                // After OK the page is still open; retyping the good value saves it, and the list
                // row shows the value followed by its unit in parentheses, e.g. " | 72 (".
                Assert.Contains(" | " + good + " (", t.Do("choose OK", "type 1 " + good, "tap Save"));
            }
            // Field 1 is SYS and field 2 is DIA, so 80 over 120 is refused.
            screen = t.Do("tap Blood Pressure | Add", "type 1 80", "type 2 120", "tap Save");
            Assert.Contains("alert: Error! / SYS must be higher than DIA.", screen);
            screen = t.Do("choose OK", "type 1 120", "type 2 80", "tap Save");
            Assert.Contains("| 120/80 (mmHg)", screen);
            // Once all six kinds hold a reading, no row offers Add any more.
            Assert.DoesNotContain("| Add", screen);
            var v = x.Vitals;
            // The server-side Vitals fields are compared in the same order the kinds were entered.
            Assert.Equal(new[] { "72", "98.6", "110", "142.5", "97", "120/80" }, new[] { v.PulseValue, v.TemperatureValue, v.BloodGulcoseValue, v.Weightvalue, v.O2SatValue, v.BpValue });
            Assert.Contains("row: Vitals | Done", t.Do("back"));
            Assert.Contains("Entry (): 72", t.Do("tap Vitals", "tap Pulse |"));   // a new reading starts from the last one
        }

        [Fact]
        public async Task ScreeningAnswersAreSavedWithTheirReasonAndGateClockIn()
        {
            var (t, x) = await OnVisit(clockIn: false);
            await using var _ = t;
            // Saving with no question answered is refused.
            Assert.Contains("alert: Alert! / Please answer all the screening question(s).", t.Do(Screening, "tap Save"));
            var screen = t.Do("choose Ok", "tap fever", "choose No", "tap cough", "choose Yes");
            // Answering Yes to the cough question opens the reason page.
            Assert.Contains("SurevyQuesitonReasonPage", screen);
            t.Do("type 1 Mild cough since yesterday", "tap Done", "tap close contact", "choose No");
            screen = t.Do("tap Save");
            // An unexpected answer is still saved, but the visit is stopped with an alert.
            Assert.Contains("alert: Alert / Please do not start the visit. Call the office at (555) 010-2000.", screen);
            // Covid is keyed by question number: fever is 1 and cough is 2; the typed reason is
            // stored with the Yes.
            Assert.Equal((true, "Mild cough since yesterday"), (x.Covid[2].Actual, x.Covid[2].Reason));
            Assert.False(x.Covid[1].Actual);
            screen = t.Do("choose Ok", "tap CHECK-IN", "choose Check-in");
            // Check-in is refused while a saved answer is unexpected, and CheckIn stays null on
            // the server.
            Assert.Contains("You have either not answered all the Screening questions or selected unexpected answers.", screen);
            Assert.Null(x.CheckIn);
            // Changing cough to No and saving clears the block, so check-in then succeeds.
            t.Do("choose Ok", Screening, "tap cough", "choose No", "tap Save", "tap CHECK-IN", "choose Check-in");
            Assert.NotNull(x.CheckIn);
            screen = t.Do(Screening, "tap fever");
            // After check-in the screening page is read-only: Save is disabled and tapping a
            // question raises an alert.
            Assert.Contains("Button: Save (disabled)", screen);
            Assert.Contains("alert: Alert! / You can't do change as checkin is done.", screen);
        }

        [Fact]
        public async Task SurveyAnswersNeedTheReasonTheyAskForAndAreSaved()
        {
            var (t, x) = await OnVisit();
            await using var _ = t;
            // Answering No to the medications question asks for a reason, but Done can be tapped
            // without giving one.
            var screen = t.Do("tap Survey Question", "tap safe and clean", "choose Yes", "tap medications", "choose No");
            Assert.Contains("Label: Unexpected input reason", screen);
            screen = t.Do("tap Done", "tap fall since", "choose No", "tap Save");
            // The save is refused while a required reason is blank, and the server holds no
            // answers.
            Assert.Contains("alert: Alert! / Reason can not be balnk.", screen);
            Assert.Empty(x.Survey);
            // The Reason>> link reopens the reason page for the answer that needs it.
            t.Do("choose Ok", "tap Reason>>", "type 1 Refused the evening dose", "tap Done");
            x.Approved = true; // the office approves the visit meanwhile: the server refuses the answers
            // Cancel offers to save; the refused save leaves the survey page open with its alert.
            screen = t.Do("tap Cancel", "choose Save");
            Assert.Contains("SurveryQuestionPage", screen);
            Assert.Contains("alert: Alert! / The Survey answers could not be saved.", screen);
            // A direct Save meets the same refusal while the visit stays approved.
            Assert.Contains("alert: Alert! / The Survey answers could not be saved.", t.Do("choose Ok", "tap Save"));
            x.Approved = false;
            // With approval cleared, the same answers save and the details row turns Done.
            Assert.Contains("row: Survey Question | Done", t.Do("choose Ok", "tap Save"));
            // Survey is keyed by question id; only the first of ids 11 to 13 was answered Yes.
            Assert.Equal(new[] { true, false, false }, new[] { 11, 12, 13 }.Select(k => x.Survey[k].Actual));
            Assert.Equal("Refused the evening dose", x.Survey[12].Reason);
            // Reopening the page shows the saved answer together with its reason link.
            Assert.Contains("row: Did the client take the medications as prescribed? | Answer: No | Reason>>", t.Do("tap Survey Question"));
        }

        [Fact]
        public async Task PatientIdentifiersAreToggledSavedAndShownAgain()
        {
            var (t, x) = await OnVisit();
            await using var _ = t;
            // Saving with no identifier selected is refused.
            Assert.Contains("alert: Alert! / Please Select an Patient Identifier.", t.Do("tap Patient Identification", "tap Save"));
            // Tapping Verbal confirmation twice toggles it back off; selected rows read "|
            // Selected" and unselected ones end in "  {}".
            var screen = t.Do("choose Ok", "tap Photo ID", "tap Home address", "tap Verbal confirmation", "tap Verbal confirmation");
            Assert.Contains("row: Photo ID | Selected", screen);
            Assert.Contains("row: Verbal confirmation  {}", screen);
            // Save asks for a confirmation, answered with Update.
            Assert.Contains("row: Patient Identification | Done", t.Do("tap Save", "choose Update"));
            Assert.Equal(new[] { "Photo ID", "Home address" }, x.PatientIds);
            // Deselecting Photo ID and saving replaces the server's list instead of adding to it;
            // reopening the page shows the stored selection.
            screen = t.Do("tap Patient Identification", "tap Photo ID", "tap Save", "choose Update", "tap Patient Identification");
            Assert.Equal(new[] { "Home address" }, x.PatientIds);
            Assert.Contains("row: Photo ID  {}", screen);
            Assert.Contains("row: Home address | Selected", screen);
        }

        [Fact]
        public async Task VoiceIsRecordedSavedFetchedAndPlayed()
        {
            var (t, x) = await OnVisit();
            await using var _ = t;
            var screen = t.Do("tap Voice recording", "tap _ic_audio_play_disabled.png");
            Assert.Contains("VoiceRecordingPage", screen); // nothing recorded yet: the player stays shut
            // About 1.3 s of recording shows a timer of 00:01, in whole seconds.
            screen = t.Do("tap _ic_audio_mic.png", "wait 1.3", "tap _ic_audio_pause.png");
            Assert.Contains("Label: 00:01", screen);
            // Pausing alone uploads nothing.
            Assert.Null(x.Voice);
            // Save uploads the recording to the visit.
            t.Do("tap _ic_audio_save.png");
            Assert.True(x.Voice.Length > 100); // ~1.3 s on the stand-in recorder
            // Reopening and playing fetches the recording; the music icon shows the downloaded
            // file's name.
            screen = t.Do("back", "tap Voice recording", "tap _ic_audio_play.png", "tap ic_music");
            // Takes the file name from the single label line that starts with Audiofile_.
            var name = screen.Split('\n').Single(l => l.Contains("Label: Audiofile_")).Trim()["Label: ".Length..];
            // The file written under HOME's sdcard holds the same bytes the server received.
            Assert.Equal(x.Voice, File.ReadAllBytes(Path.Combine(Environment.GetEnvironmentVariable("HOME"), "sdcard", name)));
            Assert.Contains("row: Voice recording | Done", t.Do("back", "back"));
            t.Do("tap Voice recording");
            t.Offline(); // the network drops as the player opens
            Assert.Contains("AudioPlayerPage", t.Do("tap _ic_audio_play.png", "tap ic_music")); // nothing to play, and no crash
        }

        [Fact]
        public async Task PocIsViewedThenAcknowledgedWithASignature()
        {
            var (t, _) = await OnVisit();
            await using var __ = t;
            t.Do("tap POC Acknowledgement");
            t.Offline(); // the network drops while the POC is fetched
            Assert.Contains("alert: Network Error", t.Do("tap View POC"));
            t.Offline(false);
            var screen = t.Do("choose OK", "tap View POC"); // the button works again
            // Cuts the URL out of the single WebView line so the served POC text can be fetched
            // directly over HTTP.
            var url = screen.Split('\n').Single(l => l.Contains("WebView: ")).Trim()["WebView: ".Length..];
            using (var http = new HttpClient())
                Assert.Contains("Check blood pressure, pulse and temperature at each visit.", await http.GetStringAsync(url));
            screen = t.Do("back", "tap Continue to Acknowledgement");
            // Continuing without checking the acknowledge statement is refused.
            Assert.Contains("alert: Alert! / Please check Acknowledge statement", screen);
            // Checks the statement, continues, signs with one stroke and saves.
            screen = t.Do("choose Ok", "toggle I have read", "tap Continue to Acknowledgement", "tap Sign", "draw 1", "tap Save");
            Assert.Contains("Label: POC Acknowledged", screen);
            Assert.DoesNotContain("Continue to Acknowledgement", screen);
            var ack = t.State.PocAcks.Single();
            // Exactly one acknowledgement is stored, recorded against this visit's client, POC
            // version, user and schedule 9003.
            Assert.Equal((301, 2, 501, 9003), (ack.ClientNo, ack.Version, ack.UserNo, ack.ScheduleNo));
            Assert.Contains("row: POC Acknowledgement | Done", t.Do("back"));
            // Reopening the page still shows the POC as acknowledged.
            Assert.Contains("Label: POC Acknowledged", t.Do("tap POC Acknowledgement"));
        }

        [Fact]
        public async Task OlderPocOpensItsPdfSnapshotAndHasNothingToAcknowledge()
        {
            var (t, _) = await OnVisit(9004);
            await using var __ = t;
            var screen = t.Do("tap POC Acknowledgement");
            // This visit's POC offers no acknowledgement button.
            Assert.DoesNotContain("Continue to Acknowledgement", screen);
            screen = t.Do("tap View POC", "choose OK"); // the storage notice of a fresh phone, then the snapshot
            // The snapshot is handed to a viewer as a PDF.
            Assert.Contains("typ=application/pdf", screen);
            // The snapshot file under HOME's sdcard starts with a PDF header and carries the plan
            // text as a text-show operator.
            var pdf = File.ReadAllText(Path.Combine(Environment.GetEnvironmentVariable("HOME"), "sdcard", "POC_302_v1.pdf"));
            Assert.StartsWith("%PDF-", pdf);
            Assert.Contains("(Do the laundry on Fridays.) Tj", pdf);
        }

        [Fact]
        public async Task VisitPhotosAreTakenCommentedSentAndShownInTheGallery()
        {
            var (t, _) = await OnVisit();
            await using var __ = t;
            var screen = t.Do("tap Capture Client picture", "tool Send");
            // Sending before any photo is taken is refused.
            Assert.Contains("alert: Alert! / Please take/select camera image to save.", screen);
            t.Do("choose Ok");
            foreach (var comment in new[] { "Client in the garden", "Kitchen after cleaning" })
            {
                screen = t.Do("tool Take Photo");
                if (t.State.Photos.Count == 0) t.Do("choose OK"); // the first photo asks for the camera's permissions
                else Assert.DoesNotContain("alert:", screen);
                Assert.False(Xamarin.Forms.StandInPlugins.GetNativeControl((Xamarin.Forms.VisualElement)t.Phone.Find("1")).IsFocused); // the comment box waits for a tap
                // Types the comment, sends it and confirms the save.
                screen = t.Do("type 1 " + comment, "tool Send", "choose Save");
                Assert.Contains("alert: Success / Image saved successfully", screen);
                // Reopens the capture page so the next round starts there and the gallery is
                // reloaded.
                t.Do("choose Ok", "tap Capture Client picture");
            }
            // The server holds both comments in the order they were sent.
            Assert.Equal(new[] { "Client in the garden", "Kitchen after cleaning" }, t.State.Photos.Select(p => p.Photo.Comments));
            // Every stored photo is tied to visit 9003.
            Assert.All(t.State.Photos, p => Assert.Equal(9003, p.ScheduleNo));
            screen = t.Do("screen");
            // The preview shows the first gallery photo's comment, read-only.
            Assert.Contains("Editor: Client in the garden (disabled)", screen);
            Assert.Equal(3, screen.Split('\n').Count(l => l.Contains("Image: (picture)"))); // the preview and two in the gallery
            // Tapping gallery image 3 shows the second photo's comment.
            Assert.Contains("Editor: Kitchen after cleaning (disabled)", t.Do("tap 3"));
            // Reads the opacity of the current page's first Grid, which must be back at 1 after
            // each failed send.
            double Opacity() => Xamarin.Forms.StandInHost.CurrentPage.Descendants().OfType<Xamarin.Forms.Grid>().First().Opacity;
            t.State.Config.IsClientPhotoIncluded = false; // the server refuses the photo: after the notice the page is bright again
            Assert.Contains("alert: Failed", t.Do("tool Take Photo", "tool Send", "choose Save"));
            t.Do("choose Ok");
            Assert.Equal(1, Opacity());
            // The Cancel path with an unsent photo offers two Save choices, reaches the same
            // refusal and also restores the page.
            Assert.Contains("alert: Failed", t.Do("tap Cancel", "choose Save", "choose Save"));
            t.Do("choose Ok");
            Assert.Equal(1, Opacity());
        }

        [Fact]
        public async Task CancellingAnUnsavedUnexpectedScreeningAnswerOffersToSaveIt()
        {
            var (t, x) = await OnVisit(clockIn: false);
            await using var _ = t;
            // Answering Yes, typing a reason and then cancelling without saving triggers the
            // warning.
            var screen = t.Do(Screening, "tap fever", "choose Yes", "type 1 38.5 C this morning", "tap Done", "tap Cancel");
            Assert.Contains("alert: Warning! / You have not saved recently changed Answer.Do you want to Save?", screen);
            t.Do("choose Save", "choose Ok");
            // Choosing Save from the warning stores question 1 with its reason.
            Assert.Equal((true, "38.5 C this morning"), (x.Covid[1].Actual, x.Covid[1].Reason));
        }

        [Theory]
        [InlineData(VITAL_MENUITEM.TEMP, "89.9", "Temperature must be a number from 90 to 110.")]
        [InlineData(VITAL_MENUITEM.TEMP, " 110 ", "")]
        [InlineData(VITAL_MENUITEM.PULSE, "20", "")]
        [InlineData(VITAL_MENUITEM.PULSE_OXIMETRY, "100", "")]
        [InlineData(VITAL_MENUITEM.WEIGHT, "0", "Weight must be a number above 0.")]
        [InlineData(VITAL_MENUITEM.GULCOSE, "  ", "Please enter Blood Gulcose.")]
        [InlineData(VITAL_MENUITEM.BP, "120/", "Please enter DIA.")]
        [InlineData(VITAL_MENUITEM.BP, "90/90", "SYS must be higher than DIA.")]
        public async Task ANewReadingIsCheckedAgainstItsKindsRange(VITAL_MENUITEM kind, string value, string error)
        {
            // The app must be started so that AppContainer can resolve the view model.
            await using var t = await TestPhone.StartAsync();
            // The same value goes into every field, so only the field that matches VitalType
            // decides the result.
            var vm = AppContainer.Container.Resolve<VitalsNewReadingViewModel>();
            vm.VitalType = kind;
            // For "120/" the split gives "120" and "", so DIA is blank; a value without a slash
            // leaves DIA blank too.
            var bp = value.Split('/');
            (vm.Temperature, vm.Pulse, vm.O2Sat, vm.Weight, vm.Gulcose) = (value, value, value, value, value);
            (vm.BloodPressureSYS, vm.BloodPressureDIA) = (bp[0], bp.Length > 1 ? bp[1] : "");
            // An empty string means the reading passed. So 110 with surrounding spaces, pulse 20
            // and O2 100 are inclusive bounds, while 89.9, weight 0 and 90/90 fail.
            Assert.Equal(error, vm.ValidateVitalItem());
        }
    }
}
