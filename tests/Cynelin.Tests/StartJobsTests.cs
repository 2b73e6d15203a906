// Jobs 1 and 2 of JOBS.md, run on the device: the start and skipping registration.
using System.Linq;
using Xunit;

namespace Cynelin.Tests
{
    public class StartJobsTests
    {
        [Fact]
        public void Job1_StartOpensOnboardingWithTheStoreProductTexts()
        {
            // A new data folder makes this the app's first start on that device.
            var output = DeviceRun.Run(DeviceRun.NewDataFolder(), "show");

            Assert.Contains("activity: OnboardingActivity", output);
            var screen = output.After("show");
            Assert.Contains("\"Try it free for 7 days\"", screen);
            Assert.Contains("\"Subscribe for $9.99\"", screen);
            Assert.Contains("\"100 credits, $0.10 per credit\"", screen);
        }

        [Fact]
        public void Job2_SkipRegistrationMakesAnAnonymousAccountAndOpensMain()
        {
            // The server is shared across tests, so the test compares the anonymous account count
            // before and after instead of checking an absolute number.
            int anonymousBefore = DeviceRun.OnServer(s => s.Accounts.Count(a => a.Anonymous));

            var output = DeviceRun.Run(DeviceRun.NewDataFolder(), "click btnOnboardingSkipLogin", "show");

            Assert.Contains("activity: MainActivity", output.After("click btnOnboardingSkipLogin"));
            Assert.Contains("txtMainChecksLeft TextView \"Checks left: 10\"", output.After("show"));
            // The skip must create exactly one anonymous account on the server.
            Assert.Equal(anonymousBefore + 1, DeviceRun.OnServer(s => s.Accounts.Count(a => a.Anonymous)));
        }
    }
}
