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
            await using var t = await TestPhone.StartAsync();
            Assert.Contains("ServiceSelectorPage", t.Phone.Screen());
            var screen = t.Do("tap Register as Caregiver", "tap Terms and Conditions");
            Assert.Contains("TermsConditionPage", screen);
            screen = t.Do("tap Close", "type 1 1001", "type 2 wrong", "type 3 4021", "tap 4", "tap REGISTER CAREGIVER");
            Assert.Contains("RegistrationPage", screen);
            Assert.Contains("Invalid Caregiver ID or password", screen);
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
            Assert.Equal(-100, (await log.SyncLogDataAsync()).Code);
            await log.InsertException(new ExceptionInfo { MODULE = "Visit", FUNCTION_NAME = "CheckIn", LOG_DESC = "boom", LOG_TIME = DateTime.Now });
            await log.InsertException(new ExceptionInfo { MODULE = "Visit", FUNCTION_NAME = "CheckOut", LOG_DESC = "bang", LOG_TIME = DateTime.Now });
            Assert.Equal(2, await log.GetExceptionCount());
            var sent = await log.SyncLogDataAsync();
            Assert.True(sent.IsSucess);
            Assert.Equal(0, await log.GetExceptionCount());
            Assert.Equal(new[] { "boom", "bang" }, t.State.ErrorLogs.Single().ERROR_LIST.Select(e => e.LOG_DESCRIPTION));
        }
    }
}
