// Jobs 3 to 9 of JOBS.md, run on the device: register, log in, register later, forgot password, Google and LinkedIn
// sign-in, returning user; and the sign-in by a token the server no longer knows.
using System;
using System.Linq;
using Cynelin.Shared.Domain;
using Xunit;

namespace Cynelin.Tests
{
    public class SignInJobsTests
    {
        [Fact]
        public void Job3_RegisterShowsTheEmailErrorFirstThenOpensMain()
        {
            var email = DeviceRun.NewEmail("ann");
            // The first register click comes after a bad email is entered and after the password
            // is changed to a strong one. The email is corrected only before the second click, so
            // the test can see the email error on its own first.
            var output = DeviceRun.Run(DeviceRun.NewDataFolder(), "click btnOnboardingGoLogin", "click btn_register",
                "type registerEtName Ann Lee", "type registerEtEmail ann.example", "type registerEtPassword abc", "show",
                "type registerEtPassword Abcdef12!", "click registerBtnRegister", "show",
                "type registerEtEmail " + email, "click registerBtnRegister");

            Assert.Contains("registerTvComplexity TextView \"Weak password", output.After("show"));
            // Everything from the first register click to the end of the output, which includes
            // the second show, with its screen state after the refused attempt.
            var afterBadEmail = output.Substring(output.IndexOf("> click registerBtnRegister", StringComparison.Ordinal));
            Assert.Contains("registerEtEmail EditText \"ann.example\" focused error=\"This e-mail is not valid\"", afterBadEmail);
            Assert.Contains("registerTvComplexity TextView \"Strong password\"", afterBadEmail);
            Assert.Contains("activity: MainActivity", output.After("click registerBtnRegister", 2));
            Assert.Equal("Ann Lee", DeviceRun.OnServer(s => s.Accounts.Single(a => a.Email == email).Name));
        }

        [Fact]
        public void Job4_LoginOnASecondDeviceRefusesAWrongPasswordThenOpensMain()
        {
            var email = DeviceRun.NewEmail("carl");
            // A separate data folder makes the next run a second device with no stored sign-in, so
            // it has to log in by password.
            DeviceRun.Run(DeviceRun.NewDataFolder(), DeviceRun.Register(email));

            var output = DeviceRun.Run(DeviceRun.NewDataFolder(), "click btnOnboardingGoLogin",
                "type edEmail " + email, "type edPassword Wrong123!", "click btn_login",
                "type edPassword Abcdef12!", "click btn_login", "show");

            Assert.Contains("toast: Wrong e-mail or password", output.After("click btn_login"));
            Assert.Contains("activity: MainActivity", output.After("click btn_login", 2));
            // A freshly registered account starts with 10 checks, the same count Job2 checks for
            // an anonymous one.
            Assert.Contains("\"Checks left: 10\"", output.After("show"));
        }

        [Fact]
        public void Job5_RegisterLaterOpensMainAndTracksTheSkip()
        {
            var output = DeviceRun.Run(DeviceRun.NewDataFolder(), "click btnOnboardingGoLogin", "click btn_register_later", "dialog positive");

            Assert.Contains("dialog: Your checks are kept on this device only until you register.", output.After("click btn_register_later"));
            Assert.Contains("activity: MainActivity", output.After("dialog positive"));
            // Only the part after ConsoleMarker is searched, which holds what the app wrote to its
            // console rather than what the device printed.
            Assert.Contains("TrackUserSkipRegistration", output.Substring(output.IndexOf(DeviceRun.ConsoleMarker, StringComparison.Ordinal)));
        }

        [Fact]
        public void Job6_ForgotPasswordRefusesAnUnknownEmailThenSendsTheMail()
        {
            var email = DeviceRun.NewEmail("dora");
            DeviceRun.Run(DeviceRun.NewDataFolder(), DeviceRun.Register(email));

            // An address the server does not know is submitted first, and the registered one
            // second, so After with occurrence 2 picks out the successful submit.
            var output = DeviceRun.Run(DeviceRun.NewDataFolder(), "click btnOnboardingGoLogin", "click btn_forgot_password",
                "type edPasswordRecoveryEmail nobody@example.org", "click btnPasswordRecoverySubmit",
                "type edPasswordRecoveryEmail " + email, "click btnPasswordRecoverySubmit");

            Assert.Contains("toast: There is no user with such e-mail", output.After("click btnPasswordRecoverySubmit"));
            var sent = output.After("click btnPasswordRecoverySubmit", 2);
            Assert.Contains("toast: We have sent you an e-mail to reset your password", sent);
            Assert.Contains("activity: LoginActivity", sent);
            // The server must have recorded the recovery request under the registered email.
            Assert.Contains(email, DeviceRun.OnServer(s => s.PasswordRecoveryRequests.ToList()));
        }

        [Fact]
        public void Job7_GoogleSignInMakesASocialAccountAndOpensMain()
        {
            var email = DeviceRun.NewEmail("gina");
            // The google command comes before the clicks and gives the email and display name this
            // sign-in should yield; the asserts then find both on the server's account.
            var output = DeviceRun.Run(DeviceRun.NewDataFolder(), "google " + email + " Gina", "click btnOnboardingGoLogin", "click btn_login_goggle");

            Assert.Contains("activity: MainActivity", output.After("click btn_login_goggle"));
            var account = DeviceRun.OnServer(s => s.Accounts.Single(a => a.Email == email));
            Assert.Equal(LoginProvider.Google, account.Provider);
            Assert.Equal("Gina", account.Name);
        }

        [Fact]
        public void Job8_LinkedInSignInMakesAnAccountWithTheProfileNameAndOpensMain()
        {
            var email = DeviceRun.NewEmail("bob");
            // Everything after the email becomes the profile name, so both words of Bob Stone
            // reach the account.
            var output = DeviceRun.Run(DeviceRun.NewDataFolder(), $"linkedin {email} Bob Stone", "click btnOnboardingGoLogin", "click btn_login_linkedin");

            Assert.Contains("activity: MainActivity", output.After("click btn_login_linkedin"));
            var account = DeviceRun.OnServer(s => s.Accounts.Single(a => a.Email == email));
            Assert.Equal(LoginProvider.LinkedIn, account.Provider);
            Assert.Equal("Bob Stone", account.Name);
        }

        [Fact]
        public void Job9_ReturningUserIsSignedInByTokenAndGoesStraightToMain()
        {
            var data = DeviceRun.NewDataFolder();
            // Both runs share one data folder, so the second run starts with whatever the
            // registering run stored.
            DeviceRun.Run(data, DeviceRun.Register(DeviceRun.NewEmail("eve")));

            var output = DeviceRun.Run(data, "show");

            // The second printed line shows the first activity, checked here before any command
            // output.
            Assert.StartsWith("activity: MainActivity", output.Split('\n')[1]);
        }

        [Fact]
        public void ReturningUserWhoseTokenTheServerNoLongerKnowsIsSignedOut()
        {
            var data = DeviceRun.NewDataFolder();
            var email = DeviceRun.NewEmail("fay");
            DeviceRun.Run(data, DeviceRun.Register(email));
            var server = DeviceRun.Server;
            lock (server.Gate)
            {
                // The keys are copied with ToList before removal, so Tokens is not enumerated
                // while it is being changed.
                foreach (var token in server.Tokens.Where(t => t.Value.Email == email).Select(t => t.Key).ToList())
                {
                    server.Tokens.Remove(token);
                }
            }

            var output = DeviceRun.Run(data, "show");

            // With its token gone, the same stored sign-in must now land on Onboarding instead of
            // Main.
            Assert.StartsWith("activity: OnboardingActivity", output.Split('\n')[1]);
            Assert.Contains("\"Try it free for 7 days\"", output.After("show"));
        }
    }
}
