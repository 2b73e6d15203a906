// Rules the checking and store jobs rest on, tested on the app booted in the test process on the same device
// engine (one boot per process), so a test can act on the server and the store between the app's steps.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AndroidHost;
using BelneVik.Mobile.Infrastructure;
using Cynelin.Mobile.Business.Interfaces;
using Cynelin.Mobile.Domain;
using Cynelin.Mobile.Domain.Data.Interfaces;
using Cynelin.Shared.Domain;
using Plugin.InAppBilling;
using Xunit;

namespace Cynelin.Tests
{
    /// <summary>
    /// xUnit builds one instance of this fixture per test class and shares it with all of that
    /// class's tests, so the booted device, its data folder and its signed-in account carry over
    /// from one test to the next.
    /// </summary>
    public sealed class InProcessApp
    {
        public InProcessApp()
        {
            // Reading DeviceRun.ServerUrl also starts the shared server on first use. The variable
            // is set before Device.Boot, so anything the app reads during boot already points at
            // that server.
            Environment.SetEnvironmentVariable("SERVER_API_URL", DeviceRun.ServerUrl);
            Data = DeviceRun.NewDataFolder();
            Device = Device.Boot(typeof(com.cynelin.co.app.MainApplication).Assembly, Data);
            // Skipping sign-in once here means every test begins on Main with the anonymous
            // account that the skip creates, and CurrentUser is already set.
            Device.Run("click btnOnboardingSkipLogin");
        }

        public Device Device { get; }

        public string Data { get; }

        /// <summary>
        /// Writes the text into the data folder and runs the three commands that check and upload
        /// it. Callers later find the file on the server by name with Single, so each name must be
        /// unique.
        /// </summary>
        public void Check(string name, string text)
        {
            foreach (var command in DeviceRun.CheckDocument(DeviceRun.NewFile(Data, name, text)))
            {
                Device.Run(command);
            }
        }
    }

    public class InProcessAppTests : IClassFixture<InProcessApp>
    {
        private readonly InProcessApp _app;

        public InProcessAppTests(InProcessApp app)
        {
            _app = app;
        }

        [Fact]
        public async Task CheckFileStatuses_ReportsFilesAddedChangedAndDeletedOnTheServer()
        {
            // A GUID in each name keeps the Single lookups below unambiguous, even though the
            // server and the device keep files from earlier tests.
            var names = Enumerable.Range(0, 3).Select(i => $"status-{i}-{Guid.NewGuid():N}.txt").ToList();
            foreach (var name in names)
            {
                _app.Check(name, $"Status check {Guid.NewGuid():N} of a short text about rivers and stones.");
            }

            // Gives the device time after the three uploads before the server's records are
            // edited.
            _app.Device.Run("wait 4000");
            // Another screen on top stops the app's own polling, so only this test's call sees the changes.
            _app.Device.Run("menu menu_main_faq");
            var server = DeviceRun.Server;
            Guid changedId, deletedId, addedId;
            // The edits are made under server.Gate, the same lock OnServer takes. The first file
            // gets a changed status, the second is dropped from the server, and the third stays on
            // the server only.
            lock (server.Gate)
            {
                var files = names.Select(n => server.Files.Single(f => f.Name == n)).ToList();
                files[0].Status = FileStatus.Error;
                changedId = files[0].Id;
                server.Files.Remove(files[1]);
                deletedId = files[1].Id;
                addedId = files[2].Id;
            }

            var repository = GlobalContext.Container.Resolve<IUserFileRepository>();
            // Deleting the third file from the local store leaves it on the server alone, which is
            // the case CheckFileStatuses must report as added.
            repository.Delete(repository.GetById(addedId));
            var added = new List<UserFile>();
            var changed = new List<UserFile>();
            var deleted = new List<UserFile>();

            // Each List.Add collects the files passed to that callback, so the asserts below can
            // see exactly what was reported in each group.
            await GlobalContext.Container.Resolve<IUserFileService>().CheckFileStatuses(added.Add, changed.Add, deleted.Add);
            // Leaving the FAQ screen with back lets the app's own polling resume for the tests
            // that follow.
            _app.Device.Run("wait 300");
            _app.Device.Run("back");

            // Comparing with one-element arrays requires exactly one added file and one deleted
            // file. Any stray report, for example of a file left by an earlier test, fails the
            // assert.
            Assert.Equal(new[] { addedId }, added.Select(f => f.Id));
            Assert.Equal(FileStatus.Error, changed.Single(f => f.Id == changedId).Status);
            Assert.Equal(new[] { deletedId }, deleted.Select(f => f.Id));
            // Besides calling the callbacks, the check must also update the local store: the
            // deleted file is gone and the changed status is saved.
            Assert.Null(repository.GetById(deletedId));
            Assert.Equal(FileStatus.Error, repository.GetById(changedId).Status);
        }

        [Fact]
        public async Task RequestsTheServerRefuses_AreShownAsErrorsWithoutCrashingOrLosingState()
        {
            var me = Cynelin.Mobile.Business.SessionService.CurrentUser;
            // This is the server's own account object. Refuse flips its Deactivated flag, which
            // the test relies on to make the server refuse this user's requests.
            var account = DeviceRun.OnServer(s => s.Accounts.Single(a => a.Id == me.Id));
            var name = $"refused-{Guid.NewGuid():N}.txt";
            _app.Check(name, $"Refused delete {Guid.NewGuid():N} of a short text about bridges and harbours.");
            var fileId = DeviceRun.OnServer(s => s.Files.Single(f => f.Name == name).Id);
            // Every refusal is wrapped in try/finally so the shared account is reactivated even
            // when a step throws; otherwise later tests in the class would run against a refusing
            // server.
            void Refuse(bool refuse) { lock (DeviceRun.Server.Gate) account.Deactivated = refuse; }

            // The screen is opened while the server still accepts requests, so only the invite
            // click meets the refusal.
            _app.Device.Run("click btnMainBuyCredits");
            Refuse(true);
            string invite, feedback, settings;
            try
            {
                invite = _app.Device.Run("click btnInviteFriend");
                // ThrowsAnyAsync accepts any exception type, so the test only requires that the
                // refused delete fails.
                await Assert.ThrowsAnyAsync<Exception>(() => GlobalContext.Container.Resolve<IUserFileService>().DeleteFile(fileId));
            }
            finally { Refuse(false); }

            _app.Device.Run("back");
            // The form is filled while requests still succeed, so the refusal affects only the
            // send.
            foreach (var command in new[] { "menu menu_main_feedback", "type feedback_txt_name Ann", "type feedback_txt_email ann@example.org",
                "type feedback_txt_subject Hello", "type feedback_txt_message A short note." })
            {
                _app.Device.Run(command);
            }

            Refuse(true);
            try { feedback = _app.Device.Run("click feedback_btn_send"); }
            finally { Refuse(false); }
            _app.Device.Run("back");
            _app.Device.Run("menu menu_main_settings");
            _app.Device.Run("check etSettingsIgnoreTextInQuotes");
            // Only the back press runs under refusal, because that is the step expected to produce
            // the error for the changed setting.
            Refuse(true);
            try { settings = _app.Device.Run("back"); }
            finally { Refuse(false); }

            Assert.Contains("toast: Something went wrong", invite);
            Assert.DoesNotContain("error:", invite);
            Assert.Contains("toast: Something went wrong", feedback);
            Assert.DoesNotContain("error:", feedback);
            // Unlike the settings case, a refused send must leave the feedback screen open, so no
            // activity line may appear.
            Assert.DoesNotContain("activity:", feedback);
            Assert.Contains("toast: Something went wrong", settings);
            Assert.DoesNotContain("error:", settings);
            Assert.Contains("activity: MainActivity", settings);
            // After the refused delete, the stored file must not be left marked as being deleted.
            Assert.False(GlobalContext.Container.Resolve<IUserFileRepository>().GetById(fileId).IsBeingDeleted);
        }

        [Fact]
        public async Task UpdateUserTitle_StoresTheTitleTheServerSaved()
        {
            await GlobalContext.Container.Resolve<IUserService>().UpdateUserTitle("Librarian", TitleKind.Teacher);

            var me = Cynelin.Mobile.Business.SessionService.CurrentUser;
            Assert.Equal("Librarian", me.Title);
            Assert.Equal(TitleKind.Teacher, me.TitleKind);
        }

        [Fact]
        public void BillingReconciliation_CreditsAPurchaseTheStoreGranted()
        {
            // Takes the number after "Checks left: " on the shown screen. If the text is missing,
            // the group value is empty and int.Parse throws.
            int ChecksLeft(string screen) => int.Parse(System.Text.RegularExpressions.Regex.Match(screen, "Checks left: (\\d+)").Groups[1].Value);
            var before = ChecksLeft(_app.Device.Show());

            // The purchase is granted before the buy flow starts, so the store step has something
            // to complete.
            InAppBillingImplementation.GrantPurchaseForTest("credits_10");
            _app.Device.Run("click btnMainBuyCredits");
            _app.Device.Run("click btnBuyCredits");
            var bought = _app.Device.Run("click btnDownloadReport 0");
            _app.Device.Run("back");

            Assert.Contains("store: credits_10 bought", bought);
            // credits_10 must add exactly 10 checks; for example, 7 before gives 17 after.
            Assert.Equal(before + 10, ChecksLeft(_app.Device.Show()));
            // This only requires that some account on the server holds a grant for credits_10, not
            // necessarily the current user's account.
            Assert.True(DeviceRun.OnServer(s => s.Accounts.Any(a => a.Grants.Any(g => g.Package.ProductId == "credits_10"))));
        }
    }
}
