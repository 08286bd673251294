/*
 * Covers the caregiver's visit screens: the schedule list with its Previous, Today and Upcoming
 * tabs, the detail page, check-in and check-out with their gates, mileage, acknowledgement and new
 * CDS schedules. Start places the phone at a GPS position before registering caregiver 1001. Tests
 * then edit the server's schedules and config through t.State, drive the app through TestPhone
 * commands, and read the records back with Visit. Two tests call ScheduleDetailsViewModel directly
 * to check the gate messages and the geofence distance. CheckedIn marks a visit on the server as
 * started an hour ago, and several checks rely on that.
 */
using System.Globalization;
using Autofac;
using DraveTo.Core.BL.BusinessEntities;
using DraveTo.Core.Models.DataModels;
using DraveTo.Core.ViewModels;
using DraveTo.Forms;
using Xunit;

namespace DraveTo.Tests
{
    /// <summary>Schedule list, details, clock-in/out, mileage, acknowledgement and new CDS schedules (issue 5).</summary>
    public class ScheduleTests
    {
        /// <summary>
        /// Near is 0.0001° of latitude, about 11 m, north of the client's home; Far is 0.0110°
        /// north, about 1223 m, which is 1023 m past a 200 m allowed range, the figure the geofence
        /// messages report.
        /// </summary>
        const string Near = "gps 39.7991 -89.6441", Far = "gps 39.8100 -89.6440"; // Eleanor Brooks (client 301) lives at 39.7990, -89.6440

        // Caregiver 1001 registered, the phone at the given position, config changed first where a test needs it.
        static async Task<TestPhone> Start(string gps = Near, Action<Core.Models.JSON.JCompanyConfig> config = null)
        {
            var t = await TestPhone.StartAsync();
            config?.Invoke(t.State.Config);
            // The position is set before registering, so every location read during the test
            // starts from it.
            t.Do(gps);
            t.RegisterCaregiver();
            return t;
        }

        /// <summary>
        /// Single throws unless exactly one server schedule has this number.
        /// </summary>
        static Server.Schedule Visit(TestPhone t, int no) => t.State.Schedules.Single(s => s.ScheduleNo == no);

        static Server.Schedule CheckedIn(TestPhone t, int no)
        {
            // Sets check-in to an hour ago and status 1, the same status a check-in through the
            // app leaves, so the visit reads as in progress.
            var x = Visit(t, no);
            (x.CheckIn, x.Status) = (DateTime.Now.AddHours(-1), 1);
            return x;
        }

        /// <summary>
        /// Invariant MM/dd/yyyy, the form the detail page prints dates in.
        /// </summary>
        static string Today => DateTime.Today.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);

        [Fact]
        public async Task ListShowsPreviousTodayUpcomingRefreshesAndOpensDetails()
        {
            await using var t = await Start();
            var screen = t.Do("tap Schedules");
            Assert.Contains("row: Brooks, Eleanor | 08:00 AM - 10:00 AM | Personal Care", screen);
            Assert.Contains("row: Nguyen, Harold | 02:00 PM - 04:00 PM | Companion", screen);
            screen = t.Do("pick 1 Previous");
            Assert.Contains("<Previous>", screen);
            // On the Previous tab the later day comes first.
            Assert.True(screen.IndexOf("Nguyen, Harold | 01:00 PM") < screen.IndexOf("Brooks, Eleanor | 09:00 AM"), "latest day first");
            screen = t.Do("pick 1 Upcoming");
            Assert.Contains("row: Delgado, Rosa | 10:00 AM - 12:00 PM | Homemaker", screen);
            Assert.DoesNotContain("Respite", screen); // Aisha Khan's visit
            screen = t.Do("pick 1 Today");
            Assert.Contains("<Today>", screen);
            Assert.Contains("Brooks, Eleanor | 08:00 AM", screen);
            // A status changed on the server reaches the row only through refresh; status 2 shows
            // the completed icon.
            Visit(t, 9004).Status = 2;
            Assert.Contains("_ic_completed_status.png", t.Do("refresh").Split('\n').Single(l => l.Contains("Nguyen")));
            Assert.Contains("ScheduleDetailPage", t.Do("tap Brooks"));
        }

        [Fact]
        public async Task DetailsShowTheVisitNotesAndMenuWithMarks()
        {
            await using var t = await Start();
            var screen = t.Do("tap Schedules", "tap Brooks");
            foreach (var s in new[] { "Brooks, Eleanor", "08:00 AM - 10:00 AM", "Not Started", "Personal Care", "Button: CHECK-IN", "Button: CHECK-OUT (disabled)" })
                Assert.Contains(s, screen);
            // A missing client signature shows the red error icon, while the caregiver signature
            // only offers the next arrow.
            Assert.Contains("row: Client Signature  {_ic_error_red.png", screen);
            Assert.Contains("row: Caregiver Signature  {_ic_next_right.png}", screen);
            Assert.DoesNotContain("ADL - IADL", t.Do("back", "tap Nguyen")); // not part of Harold Nguyen's care
            screen = t.Do("back", "tap Brooks", "tap 1");
            Assert.Contains("Bring gloves; the client prefers a morning bath.", screen);
            // Answering all three screening questions No and saving marks the item done and stores
            // three answers on the visit.
            screen = t.Do("tap Cancel", "tap Screening Questions", "tap 1", "choose No", "tap 2", "choose No", "tap 3", "choose No", "tap Save");
            Assert.Contains("row: Screening Questions | Done  {_ic_task_done.png", screen);
            Assert.Equal(3, Visit(t, 9003).Covid.Count);
            Assert.Contains("row: Daily Activity | Done  {_ic_task_done.png", t.Do("back", "pick 1 Previous", "tap Brooks")); // all tasks done
            t.Offline(); // the page says so instead of loading for ever
            screen = t.Do("back", "tap Brooks");
            Assert.Contains("alert: Network Error", screen);
            // After the error alert no busy indicator may be left on screen.
            Assert.DoesNotContain("(working...)", screen);
        }

        [Fact]
        public async Task ClockInNeedsScreeningAndTheClientsPlaceThenRecordsTimeAndPosition()
        {
            await using var t = await Start(Far);
            // The first gate is screening: with no answers saved, check-in is refused before
            // location matters.
            var screen = t.Do("tap Schedules", "tap Brooks", "tap CHECK-IN", "choose Check-in");
            Assert.Contains("alert: Error! / You have either not answered all the Screening questions", screen);
            t.Do("choose Ok", "tap Screening Questions", "tap 1", "choose No", "tap 2", "choose No", "tap 3", "choose No", "tap Save");
            // With screening done the geofence comes next: at Far the app reports 1023 m past the
            // 200 m range, and no check-in reaches the server.
            screen = t.Do("tap CHECK-IN", "choose Check-in");
            Assert.Contains("Your current location is 1023 meters away from allowed range. Allowed range is 200 meters", screen);
            Assert.Null(Visit(t, 9003).CheckIn);
            // Moving Near and reopening the details lets check-in go through.
            screen = t.Do("choose OK", Near, "back", "tap Brooks", "tap CHECK-IN", "choose Check-in");
            Assert.Contains("In Progress", screen);
            Assert.Contains("Label: " + Today, screen);
            Assert.Contains("Button: CHECK-OUT", screen);
            Assert.DoesNotContain("CHECK-OUT (disabled)", screen);
            // The server keeps the latitude as the reported text and sets status 1.
            Assert.Equal(("39.7991", 1), (Visit(t, 9003).InLat, Visit(t, 9003).Status));
        }

        [Fact]
        public async Task ClockOutNamesMandatoryItemsThenCompletesTheVisit()
        {
            // Shift notes are made mandatory, so the check-out refusal must name them.
            await using var t = await Start(config: c => c.ShiftNoteMandatory = true);
            var x = CheckedIn(t, 9003);
            var screen = t.Do("tap Schedules", "tap Brooks", "tap CHECK-OUT", "choose Check-out");
            // The refusal names the undone mandatory tasks and then every other missing item, all
            // in one message.
            Assert.Contains("Please complete before check-out: mandatory tasks not done (Bathing, Medication reminder), Client Signature, Shift Note, Mileage, Screening Questions.", screen);
            // Each missing item is filled in directly on the server record rather than through the
            // screens.
            x.Tasks.ForEach(k => k.TaskStatus = 1);
            t.State.CovidQuestions.ForEach(q => x.Covid[q.Id] = new Server.Answer { Text = "No" });
            (x.TasksSaved, x.ClientSign, x.ShiftNote, x.Mileage) = (true, new Server.Sig { Image = "AA==" }, "All good", 4);
            screen = t.Do("choose Ok", "tap CHECK-OUT", "choose Check-out");
            Assert.Contains("Completed", screen);
            Assert.Equal(2, x.Status);
            // The check-out label joins today's date with the stored check-out time formatted as
            // hh:mm tt.
            Assert.Contains("Label: " + Today + " " + x.CheckOut.Value.ToString("hh:mm tt", CultureInfo.InvariantCulture), screen);
            Assert.Contains("_ic_completed_status.png", t.Do("back").Split('\n').Single(l => l.Contains("Brooks")));
        }

        [Fact]
        public async Task MileageAsksReimbursementChecksTheDestinationAndSaves()
        {
            await using var t = await Start(config: c => c.DestinationMandatory = true);
            CheckedIn(t, 9003);
            CheckedIn(t, 9004);
            var screen = t.Do("tap Schedules", "tap Nguyen", "tap Mileage & Destination");
            // The first tap asks a yes/no question; once it is answered, the next tap opens the
            // mileage dialog directly.
            Assert.Contains("action sheet: Do you have any reimbursable mileage for today?", screen);
            Assert.Contains("row: Mileage & Destination | No", t.Do("choose No"));
            Assert.True(Visit(t, 9004).MileageReimbursed);
            Assert.Contains("dialog: AlertDialog { title=MILEAGE & DESTINATION", t.Do("tap Mileage & Destination |")); // answered: the prompt opens directly
            screen = t.Do("choose Cancel", "back", "tap Brooks", "tap Mileage & Destination", "choose Yes", "field 1 12", "choose Save");
            // With destination mandatory, 12 miles without a destination is refused.
            Assert.Contains("alert: Alert! / Please enter destination.", screen);
            t.Do("choose OK", "tap Mileage & Destination", "choose Yes", "field 1 0", "field 2 Pharmacy", "choose Save");
            // Zero miles are refused even when a destination is given.
            Assert.Contains("Mileage can not be zero.", t.Phone.Screen());
            screen = t.Do("choose OK", "tap Mileage & Destination", "choose Yes", "field 1 12", "field 2 Pharmacy", "choose Save");
            // A valid entry shows as 12 Miles Pharmacy and is stored as a float along with its
            // destination.
            Assert.Contains("row: Mileage & Destination | 12 Miles Pharmacy", screen);
            Assert.Equal((12f, "Pharmacy", false), (Visit(t, 9003).Mileage.Value, Visit(t, 9003).Destination, Visit(t, 9003).MileageReimbursed));
        }

        [Fact]
        public async Task AcknowledgementSavesAndShowsTheAnswer()
        {
            await using var t = await Start();
            var screen = t.Do("tap Schedules", "tap Brooks", "tap Acknowledgement");
            // Acknowledgement needs a check-in first.
            Assert.Contains("You have not checked in, check in then try again", screen);
            CheckedIn(t, 9004);
            screen = t.Do("choose Ok", "back", "tap Nguyen", "tap Acknowledgement", "choose Yes");
            Assert.Contains("row: Acknowledgement | Yes", screen);
            Assert.False(Visit(t, 9004).CaregiverAck);
            Assert.Contains("row: Acknowledgement | No", t.Do("tap Acknowledgement |", "choose No"));
            Assert.True(Visit(t, 9004).CaregiverAck);
        }

        [Fact]
        public async Task NewCdsScheduleIsValidatedCreatedOpenedAndListed()
        {
            await using var t = await Start();
            // Clearing client 303's job types makes it a client with none.
            t.State.Client(303).JobTypes.Clear();
            var screen = t.Do("tap Schedules", "tap 4", "tap Create");
            // Creating with nothing picked names both missing fields.
            Assert.Contains("Client Name must be selected", screen);
            Assert.Contains("Job Type must be selected", screen);
            screen = t.Do("choose OK", "pick 1 Nguyen, Harold", "tap 2");
            Assert.Contains("row: Job types of Private Pay", screen);
            screen = t.Do("back", "pick 1 Delgado, Rosa", "tap 2"); // none of the last client's job types
            Assert.Contains("Label: Client is not registered with any job type", screen);
            Assert.DoesNotContain("row: CDS-RESP", screen);
            // A 15:00 to 16:30 request overlaps this caregiver's 02:00 PM to 04:00 PM visit with
            // the same client by an hour, so the server refuses it and names that visit.
            screen = t.Do("back", "pick 1 Nguyen, Harold", "tap 2", "tap CDS-RESP", "pick 4 15:00", "pick 5 16:30", "tap Create");
            Assert.Contains("alert: Authorization failed / The schedule overlaps your schedule with Nguyen, Harold", screen);
            t.Offline();
            // 17:00 to 18:00 is free, but the server is cut off, so creation fails with the
            // connection message.
            screen = t.Do("choose OK", "pick 4 17:00", "pick 5 18:00", "tap Create");
            Assert.Contains("alert: Authorization failed / Connection refused", screen);
            t.Offline(false);
            // Back online, the same times succeed and the new visit opens.
            screen = t.Do("choose OK", "tap Create");
            Assert.Contains("ScheduleDetailPage", screen);
            Assert.Contains("05:00 PM - 06:00 PM", screen);
            var x = t.State.Schedules.Last();
            // Checks the stored record: client 302, caregiver 501, the chosen job type and today's
            // date.
            Assert.Equal((302, 501, "CDS-RESP", DateTime.Today), (x.ClientNo, x.CaregiverNo, x.JobType, x.Date));
            Assert.Contains("row: Nguyen, Harold | 05:00 PM - 06:00 PM | CDS-RESP", t.Do("back", "back"));
            t.Offline(); // the form can still be left when the clients can't be read
            // ic_add opens the form, and Cancel must return to the list even though the client
            // list cannot load.
            Assert.Contains("ScheduleListPage", t.Do("tap ic_add", "tap Cancel"));
        }

        [Fact]
        public async Task ListKeepsToTheCompanysDayWindow()
        {
            await using var t = await Start();
            // Adds visits 8 and 7 days back and 14 and 15 days ahead; only the inner two fall
            // inside the window the list shows.
            foreach (var (no, day) in new[] { (9101, -8), (9102, -7), (9103, 14), (9104, 15) })
                t.State.Schedules.Add(new Server.Schedule
                {
                    ScheduleNo = no, CaregiverNo = 501, ClientNo = 303, Date = DateTime.Today.AddDays(day), Start = "07:00 AM", End = "08:00 AM", JobType = "Day " + day
                });
            var screen = t.Do("tap Schedules", "pick 1 Previous");
            Assert.Contains("Day -7", screen);
            Assert.DoesNotContain("Day -8", screen);
            screen = t.Do("pick 1 Upcoming");
            Assert.Contains("Day 14", screen);
            Assert.DoesNotContain("Day 15", screen);
        }

        [Fact]
        public async Task CheckInAndOutGatesNameWhatIsWrong()
        {
            await using var t = await Start();
            var vm = AppContainer.Container.Resolve<ScheduleDetailsViewModel>();
            // Runs the gate for one schedule and returns null when it passes, otherwise the
            // message left in MESSAGE_DESC.
            string Gate(int no, bool checkIn)
            {
                vm.SCHEDULE_NO = no;
                var run = vm.ValidateCheckInOut(checkIn);
                // Runs the work queued for the main thread until the task completes; a
                // continuation waiting for that thread would otherwise never run, and the loop
                // would not end.
                while (!run.IsCompleted) { Xamarin.Forms.StandInHost.RunPending(); Thread.Sleep(10); }
                return run.Result ? null : vm.MESSAGE_DESC;
            }
            Assert.Contains("Check-in is allowed only on the day of the schedule", Gate(9005, true));
            Assert.Contains("already been approved", Gate(9001, false));
            Assert.Contains("You have not checked in to this schedule", Gate(9004, false));
            // With 9003 checked in, checking in to 9004 is refused and the message names the open
            // visit.
            CheckedIn(t, 9003);
            Assert.Contains("still checked in to the schedule of Brooks, Eleanor", Gate(9004, true));
            // Setting 9003 back to status 0 frees the caregiver for another check-in.
            Visit(t, 9003).Status = 0;
            t.State.Config.COVIDQuestionMandatory = false; // the server lets it pass; the app's own screening gate still holds
            Assert.Null(Gate(9004, true));
            var screen = t.Do("tap Schedules", "tap Nguyen", "tap CHECK-IN", "choose Check-in");
            Assert.Contains("alert: Alert! / You have either not answered all the Screening questions or selected Unexpected answers.", screen);
        }

        [Fact]
        public async Task GeofenceMeasuresToTheNearestClientAddress()
        {
            await using var t = await Start();
            var vm = AppContainer.Container.Resolve<ScheduleDetailsViewModel>();
            // Enforcing a 200 m range makes distance decide the result.
            vm.CompanyConfig = new CompanyConfig { ENFORCE_MAX_DISTANCE_VERIFICATION = true, MAX_DISTANCE_RANGE = 200 };
            vm.ScheduleDetails = new ScheduleDetails
            {
                CLIENT_LATITUDE = "39.7990", CLIENT_LONGITUDE = "-89.6440",
                ClientAddress = new() { new ClientAdditionalAdddres { CLIENT_LATITUDE = "39.8010", CLIENT_LONGITUDE = "-89.6300" } }
            };
            // A point about 14 m from the additional address passes, and the view model keeps that
            // address as the client position it measured against.
            Assert.Equal("", vm.ValidateGeoFencing(true, 39.8011, -89.6301, out _));
            Assert.Equal(("39.8010", "-89.6300"), (vm.CLIENT_LATITUDE, vm.CLIENT_LONGITUDE));
            Assert.Equal("", vm.ValidateGeoFencing(true, 39.7999, -89.6440, out _)); // 100 m from home
            // A check-out 0.0110° north of home, about 1223 m away, exceeds the 200 m range, so it
            // is refused, and the same message reports 1023 m past the range.
            Assert.Contains("Check-Out cannot be performed", vm.ValidateGeoFencing(false, 39.8100, -89.6440, out _));
            Assert.Contains("1023 meters away", vm.ValidateGeoFencing(false, 39.8100, -89.6440, out _));
            vm.ScheduleDetails.CAN_SKIP_LOC = true;
            // CAN_SKIP_LOC passes the check even at a point kilometres away.
            Assert.Equal("", vm.ValidateGeoFencing(true, 39.9, -89.6, out _));
        }
    }
}
