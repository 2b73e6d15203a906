// Jobs 17 to 22 and 24 of JOBS.md, run on the device: settings, feedback, survey, buying checks, FAQ and privacy,
// profile, and the error log.
using System;
using System.IO;
using System.Linq;
using Cynelin.Mobile.Domain;
using Cynelin.Shared.Domain;
using SQLite;
using Xunit;

namespace Cynelin.Tests
{
    /// <summary>
    /// Each test drives the app through DeviceRun with text commands such as "click", "type",
    /// "pick", "show" and "back". It then looks for expected lines in the returned output and reads
    /// the server's state through DeviceRun.OnServer. Each test asks NewEmail and NewDataFolder for
    /// its own address and data folder.
    /// </summary>
    public class AccountJobsTests
    {
        [Fact]
        public void Job17_SettingsAreSavedTheLanguageChangeIsReportedAndTheAccountCanBeDeleted()
        {
            var email = DeviceRun.NewEmail("sue");
            var data = DeviceRun.NewDataFolder();
            // Each language spinner is typed into first ("Deu", "esp") and then its entry 0 is
            // picked. The assertions expect the server to store "German" as the text language and
            // "es" as the UI culture. The settings screen is opened three times, and the last
            // visit ends with the delete button and a positive answer to its dialog.
            var output = DeviceRun.Run(data, DeviceRun.Register(email).Concat(new[]
            {
                "menu menu_main_settings", "type spSettingsTextLanguage Deu", "pick spSettingsTextLanguage 0",
                "check etSettingsIgnoreTextInQuotes", "back",
                "menu menu_main_settings", "type spSettingsUILanguage esp", "pick spSettingsUILanguage 0", "back",
                "menu menu_main_settings", "click btnSettingsDeleteAccount", "dialog positive"
            }).ToArray());

            // After("back") is the output past the first back, which closes the screen after the
            // text-language change and the quotes checkbox. So the saved toast is expected right
            // there.
            Assert.Contains("toast: Settings saved", output.After("back"));
            Assert.Contains("dialog: Delete your account and all your files?", output.After("click btnSettingsDeleteAccount"));
            Assert.Contains("activity: LoginActivity", output.After("dialog positive"));
            // Single fails the test unless exactly one server account carries this e-mail.
            var account = DeviceRun.OnServer(s => s.Accounts.Single(a => a.Email == email));
            Assert.Equal("German", account.Settings.DefaultLanguage);
            Assert.True(account.Settings.IgnoreTextInQuotes);
            Assert.Equal("es", account.Settings.UserCulture);
            // Deactivation is checked on the server, while the return to LoginActivity above is
            // the device's side of the same step.
            Assert.True(account.Deactivated);
        }

        [Fact]
        public void Job18_FeedbackNeedsASubjectThenIsSent()
        {
            var email = DeviceRun.NewEmail("sue");
            // The first send has only a message. The "show" after it must list the subject field
            // with its required error, and only the second send, after a subject is typed, is
            // expected to succeed.
            var output = DeviceRun.Run(DeviceRun.NewDataFolder(), DeviceRun.Register(email).Concat(new[]
            {
                "menu menu_main_feedback", "type feedback_txt_message The history list is very handy.", "click feedback_btn_send",
                "show", "type feedback_txt_subject Praise", "click feedback_btn_send"
            }).ToArray());

            Assert.Contains("feedback_txt_subject EditText hint=\"Subject\" focused error=\"This field is required\"", output.After("show"));
            // The second click of feedback_btn_send is the one made with a subject, so the
            // thank-you toast and the return to MainActivity are looked for only after it.
            var sent = output.After("click feedback_btn_send", 2);
            Assert.Contains("toast: Thank you for your feedback", sent);
            Assert.Contains("activity: MainActivity", sent);
            // Kept feedback is narrowed to UserFeedbackDTO items, then to the one sent with this
            // account's e-mail, so feedback from other runs does not interfere.
            var feedback = DeviceRun.OnServer(s => s.Feedback.Select(f => f.Item).OfType<Cynelin.Shared.Domain.DTO.UserFeedbackDTO>().Single(f => f.Email == email));
            Assert.Equal("Praise", feedback.Subject);
            Assert.Equal("The history list is very handy.", feedback.Text);
        }

        [Fact]
        public void Job19_SurveyCreditsFollowTheAnswersAndAreGrantedOnce()
        {
            // Each pick raises the credits shown in the survey menu, to +3 and then +6. Submitting
            // is expected to grant their sum, 9. A 100-letter answer is typed into the free-text
            // field before the submit.
            var output = DeviceRun.Run(DeviceRun.NewDataFolder(), DeviceRun.Register(DeviceRun.NewEmail("sue")).Concat(new[]
            {
                "menu menu_main_survey", "pick surveyListSatisfied 3", "show", "pick surveyListWillPurchase 4", "show",
                "type surveyTxtWhatYouAdd " + new string('a', 100), "click surveyBtnSubmit", "show"
            }).ToArray());

            Assert.Contains("menu: surveyMenuCredits \"+3 credits\"", output.After("show"));
            Assert.Contains("menu: surveyMenuCredits \"+6 credits\"", output.After("show", 2));
            Assert.Contains("toast: Thank you! You earned 9 credits", output.After("click surveyBtnSubmit"));
            var main = output.After("show", 3);
            // Job20 expects a newly registered account to hold 10 credits, so 10 plus the 9 earned
            // gives the 19 checks left. The survey entry is then expected to be hidden in the main
            // menu.
            Assert.Contains("\"Checks left: 19\"", main);
            Assert.Contains("menu: menu_main_survey \"Survey\" hidden", main);
        }

        [Fact]
        public void Job20_BuyingIsRefusedByTheUnpaidStoreAndRedeemAndInviteLeaveTheApp()
        {
            var email = DeviceRun.NewEmail("sue");
            // btnDownloadReport takes an index into the package popup. Index 1 picks its second
            // entry, "Buy 50 credits", which the store line below reports as credits_50.
            var output = DeviceRun.Run(DeviceRun.NewDataFolder(), DeviceRun.Register(email).Concat(new[]
            {
                "click btnMainBuyCredits", "show", "click btnBuyCredits", "click btnDownloadReport 1", "show",
                "click btnRedeemPromoCode", "click btnInviteFriend"
            }).ToArray());

            var page = output.After("show");
            Assert.Contains("profilePackageCreditsLeft TextView \"10\"", page);
            Assert.Contains("txtAcceptedInvitation TextView \"Invitations accepted: 0\"", page);
            Assert.Contains("popup: $1.99 | Buy 10 credits | $7.99 | Buy 50 credits | $24.99 | Buy 200 credits", output.After("click btnBuyCredits"));
            // The store reports the payment invalid, so the balance is expected to stay at 10,
            // both on the profile page and in the server's account.
            Assert.Contains("store: credits_50 not bought (payment invalid)", output.After("click btnDownloadReport 1"));
            Assert.Contains("profilePackageCreditsLeft TextView \"10\"", output.After("show", 2));
            // Redeem and invite are expected to leave the app: an external view of the store's
            // redeem page, and a share of an invite link carrying the account id in its 32-digit
            // "N" format without hyphens.
            Assert.Contains("external: view https://play.google.com/redeem", output.After("click btnRedeemPromoCode"));
            var account = DeviceRun.OnServer(s => s.Accounts.Single(a => a.Email == email));
            Assert.Contains($"external: share https://play.google.com/store/apps/details?id=com.cynelin.co.app&referrer=invited_by%3D{account.Id:N}", output.After("click btnInviteFriend"));
            Assert.Equal(10, account.CreditsLeft);
        }

        [Fact]
        public void Job21_FaqAndPrivacyShowTheirPagesAndTheAppVersion()
        {
            // Runs without signing in. "back" returns from the FAQ page before the privacy page is
            // opened, and both pages are expected to show the same version text.
            var output = DeviceRun.Run(DeviceRun.NewDataFolder(), "click btnOnboardingSkipLogin",
                "menu menu_main_faq", "show", "back", "menu menu_main_privacy", "show");

            var faq = output.After("show");
            Assert.Contains("webViewPolicy WebView url=https://cdn.example/Policies/Terms_and_Conditions_en.htm", faq);
            Assert.Contains("tvFaqVersion TextView \"1.0.0\"", faq);
            var privacy = output.After("show", 2);
            Assert.Contains("webViewPolicy WebView url=https://static-content.example/Policies/Privacy_Policy_mobile_en.htm", privacy);
            Assert.Contains("tvFaqVersion TextView \"1.0.0\"", privacy);
        }

        [Fact]
        public void Job22_ProfileChangesReachTheServerAndLogOutSignsOut()
        {
            var email = DeviceRun.NewEmail("sue");
            var data = DeviceRun.NewDataFolder();
            // File.WriteAllBytes needs the folder to exist, and the photo has to be on disk before
            // the run picks it with the "file" command.
            Directory.CreateDirectory(data);
            var photo = Path.Combine(data, "me.png");
            File.WriteAllBytes(photo, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg=="));
            var output = DeviceRun.Run(data, DeviceRun.Register(email).Concat(new[]
            {
                "menu menu_main_profile", "type edProfileName Susan Park", "click btnProfileSave", "show", "pick spProfileTitleKind 3",
                "type edProfileInstitution City College", "click btnProfileSave", "file " + photo, "click btnProfileChangePhoto",
                "click btnProfileLogout"
            }).ToArray());
            // A second run on the same data folder starts the app again. It must not reach
            // MainActivity, which shows that the log-out was kept on the device.
            var restart = DeviceRun.Run(data);

            Assert.Contains("[0] Not selected error=\"* required\"", output.After("show"));
            // After("click btnProfileSave") is the output following the first save, the one
            // refused for the missing title kind. The second save and the photo change each expect
            // the update toast.
            Assert.DoesNotContain("toast:", output.After("click btnProfileSave"));
            Assert.Contains("toast: Profile updated", output.After("click btnProfileSave", 2));
            Assert.Contains("toast: Profile updated", output.After("click btnProfileChangePhoto"));
            Assert.Contains("activity: LoginActivity", output.After("click btnProfileLogout"));
            Assert.DoesNotContain("activity: MainActivity", restart);
            var account = DeviceRun.OnServer(s => s.Accounts.Single(a => a.Email == email));
            Assert.Equal("Susan Park", account.Name);
            Assert.Equal(TitleKind.JournalArticle, account.TitleKind);
            Assert.Equal("City College", account.InstitutionName);
            Assert.False(string.IsNullOrEmpty(account.PhotoUrl));
        }

        [Fact]
        public void Job24_AnErrorTheAppLogsIsKeptOnTheDeviceAndOnTheServer()
        {
            var data = DeviceRun.NewDataFolder();
            // Errors already on the server are counted first, so the check below expects exactly
            // one more "Purchase Error", whatever earlier runs have logged.
            int serverErrors = DeviceRun.OnServer(s => s.ErrorLog.Count(e => e.Error.Contains("Purchase Error")));

            // Buying package 0 without signing in is the step expected to produce the logged
            // purchase error.
            DeviceRun.Run(data, "click btnOnboardingSkipLogin", "click btnMainBuyCredits", "click btnBuyCredits", "click btnDownloadReport 0");

            // The app's SQLite database sits under Documents in the data folder, and its LogItem
            // table must hold the same error that reached the server.
            using (var database = new SQLiteConnection(Path.Combine(data, "Documents", "belnevik.db3")))
            {
                Assert.Contains(database.Table<LogItem>().ToList(), item => item.Message.StartsWith("Purchase Error"));
            }
            Assert.Equal(serverErrors + 1, DeviceRun.OnServer(s => s.ErrorLog.Count(e => e.Error.Contains("Purchase Error"))));
        }
    }
}
