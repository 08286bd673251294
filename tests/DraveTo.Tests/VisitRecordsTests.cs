using Xunit;

namespace DraveTo.Tests
{
    /// <summary>Visit records, part 1: aide tasks, signatures, shift note, break time and ADL/IADL (issue 6).</summary>
    public class VisitRecordsTests
    {
        const string Near = "gps 39.7991 -89.6441"; // Eleanor Brooks (client 301) lives at 39.7990, -89.6440
        /// <summary>
        /// The first 8 commands open the screening page, answer its three questions No and save;
        /// the last 2 check in. One test splits the array at 8 to answer the screening without
        /// checking in.
        /// </summary>
        static readonly string[] ClockIn = { "tap Screening Questions", "tap 1", "choose No", "tap 2", "choose No", "tap 3", "choose No", "tap Save", "tap CHECK-IN", "choose Check-in" };

        // Caregiver 1001 on the details page of today's visit 9003, clocked in there unless told not to.
        static async Task<(TestPhone, Server.Schedule)> OnVisit(bool clockIn = true)
        {
            // A fresh server means the visit's tasks, signatures and notes start empty in each
            // test.
            var t = await TestPhone.StartAsync();
            t.Do(Near);
            t.RegisterCaregiver();
            t.Do("tap Schedules", "tap Brooks");
            if (clockIn) t.Do(ClockIn);
            return (t, t.State.Schedules.Single(s => s.ScheduleNo == 9003));
        }

        /// <summary>
        /// Single throws when the task id is missing. Stored values seen here are 1 for Done, 2 for
        /// Declined and 0 for Not Done.
        /// </summary>
        static int Status(Server.Schedule x, string id) => x.Tasks.Single(k => k.TaskId == id).TaskStatus;

        [Fact]
        public async Task AideTasksAreMarkedGivenReasonsSavedAndShownAgain()
        {
            var (t, x) = await OnVisit();
            await using var _ = t;
            Assert.NotNull(x.CheckIn);
            var screen = t.Do("tap Daily Activity", "tap Bathing", "choose Done", "tap Medication Reminder", "choose Declined", "tap Cancel", "choose Save");
            Assert.Contains("alert: Alert! / Enter the reason for task Medication reminder.", screen); // a refused save on Cancel keeps the page and its marks
            screen = t.Do("choose Ok", "tap Save", "choose Update");
            Assert.Contains("alert: Alert! / Enter the reason for task Medication reminder.", screen); // the agency wants a reason for a declined task
            // Nothing reached the server: T01 is still 0 even though Bathing was marked Done.
            Assert.Equal(0, Status(x, "T01"));
            screen = t.Do("choose Ok", "tap Reason>>");
            // Reason>> opens the reason page for the declined task.
            Assert.Contains("Label: Declined reason", screen);
            screen = t.Do("type 1 Client refused the pills.", "tap Done", "tap Meal Preparation", "choose Done", "tap Save", "choose Update");
            Assert.Contains("row: Daily Activity | Done", screen); // mandatory tasks done, an optional one left: the list is complete
            // T01 Bathing Done is 1, T02 Declined is 2, T03 Meal Preparation Done is 1 and T04 is
            // left at 0.
            Assert.Equal(new[] { 1, 2, 1, 0 }, new[] { "T01", "T02", "T03", "T04" }.Select(k => Status(x, k)));
            // Tasks[1] is T02 by list position, and it carries the typed reason.
            Assert.Equal("Client refused the pills.", x.Tasks[1].TaskDeclineReason);
            screen = t.Do("tap Daily Activity");
            // Reopened rows show each status in capitals, with the reason link only on the
            // declined task.
            foreach (var row in new[] { "Bathing | DONE", "Medication Reminder | DECLINED | Reason>>", "Meal Preparation | DONE", "Light Housekeeping | NOT DONE" })
                Assert.Contains("row: " + row, screen);
            Assert.Contains("Editor: Client refused the pills.", t.Do("tap Reason>>"));
        }

        [Fact]
        public async Task SignaturesAreDrawnSavedWithThePositionShownAndDrawnAgain()
        {
            var (t, x) = await OnVisit();
            await using var _ = t;
            var screen = t.Do("tap Client Signature", "tap Sign", "tap Save");
            Assert.Contains("SignaturePad (blank)", screen); // an empty pad is refused
            Assert.Null(x.ClientSign);
            // One stroke is enough for the pad to be accepted.
            screen = t.Do("draw 1", "tap Save");
            Assert.Contains("row: Client Signature | Done", screen);
            // The signature is stored with the phone's current fix as strings.
            Assert.Equal(("39.7991", "-89.6441"), (x.ClientSign.Lat, x.ClientSign.Long));
            screen = t.Do("tap Client Signature");
            Assert.Contains("Image: (picture)", screen);
            Assert.Contains("Button: Edit Signature", screen);
            var first = x.ClientSign;
            t.Do("tap Edit Signature", "draw 1", "tap Save");
            // Editing replaces the stored signature object instead of changing the first one.
            Assert.NotSame(first, x.ClientSign);
            // The client signature leaves the caregiver signature unset; the two are saved
            // separately.
            Assert.Null(x.CaregiverSign);
            Assert.Contains("row: Caregiver Signature | Done", t.Do("tap Caregiver Signature", "tap Sign", "draw 1", "tap Save"));
            Assert.NotNull(x.CaregiverSign);
        }

        [Fact]
        public async Task ShiftNoteIsTypedSavedShownAndCancelAsksToSave()
        {
            var (t, x) = await OnVisit();
            await using var _ = t;
            var screen = t.Do("tap Shift Note", "type 1 Gave a bath.", "type 1 ");
            // Typing text and then clearing it leaves Save disabled.
            Assert.Contains("Button: Save (disabled)", screen); // nothing to save
            t.Do("type 1 Gave a bath.", "tap Save");
            Assert.Equal("Gave a bath.", x.ShiftNote);
            // An unsaved edit followed by Cancel asks whether to save.
            screen = t.Do("tap Shift Note", "type 1 Gave a bath. Client ate well.", "tap Cancel");
            Assert.Contains("alert: Warning! / You have not saved recently changed tasks.Do you want to Save?", screen);
            Assert.Contains("row: Shift Note | Done", t.Do("choose Save"));
            Assert.Equal("Gave a bath. Client ate well.", x.ShiftNote);
            Assert.Contains("Editor: Gave a bath. Client ate well.", t.Do("tap Shift Note"));
            Assert.DoesNotContain("alert:", t.Do("tap Cancel")); // nothing changed: nothing to save
            screen = t.Do("tap Shift Note", "type 1 Gave a bath. Client ate well. Walked!", "type 1 Gave a bath. Client ate well. Walked", "tap Cancel");
            Assert.Contains("alert: Warning! / You have not saved recently changed tasks.Do you want to Save?", screen); // a deleted character is a change too
            x.Approved = true; // the office approves the visit meanwhile: the server refuses the note
            // Saving after approval is refused with the approved message.
            Assert.Contains("alert: Alert! / Schedule has already been approved. You are not able to make changes.", t.Do("choose Save"));
            // After the alert the editor keeps the unsaved text.
            Assert.Contains("Editor: Gave a bath. Client ate well. Walked", t.Do("choose Ok"));
            Assert.Contains("alert: Alert! / Schedule has already been approved.", t.Do("tap Save"));
        }

        [Fact]
        public async Task BreakTimeIsStartedEndedDeletedAndAddedWithTwoTimes()
        {
            var (t, x) = await OnVisit();
            await using var _ = t;
            var screen = t.Do("tap Break Time", "tap Start Time");
            // Start Time stamps the break start on the server, and the end reads "- -" until it is
            // set.
            Assert.Contains("Label: - -", screen);
            Assert.NotNull(x.BreakStart);
            screen = t.Do("tap End Time");
            // End is stamped right after Start, so both hold the same text.
            Assert.Equal(x.BreakStart, x.BreakEnd);
            Assert.DoesNotContain("- -", screen);
            // Row 2 deletes the break once confirmed and clears the server's start.
            screen = t.Do("tap 2", "choose Ok");
            Assert.Null(x.BreakStart);
            Assert.Contains("toolbar: [Add]", screen);
            // Picks a start of 10:30 and an end of 10:15, then saves with control 5; an end before
            // the start is refused and nothing is stored.
            screen = t.Do("tool Add", "pick 3 10:30", "pick 4 10:15", "tap 5");
            Assert.Contains("alert: Alert! / Break end time must be greater than start time", screen);
            Assert.Null(x.BreakStart);
            t.Do("choose Ok", "pick 4 10:45", "tap 5");
            // With the end moved to 10:45 the save goes through, and times are stored as "h:mm AM"
            // text.
            Assert.Equal(("10:30 AM", "10:45 AM"), (x.BreakStart, x.BreakEnd));
            screen = t.Do("back", "tap Break Time");
            Assert.Contains("Label: 10:30 AM", screen);
            Assert.Contains("Label: 10:45 AM", screen);
        }

        [Fact]
        public async Task AdlIadlAnswersOnePerSectionAreSavedAndShownAgain()
        {
            var (t, x) = await OnVisit();
            await using var _ = t;
            var screen = t.Do("tap ADL - IADL", "tap Save");
            // Saving with nothing selected is refused.
            Assert.Contains("alert: Alert! / Please select task to save.", screen);
            screen = t.Do("choose Ok", "tap ADL", "tap Dressing", "tap Toileting");
            Assert.Contains("row: Toileting  {_ic_task_done.png}", screen);
            // Tapping Toileting after Dressing in the same section replaces the selection.
            Assert.DoesNotContain("Dressing  {", screen); // one observation per section
            t.State.Agency.CompanyId = 4022; // refused: the answers stay on screen to be saved again
            // The refused save keeps the ADL_IADLPage open.
            Assert.Contains("ADL_IADLPage", t.Do("back", "tap IADL", "tap Housekeeping", "back", "tap Save"));
            t.State.Agency.CompanyId = 4021;
            screen = t.Do("tap Save");
            Assert.Contains("row: ADL - IADL | Done", screen);
            // One record is stored per section, both with value 1.
            Assert.Equal(new[] { 103, 202 }, x.Adl.Select(a => a.AdlIadlIndexId));
            Assert.All(x.Adl, a => Assert.Equal(1, a.AdlIadlValue));
            Assert.Contains("row: Housekeeping  {_ic_task_done.png}", t.Do("tap ADL - IADL", "tap IADL"));
        }

        [Fact]
        public async Task AideTasksBeforeClockInWaitForTheScreeningAndAfterClockOutKeepMandatoryTasksDone()
        {
            var (t, x) = await OnVisit(clockIn: false);
            await using var _ = t;
            // Before clock-in the task list shows no Save button.
            Assert.DoesNotContain("Button: Save", t.Do("tap Daily Activity"));
            Assert.Contains("alert: Alert! / You have either not answered all the Screening questions", t.Do("tap Bathing"));
            // The reason link is gated on check-in rather than on the screening.
            Assert.Contains("alert: Alert! / You have not checked in, check in then try again", t.Do("choose Ok", "tap Reason>>"));
            t.Do("choose Ok", "tap Cancel");
            // Answers and saves the screening without checking in.
            t.Do(ClockIn.Take(8).ToArray());
            t.Do("tap Daily Activity", "tap Bathing", "choose Done", "tap Save", "choose Update");
            Assert.Equal(1, Status(x, "T01")); // the agency lets tasks be done before clock-in once the screening passed
            // Finishes the check-in with the remaining two commands.
            t.Do(ClockIn.Skip(8).ToArray());
            (x.CheckOut, x.Status) = (DateTime.Now, 2);
            // Leaving and reopening the visit reloads the page with the new status.
            var screen = t.Do("back", "tap Brooks", "tap Daily Activity", "tap Bathing", "choose Not Done", "tap Save");
            Assert.Contains("alert: Alert! / Mandatory tasks must be performed.", screen);
            // The refused change leaves T01 at 1.
            Assert.Equal(1, Status(x, "T01"));
        }

        [Fact]
        public async Task RecordPagesWaitForClockInAndASignatureForTheLocation()
        {
            var (t, x) = await OnVisit(clockIn: false);
            await using var _ = t;
            foreach (var row in new[] { "Client Signature", "Caregiver Signature", "Shift Note", "Break Time", "ADL - IADL" })
            {
                // Each record page is refused before check-in and returns to the details page.
                Assert.Contains("alert: Alert! / You have not checked in, check in then try again", t.Do("tap " + row));
                Assert.Contains("ScheduleDetailPage", t.Do("choose Ok"));
            }
            t.Do(ClockIn);
            var screen = t.Do("gps off", "tap Caregiver Signature", "tap Sign", "draw 1", "tap Save");
            // With GPS off the signature save is refused, and nothing is stored.
            Assert.Contains("alert: Location Service Error! / Location service is turned off.", screen);
            Assert.Null(x.CaregiverSign);
            // Once the fix returns, signing again saves without a fresh stroke, and the stored
            // latitude is the restored fix.
            t.Do("choose OK", Near, "tap Sign", "tap Save");
            Assert.Equal("39.7991", x.CaregiverSign?.Lat);
        }
    }
}
