/*
 * Drives a simulated phone through the client screens by sending text commands to TestPhone.Do and
 * asserting on the screen text it returns. Tests also edit or read the server state in t.State, to
 * set up data and to check what the app sent. Each test starts its own phone through Start, which
 * lets it change the company config before caregiver 1001 registers, and disposes it with await
 * using. Commands run in order against one navigation stack, so each step depends on the page the
 * previous one left open. Offline switches the server's reachability between steps.
 */
using System.Globalization;
using Autofac;
using DraveTo.Core.BL.BusinessEntities;
using DraveTo.Core.Models.JSON;
using DraveTo.Core.Services;
using DraveTo.Forms;
using Xunit;

namespace DraveTo.Tests
{
    /// <summary>Clients and their tabs, POC and pictures, open schedules, caregiver badge, settings, help and error reports (issue 9).</summary>
    public class ClientTests
    {
        // Caregiver 1001 registered, the company config changed first where a test needs it.
        static async Task<TestPhone> Start(Action<JCompanyConfig> config = null)
        {
            var t = await TestPhone.StartAsync();
            // The callback edits the server-side config before registration, so the app sees the
            // changed values from its first contact as this caregiver; a null callback leaves the
            // defaults.
            config?.Invoke(t.State.Config);
            t.RegisterCaregiver();
            return t;
        }

        /// <summary>
        /// Formats a day relative to today as invariant yyyy-MM-dd, optionally followed by a time
        /// suffix, the form the calendar picker takes and prints: Day(4, "T09:30") is the date four
        /// days ahead with T09:30 appended.
        /// </summary>
        static string Day(int offset, string time = "") =>
            DateTime.Today.AddDays(offset).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + time;

        [Fact]
        public async Task ClientsOpenProfileScheduleDirectionsAndShiftNotesTabs()
        {
            await using var t = await Start();
            // Sets client 301's birth date to one day short of 85 years ago, so the birthday falls
            // tomorrow and the age label must read 84; an age taken from the year difference alone
            // would give 85.
            t.State.Clients.Single(c => c.ClientNo == 301).Info.DOB = DateTime.Today.AddYears(-85).AddDays(1).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
            var screen = t.Do("tap Clients");
            Assert.Contains("[1] row: Brooks, Eleanor", screen);
            Assert.Contains("[3] row: Nguyen, Harold", screen);
            screen = t.Do("tap Brooks");
            Assert.Contains("tabs: <Profile> [Schedule] [Directions] [Shift Notes]", screen);
            Assert.Contains("Label: Female", screen);
            Assert.Contains("Label: ( 84 years )", screen); // her birthday is tomorrow
            Assert.Contains("Label: eleanor.brooks@example.com", screen);
            Assert.Contains("Label: CM41-Park ,Linda", screen);
            // Tapping the first address opens a map query built from street, city, state and zip
            // joined with commas; the additional address is passed on as the single line it is
            // stored as.
            Assert.Contains("q=12 Oak Street, Springfield, IL, 62701", t.Do("tap 1"));
            Assert.Contains("q=400 Elm Avenue, Springfield, IL 62702", t.Do("tap 400 Elm Avenue, Springfield, IL 62702"));
            Assert.Contains("Tuesdays and Thursdays", t.Do("tap NOTES"));
            screen = t.Do("tap Close", "tab Schedule");
            Assert.Contains("row: 08:00 AM - 10:00 AM | Personal Care", screen);
            Assert.DoesNotContain("ic_add", screen); // Eleanor is no CDS client
            screen = t.Do("pick 1 All");
            // With the All filter the schedule tab lists three visits for this client, counted as
            // screen lines that hold a row marker.
            Assert.Equal(3, screen.Split('\n').Count(l => l.Contains("row: ")));
            Assert.Contains("ScheduleDetailPage", t.Do("tap 09:00 AM - 11:00 AM"));
            Assert.Contains("turn north on 5th Street", t.Do("back", "tab Directions"));
            screen = t.Do("tab Shift Notes");
            Assert.Contains("assisted with bath", screen);
            Assert.DoesNotContain("Prepared dinner", screen);
            // Shift notes start with the caregiver's own notes; Other's shows only other
            // caregivers' notes and All shows both, so each pick is checked for both presence and
            // absence.
            screen = t.Do("pick 1 Other's");
            Assert.Contains("Prepared dinner", screen);
            Assert.DoesNotContain("assisted with bath", screen);
            screen = t.Do("pick 1 All");
            Assert.Contains("Prepared dinner", screen);
            Assert.Contains("assisted with bath", screen);
            screen = t.Do("back", "tap Nguyen", "tab Schedule");
            Assert.Contains("Label: Male", screen);
            // For a CDS client the schedule tab offers ic_add, which opens the add form with that
            // client already chosen.
            screen = t.Do("tap ic_add");
            Assert.Contains("AddCDSSchedulePage", screen);
            Assert.Contains("Nguyen, Harold", screen);
        }

        [Fact]
        public async Task ProfileOpensPocPageOrPdfAndClientPictures()
        {
            await using var t = await Start();
            // Two photos belong to client 301 and one to 302, each taken on a different day, so
            // the picture page can be checked both for filtering by client and for order.
            t.State.Photos.Add((0, new JClientPhoto { ClientNo = 301, ClientImagesData = new byte[] { 1 }, PhotoTakenDate = "12/01/2025 09:00 AM" }));
            t.State.Photos.Add((0, new JClientPhoto { ClientNo = 301, ClientImagesData = new byte[] { 2 }, PhotoTakenDate = "12/02/2025 10:00 AM" }));
            t.State.Photos.Add((0, new JClientPhoto { ClientNo = 302, ClientImagesData = new byte[] { 3 }, PhotoTakenDate = "12/03/2025 11:00 AM" }));
            var screen = t.Do("tap Clients", "tap Brooks", "tap View POC");
            Assert.Contains("PocViewPage", screen);
            // Takes the single screen line carrying a WebView, keeps the text after the marker as
            // the URL, and fetches it to check that the served page is this client's plan of care.
            var url = screen.Split('\n').Single(l => l.Contains("WebView: ")).Split("WebView: ")[1].Trim();
            Assert.Contains("Plan of Care: Eleanor Brooks", await new HttpClient().GetStringAsync(url));
            screen = t.Do("back", "tap Client Pictures");
            Assert.Contains("ClientPicturePage", screen);
            // IndexOf greater than zero shows the newer photo is on screen, and its date coming
            // before the older one's shows newest-first order.
            Assert.True(screen.IndexOf("12/02/2025 10:00 AM") > 0 && screen.IndexOf("12/02/2025") < screen.IndexOf("12/01/2025"), "newest first");
            Assert.DoesNotContain("12/03/2025", screen);
            screen = t.Do("back", "back", "tap Nguyen", "tap View POC"); // Harold's plan of care is the older kind: a PDF
            // For a PDF plan of care the app raises a storage alert; choosing Go to Settings opens
            // the app settings screen, and the PDF file name and its MIME type also appear on the
            // screen.
            Assert.Contains("alert: Storage Error!", screen);
            screen = t.Do("choose Go to Settings");
            Assert.Contains("APPLICATION_SETTINGS", screen);
            Assert.Contains("POC_302_v1.pdf", screen);
            Assert.Contains("typ=application/pdf", screen);
        }

        [Fact]
        public async Task ListsPulledWhileTheServerIsDownKeepWhatTheyShow()
        {
            await using var t = await Start();
            t.Do("tap Clients", "tap Brooks", "tab Shift Notes", "tab Schedule");
            // From here on the server is unreachable, so each refresh must keep the rows loaded
            // while online rather than clearing them.
            t.Offline();
            Assert.Contains("row: 08:00 AM - 10:00 AM", t.Do("refresh"));
            Assert.Contains("assisted with bath", t.Do("tab Shift Notes", "refresh"));
            Assert.Contains("row: Brooks, Eleanor", t.Do("back", "refresh"));
            foreach (var (list, row) in new[] { ("Messages", "| Flu shots |"), ("Open Schedules", "row: Nguyen, Harold") })
            {
                // Each list is opened while online so that it loads once; the server is then cut
                // off and a refresh must still show the known row.
                t.Offline(false);
                t.Do("back", "tap " + list);
                t.Offline();
                Assert.Contains(row, t.Do("refresh"));
            }
        }

        [Fact]
        public async Task OpenSchedulesMarkInterestInTheListAndCalendar()
        {
            await using var t = await Start();
            var screen = t.Do("tap Open Schedules");
            Assert.Contains("[1] row: Nguyen, Harold | Springfield | Companion", screen);
            Assert.Contains("[5] row: Brooks, Eleanor | Springfield | Respite", screen);
            Assert.Contains("Are you interested", t.Do("tap 2"));
            // The first tap only asks; cancelling must leave the server's interest list empty.
            t.Do("choose Cancel");
            Assert.Empty(t.State.Interested);
            screen = t.Do("tap 2", "choose Yes", "tap 6", "choose Yes");
            // Two confirmed taps leave two rows carrying the interested icon.
            Assert.Equal(2, screen.Split('\n').Count(l => l.Contains("_ic_interested.png")));
            Assert.Contains("not interested", t.Do("tap 2"));
            // Tapping a marked row asks to withdraw; after Yes, only the pair for the other
            // schedule is left on the server.
            t.Do("choose Yes");
            Assert.Equal(new[] { (501, 9503) }, t.State.Interested);
            t.Offline(); // the server out of reach: a notice, no crash
            Assert.Contains("alert: Network Error", t.Do("tap 4", "choose Yes"));
            t.Offline(false);
            screen = t.Do("choose OK", "tool Calendar");
            Assert.Contains("Schedule MonthView", screen);
            // In the month view green marks a schedule the caregiver is interested in and gray one
            // they are not.
            Assert.Contains("(Brooks, Eleanor) Springfield {green}", screen);
            Assert.Contains("(Nguyen, Harold) Springfield {gray}", screen);
            // Picking a day switches to that day's view; the other interested schedule falls on a
            // different day, so it is absent.
            screen = t.Do("pick 1 " + Day(4));
            Assert.Contains("Schedule DayView " + Day(4) + ": ", screen);
            Assert.DoesNotContain("Brooks", screen);
            // The logged exception count is read before and after the empty slot pick, so any
            // exception raised and logged by the pick would show up as a difference.
            var log = AppContainer.Container.Resolve<ILogService>();
            var errors = await log.GetExceptionCount();
            t.Do("pick 1 " + Day(4, "T03:00")); // an empty time slot: nothing happens
            Assert.Equal(errors, await log.GetExceptionCount());
            // Picking a slot that holds an open schedule asks for interest; Yes turns it green and
            // records (501, 9502) on the server.
            screen = t.Do("pick 1 " + Day(4, "T09:30"), "choose Yes");
            Assert.Contains("(Delgado, Rosa) Springfield {green}", screen);
            Assert.Contains((501, 9502), t.State.Interested);
        }

        [Fact]
        public async Task BadgeShowsTheCaregiversFieldsAndPhoto()
        {
            await using var t = await Start();
            var screen = t.Do("tap View Badge");
            Assert.Contains("CaregiverBadgePage", screen);
            foreach (var field in new[] { "Sunrise Home Care", "Maria Lopez", "Emp Id : 1001", "Home Health Aide", "Issued on : 01/02/2025", "Valid till : 12/31/2026", "CPR certified" })
                Assert.Contains("row: " + field, screen);
            Assert.Equal(2, screen.Split('\n').Count(l => l.Contains("(picture)"))); // company logo and caregiver photo
        }

        [Fact]
        public async Task SettingsShowConfigVersionUpdateHelpAndSendErrorLogs()
        {
            // Sets the past-day limit to 3 and turns check-in/out off before registering, so
            // Settings must show 3 Days and No.
            await using var t = await Start(c => (c.PastDaySchedule, c.CanCheckInOut) = (3, false));
            var screen = t.Do("tap Settings");
            Assert.Contains("PAST SCHEDULE LIMIT | 3 Days", screen);
            Assert.Contains("CAN CHECK-IN/CHECK-OUT | No", screen);
            Assert.Contains("Version 1.0 | Application Version is up to date", screen);
            // With an empty exception log, the report page says there is nothing to send.
            Assert.Contains("There are no logs available.", t.Do("tap REPORT ERROR"));
            var log = AppContainer.Container.Resolve<ILogService>();
            // Two exceptions are written straight through the log service, so the report page now
            // has logs to send.
            await log.InsertException(new ExceptionInfo { MODULE = "Clients", FUNCTION_NAME = "Fetch", LOG_DESC = "timeout", LOG_TIME = DateTime.Now });
            await log.InsertException(new ExceptionInfo { MODULE = "Visit", FUNCTION_NAME = "CheckIn", LOG_DESC = "no gps", LOG_TIME = DateTime.Now });
            screen = t.Do("back", "tap REPORT ERROR");
            Assert.Contains("Label: Send Logs", screen);
            // Sending posts the logged descriptions in insertion order as one error report and
            // then clears the local log down to zero.
            screen = t.Do("tap 1", "choose Send");
            Assert.Contains("alert: Success / Your error logs were received.", screen);
            Assert.Contains("There are no logs available.", screen);
            Assert.Equal(new[] { "timeout", "no gps" }, t.State.ErrorLogs.Single().ERROR_LIST.Select(e => e.LOG_DESCRIPTION));
            Assert.Equal(0, await log.GetExceptionCount());
            screen = t.Do("choose OK", "tap VIEW HELP");
            Assert.Contains("row: Check In / Check Out", screen);
            // Each help topic opens a WebView at that topic's help page.
            Assert.Contains("WebView: https://apps.example/MobileServicesLive/WindowsHelp/Schedules.html", t.Do("tap Schedules"));
            // After a restart and a fresh login the server reports a newer version, and the
            // download icon opens the store listing by package id.
            t.Restart();
            screen = t.Do("type 1 care1001", "tap LOGIN", "choose Later", "tap Settings");
            Assert.Contains("Version 1.1 available for update", screen);
            Assert.Contains("market://details?id=com.example.homecare", t.Do("tap ic_dwd_app.png"));
        }

        [Fact]
        public async Task CompanyConfigMasksClientDetailsAndHidesShiftNotesTheBadgeAndPoc()
        {
            // One config masks three client detail fields and hides shift notes, the badge and the
            // plan-of-care link.
            await using var t = await Start(c => (c.HideClientDetails, c.ShowClientShiftNotes, c.IsClientBadgeVisible, c.PocTypeIncluded) = ("1,2,3", false, false, false));
            Assert.DoesNotContain("View Badge", t.Phone.Screen());
            var screen = t.Do("tap Clients", "tap Brooks");
            // The trailing newline makes the match fail if any tab follows Directions, which shows
            // that Shift Notes is gone.
            Assert.Contains("tabs: <Profile> [Schedule] [Directions]\n", screen);
            Assert.DoesNotContain("12 Oak Street", screen);
            Assert.DoesNotContain("eleanor.brooks", screen);
            Assert.DoesNotContain("010-4001", screen);
            // Each of the three masked fields becomes a label of asterisks, counted on trimmed
            // lines so that indentation does not matter.
            Assert.Equal(3, screen.Split('\n').Count(l => l.Trim() == "Label: *********"));
            Assert.DoesNotContain("View POC", screen);
        }

        [Fact]
        public async Task ClientDeviceOpensTheRegisteredClientWithTheCaregiversOwnNotes()
        {
            await using var t = await TestPhone.StartAsync();
            // No caregiver is registered here: the phone registers as client 7001 instead, and
            // caregiver 1002 then logs in on it.
            t.Do("tap Register as Client", "type 1 7001", "type 2 client7001", "type 3 4021", "tap 4", "tap REGISTER CLIENT");
            var screen = t.Do("type 1 1002", "type 2 care1002", "tap LOGIN CAREGIVER", "choose Later", "tap Client Profile");
            Assert.Contains("BROOKS, ELEANOR", screen);
            screen = t.Do("tab Schedule", "pick 1 All");
            // Assert.Single fails on zero or on several rows, so exactly one visit is listed even
            // under All.
            Assert.Single(screen.Split('\n'), l => l.Contains("row: "));
            Assert.Contains("04:00 PM - 06:00 PM", screen); // James Carter's visit, not Maria Lopez's
            screen = t.Do("tab Shift Notes");
            Assert.Contains("Prepared dinner", screen);
            Assert.DoesNotContain("assisted with bath", screen);
        }
    }
}
