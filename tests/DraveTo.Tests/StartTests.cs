using Autofac;
using DraveTo.Core.BL.BusinessEntities;
using DraveTo.Core.Services;
using DraveTo.Core.Utility;
using DraveTo.Forms;
using Xunit;

namespace DraveTo.Tests
{
    /// <summary>Registration, login, accounts, home, logout, session timeout and error logs (issue 4), and LogService (issue 2).</summary>
    public class StartTests
    {
        [Fact]
        public async Task FirstStartRegistersCaregiverAndAWrongPasswordStaysOnThePage()
        {
            // Each test gets its own HOME, settings and server, and disposing stops the server, so
            // no registration carries over.
            await using var t = await TestPhone.StartAsync();
            // A first start with no account on the phone opens the service selector.
            Assert.Contains("ServiceSelectorPage", t.Phone.Screen());
            var screen = t.Do("tap Register as Caregiver", "tap Terms and Conditions");
            Assert.Contains("TermsConditionPage", screen);
            // The wrong password keeps the registration page and shows an alert, not Home.
            screen = t.Do("tap Close", "type 1 1001", "type 2 wrong", "type 3 4021", "tap 4", "tap REGISTER CAREGIVER");
            Assert.Contains("RegistrationPage", screen);
            Assert.Contains("Invalid Caregiver ID or password", screen);
            // Only field 2 is retyped after OK. The ID and agency fields keep what was typed
            // before.
            screen = t.Do("choose OK", "type 2 care1001", "tap REGISTER CAREGIVER");
            Assert.Contains("HomePageNew", screen);
            Assert.Contains("Maria Lopez", screen);
            Assert.Contains("Sunrise Home Care", screen);
        }

        [Fact]
        public async Task LogServiceKeepsCountsSendsAndClearsErrorLogs()
        {
            await using var t = await TestPhone.StartAsync();
            t.RegisterCaregiver();
            var log = AppContainer.Container.Resolve<ILogService>();
            // Asserted before anything is logged: with no logs to send, the sync returns code
            // -100, not a success.
            Assert.Equal(-100, (await log.SyncLogDataAsync()).Code);
            await log.InsertException(new ExceptionInfo { MODULE = "Visit", FUNCTION_NAME = "CheckIn", LOG_DESC = "boom", LOG_TIME = DateTime.Now });
            await log.InsertException(new ExceptionInfo { MODULE = "Visit", FUNCTION_NAME = "CheckOut", LOG_DESC = "bang", LOG_TIME = DateTime.Now });
            Assert.Equal(2, await log.GetExceptionCount());
            var sent = await log.SyncLogDataAsync();
            Assert.True(sent.IsSucess);
            // A successful send empties the local log.
            Assert.Equal(0, await log.GetExceptionCount());
            // Both entries arrive in one upload, in the order they were inserted.
            Assert.Equal(new[] { "boom", "bang" }, t.State.ErrorLogs.Single().ERROR_LIST.Select(e => e.LOG_DESCRIPTION));
        }

        [Fact]
        public async Task ClientDeviceChecksAccessOnRestartAndLetsAnAssignedCaregiverIn()
        {
            await using var t = await TestPhone.StartAsync();
            t.Do("tap Register as Client", "type 1 7001", "type 2 wrong", "type 3 4021", "tap 4");
            // The flag is static and the phone reset leaves it alone, so the finally must restore
            // it or later tests run offline.
            Android.StandInHost.NetworkConnected = false;
            try { Assert.Contains("Label: No internet connection.", t.Do("tap REGISTER CLIENT", "choose OK")); }
            finally { Android.StandInHost.NetworkConnected = true; }
            // The network is back and the fields still hold the wrong password, so this time the
            // server's refusal shows.
            var screen = t.Do("tap REGISTER CLIENT");
            Assert.Contains("ClientRegistrationPage", screen);
            Assert.Contains("Invalid Client ID or Password", screen);
            screen = t.Do("choose OK", "type 2 client7001", "tap REGISTER CLIENT");
            Assert.Contains("LoginPage", screen);
            Assert.Contains("Brooks Eleanor", screen);
            // The registered device is recorded on the server against client 301.
            Assert.Equal(301, t.State.Devices.Last().ClientNo);
            var shown = new List<string>();
            // Collects every page shown during the restart. It is unsubscribed in the finally so
            // later commands and tests add nothing.
            Action<Xamarin.Forms.Page> seen = p => shown.Add(p.GetType().Name);
            Xamarin.Forms.StandInHost.PageShown += seen;
            try { screen = t.Restart(); }
            finally { Xamarin.Forms.StandInHost.PageShown -= seen; }
            // Only page types count, NavigationPage excluded and repeats collapsed. The order
            // splash, access check, login is part of the check.
            Assert.Equal(new[] { "SplashPage", "CheckAccessForClientPage", "LoginPage" }, shown.Where(n => n.EndsWith("Page") && n != "NavigationPage").Distinct());
            Assert.Contains("LOGIN CAREGIVER", screen);
            // Caregiver 1002 with 1001's password must fail.
            screen = t.Do("type 1 1002", "type 2 care1001", "tap LOGIN CAREGIVER");
            Assert.Contains("Invalid Caregiver ID or password", screen);
            screen = t.Do("choose OK", "type 2 care1002", "tap LOGIN CAREGIVER", "choose Later");
            Assert.Contains("HomePageNew", screen);
            Assert.Contains("James Carter", screen);
            Assert.Contains("row: Client Profile", screen);
            // A client device's Home has no Messages row.
            Assert.DoesNotContain("row: Messages", screen);
            Assert.Contains("BROOKS, ELEANOR", t.Do("tap Client Profile"));
            t.State.Agency.CompanyId = 4022; // the server refuses the check: after its message, the login
            Assert.Contains("alert: Error / Unknown agency reference number.", t.Restart());
            Assert.Contains("LOGIN CAREGIVER", t.Do("choose OK"));
        }

        [Fact]
        public async Task RestartOpensLoginForOneAccountAndTheAccountListForTwo()
        {
            await using var t = await TestPhone.StartAsync();
            t.RegisterCaregiver();
            // With one account registered, a restart goes straight to its login.
            var screen = t.Restart();
            Assert.Contains("LoginPage", screen);
            Assert.Contains("Maria Lopez", screen);
            Assert.DoesNotContain("Login with other Account", screen);
            // Field 1 here is the password, and this one is not Maria's.
            screen = t.Do("type 1 care1002", "tap LOGIN");
            Assert.Contains("Invalid password.", screen);
            screen = t.Do("choose OK", "tap Register new Account");
            Assert.Contains("RegistrationPage", screen);
            Assert.Contains("James Carter", t.Do("type 1 1002", "type 2 care1002", "type 3 4021", "tap 4", "tap REGISTER CAREGIVER"));
            screen = t.Restart();
            // With two accounts, a restart opens the account list instead.
            Assert.Contains("UserAccountPage", screen);
            Assert.Contains("row: James Carter | Sunrise Home Care", screen);
            Assert.Contains("row: Maria Lopez | Sunrise Home Care", screen);
            screen = t.Do("tap Maria Lopez");
            Assert.Contains("LoginPage", screen);
            Assert.Contains("Maria Lopez", screen);
            Assert.DoesNotContain("James Carter", screen);
            screen = t.Do("type 1 care1001", "tap LOGIN");
            // The server's default answer offers 1.1, so the notice shows at login. Later goes on
            // to Home.
            Assert.Contains("new version (1.1)", screen);
            screen = t.Do("choose Later");
            Assert.Contains("HomePageNew", screen);
            Assert.Contains("Maria Lopez", screen);
        }

        /// <summary>
        /// Columns: offered version, mandatory flag, warnings already given, expected notice text
        /// (null for none).
        /// </summary>
        [Theory]
        [InlineData("1.0", true, 0, null)]                    // not newer than the manifest's 1.0: no notice
        [InlineData("1.1", true, 0, "[Download Now] [Later]")] // mandatory, warnings left: the user may wait
        [InlineData("1.1", true, 3, "Upgrade Available")]      // mandatory, warnings used up: store, then back to login
        [InlineData("1.1", false, 3, "[Download Now] [Later]")] // not mandatory: offered, never forced
        public async Task LoginShowsTheUpdateNoticeTheServerAsksFor(string latest, bool mandatory, int warned, string notice)
        {
            await using var t = await TestPhone.StartAsync();
            t.RegisterCaregiver();
            (t.State.AppUpdate.LatestVersion, t.State.AppUpdate.Mandatory) = (latest, mandatory);
            t.Restart();
            // Set after Restart, which drops the in-memory Settings, so the login reads this
            // count.
            Settings.Current.FREQ_TO_CHECK_UPDATES = warned;
            var screen = t.Do("type 1 care1001", "tap LOGIN");
            if (notice == null) { Assert.Contains("HomePageNew", screen); Assert.DoesNotContain("alert:", screen); return; }
            Assert.Contains(notice, screen);
            Assert.Contains("new version (1.1)", screen);
            // Where Later is offered, the notice text is all that is checked.
            if (notice.Contains("Later")) return;
            // A forced update opens the store page, then returns to login.
            screen = t.Do("choose Download Now");
            Assert.Contains("market://details?id=com.example.homecare", screen);
            Assert.Contains("LoginPage", screen);
            t.Do("type 1 care1001", "tap LOGIN");
            Android.StandInHost.NetworkConnected = false; // Download Now while offline: the network notice, then the login again
            try { Assert.Contains("LoginPage", t.Do("choose Download Now", "choose OK")); }
            finally { Android.StandInHost.NetworkConnected = true; }
        }

        [Fact]
        public async Task HomeFollowsTheCompanyConfigAndLogoutIsRecorded()
        {
            await using var t = await TestPhone.StartAsync();
            // Set before registering so Home is built with the badge hidden.
            t.State.Config.IsClientBadgeVisible = false;
            var screen = t.RegisterCaregiver();
            Assert.Contains("Image: (picture)", screen);
            Assert.Contains("Maria Lopez", screen);
            Assert.Contains("(Sunrise Home Care)", screen);
            Assert.DoesNotContain("View Badge", screen);
            // Caregiver 1001 has two unread messages.
            Assert.Contains("row: Messages | (02)", screen);
            // Rows are compared in order. The splits strip the " |" detail and the "  {" marker to
            // leave the titles.
            Assert.Equal(new[] { "Clients", "Schedules", "Messages", "Open Schedules", "Settings" },
                screen.Split('\n').Where(l => l.Contains("row: ")).Select(l => l.Split("row: ")[1].Split(" |")[0].Split("  {")[0]));
            // No keeps Home and records nothing.
            screen = t.Do("tool Logout", "choose No");
            Assert.Contains("HomePageNew", screen);
            Assert.Empty(t.State.LogoutAudits);
            screen = t.Do("tool Logout", "choose Yes");
            Assert.Contains("LoginPage", screen);
            // Exactly one audit, carrying the caregiver ID and the agency.
            Assert.Equal(("1001", 4021), t.State.LogoutAudits.Select(a => (a.UserID, a.CompanyId)).Single());
            screen = t.Do("tap Register new Account", "type 1 1003", "type 2 care1003", "type 3 4021", "tap 4", "tap REGISTER CAREGIVER");
            Assert.Contains("row: Messages", screen);
            Assert.DoesNotContain("(00)", screen); // no unread message: no count
            screen = t.Do("tool Logout", "choose Yes");
            // Two accounts are now registered, so logout opens the account list, not the login.
            Assert.Contains("UserAccountPage", screen);
            Assert.Equal("1003", t.State.LogoutAudits.Last().UserID);
        }

        [Theory]
        [InlineData(29, "ScheduleListPage")]
        [InlineData(31, "LoginPage")]
        public async Task AnActionAfterTheSessionTimeoutReturnsToLogin(int idleMinutes, string page)
        {
            await using var t = await TestPhone.StartAsync();
            t.RegisterCaregiver();
            // Pins the limit so the data, 29 and 31 minutes, falls on either side of it.
            Assert.Equal(30, Settings.Current.SESSION_TIMEOUT_LIMIT);
            Settings.Current.LAST_INTERACTION_TIME = DateTime.UtcNow.AddMinutes(-idleMinutes);
            var screen = t.Do("tap Schedules");
            Assert.Contains(page, screen);
            // The timeout message appears only past the 30-minute limit.
            Assert.Equal(idleMinutes > 30, screen.Contains("Your login session has timed out"));
            if (idleMinutes > 30) Assert.Contains("HomePageNew", t.Do("choose Login", "type 1 care1001", "tap LOGIN", "choose Later"));
        }

        [Fact]
        public async Task ErrorLogsAreSentAtLoginAndKeptWhileTheServerRefusesThem()
        {
            await using var t = await TestPhone.StartAsync();
            t.RegisterCaregiver();
            // Logged out so the next login is the one that sends the logs.
            t.Do("tool Logout", "choose Yes");
            var log = AppContainer.Container.Resolve<ILogService>();
            await log.InsertException(new ExceptionInfo { MODULE = "Visit", FUNCTION_NAME = "CheckIn", LOG_DESC = "boom", LOG_TIME = DateTime.Now });
            t.State.Agency.CompanyId = 4022; // the server no longer knows the agency
            // A refused send returns code 101 and keeps the entry for the next try.
            Assert.Equal(101, (await log.SyncLogDataAsync()).Code);
            Assert.Equal(1, await log.GetExceptionCount());
            t.State.Agency.CompanyId = 4021;
            await log.InsertException(new ExceptionInfo { MODULE = "Visit", FUNCTION_NAME = "CheckOut", LOG_DESC = "bang", LOG_TIME = DateTime.Now });
            // The login sends both pending entries, the one refused earlier first.
            Assert.Contains("HomePageNew", t.Do("type 1 care1001", "tap LOGIN", "choose Later"));
            Assert.Equal(new[] { "boom", "bang" }, t.State.ErrorLogs.Single().ERROR_LIST.Select(e => e.LOG_DESCRIPTION));
            // The upload carries the user number of the caregiver who logged in.
            Assert.Equal(501, t.State.ErrorLogs.Single().UserParams.UserNo);
            Assert.Equal(0, await log.GetExceptionCount());
        }
    }
}
