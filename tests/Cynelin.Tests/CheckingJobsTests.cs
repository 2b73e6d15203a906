// Jobs 10 to 16 and 23 of JOBS.md, run on the device: checking documents, images, text and URLs, not enough credits,
// the details of a checked file and push messages.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Cynelin.Shared.Domain;
using SkiaSharp;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;
using Xunit;

namespace Cynelin.Tests
{
    /// <summary>
    /// Each test checks files through the app's upload screens, waits for the server, and matches
    /// history rows of the form "name | status | percent" in the output. Files looked up with
    /// ServerFile get GUID names, because ServerFile uses Single and would fail if two stored files
    /// shared a name.
    /// </summary>
    public class CheckingJobsTests
    {
        /// <summary>
        /// The twenty words that NewText draws from.
        /// </summary>
        private static readonly string[] Words = "north south river stone cloud paper light music garden window silver forest ocean bridge market winter summer candle letter harbour".Split(' ');

        /// <summary>
        /// A text of the given number of words that no other test's text repeats.
        /// </summary>
        private static string NewText(int words)
        {
            // An unseeded Random, so the text differs on every call.
            var random = new Random();
            // When i % 9 == 8, word i gets a number from 0 to 999 and a period glued onto it with
            // no space, so every ninth token ends a sentence. For i = 8 the token could read
            // "stone57.". A final period closes the last word, and the result still has exactly as
            // many space-separated tokens as words asked for.
            return string.Join(" ", Enumerable.Range(0, words).Select(i => Words[random.Next(Words.Length)] + (i % 9 == 8 ? random.Next(1000) + "." : ""))) + ".";
        }

        /// <summary>A one-page PDF of the text, twelve words a line, in a standard font.</summary>
        private static string NewPdf(string folder, string name, string text)
        {
            Directory.CreateDirectory(folder);
            var builder = new PdfDocumentBuilder();
            var font = builder.AddStandard14Font(Standard14Font.Helvetica);
            var page = builder.AddPage(PageSize.A4);
            var words = text.Split(' ');
            for (int i = 0; i * 12 < words.Length; i++)
                page.AddText(string.Join(" ", words.Skip(i * 12).Take(12)), 10, new PdfPoint(40, 800 - i * 14), font);
            var path = Path.Combine(folder, name);
            File.WriteAllBytes(path, builder.Build());
            return path;
        }

        /// <summary>
        /// Single throws unless exactly one stored file has this name.
        /// </summary>
        private static Cynelin.Server.StoredFile ServerFile(string name) => DeviceRun.OnServer(s => s.Files.Single(f => f.Name == name));

        [Fact]
        public void Job10_DocumentRowMovesOnByItselfToAFinishedRowWithAPercent()
        {
            var data = DeviceRun.NewDataFolder();
            var name = $"essay-{Guid.NewGuid():N}.pdf";
            // "Deu" typed into the language box and entry 0 picked must show "Deutsch", and the
            // 150-word PDF must need 2 credits. The third "show" comes after a 4.5-second wait.
            // The .odf file is offered last, to check that it is refused.
            var output = DeviceRun.Run(data, "click btnOnboardingSkipLogin", "file " + NewPdf(data, name, NewText(150)),
                "click btnMainAnalyzeFile", "type UploadTextFile_SpTextLanguage Deu", "pick UploadTextFile_SpTextLanguage 0", "show",
                "click UploadTextFile_XBtnUpload", "show", "wait 4500", "show",
                "file " + DeviceRun.NewFile(data, "formula.odf", "x = 1"), "click btnMainAnalyzeFile");

            Assert.Contains("UploadTextFile_SpTextLanguage ClearableAutoCompleteTextView \"Deutsch\"", output.After("show"));
            Assert.Contains("UploadTextFile_CreditsWillBe TextView \"Credits needed: 2\"", output.After("show"));
            Assert.Contains("activity: MainActivity", output.After("click UploadTextFile_XBtnUpload"));
            // At the second show the row is still Pending or Processing. After the wait it must
            // carry a percentage, and the server's record must be Success.
            Assert.Matches(name + @" \| (Pending|Processing)", output.After("show", 2));
            Assert.Matches(name + @" \| .* \| \d+%", output.After("show", 3));
            Assert.Equal(FileStatus.Success, ServerFile(name).Status);
            // A file the app cannot read is refused with a warning, and the upload screen is not left loading.
            var refused = output.After("click btnMainAnalyzeFile", 2);
            Assert.Contains("toast: .odf files are not support by application.", refused);
            Assert.DoesNotContain("loading:", refused);
        }

        [Fact]
        public void Job11_SecondTextSharingSentencesListsTheFirstAsASource()
        {
            var data = DeviceRun.NewDataFolder();
            // The GUID makes the shared sentence unique, so a match found for the second file can
            // only point at the first. The second file places the sentence after one of its own.
            var shared = $"The keeper of lighthouse {Guid.NewGuid():N} counted every ship that passed the northern rocks during the long winter.";
            var first = $"first-{Guid.NewGuid():N}.txt";
            var second = $"second-{Guid.NewGuid():N}.txt";
            // The 3.5-second wait between the two checks comes before the second file is uploaded.
            // The final "pick listMainHistory 1" opens the details read at the second show.
            var output = DeviceRun.Run(data, new[] { "click btnOnboardingSkipLogin" }
                .Concat(DeviceRun.CheckDocument(DeviceRun.NewFile(data, first, shared + " His notebook filled with names and dates.")))
                .Concat(new[] { "wait 3500" })
                .Concat(DeviceRun.CheckDocument(DeviceRun.NewFile(data, second, "My grandmother told stories about the sea. " + shared)))
                .Concat(new[] { "wait 4500", "show", "pick listMainHistory 1", "show" }).ToArray());

            // [1-9]\d*% rules out 0%, so the second file must show some match.
            Assert.Matches(second + @" \| .* \| [1-9]\d*%", output.After("show"));
            var details = output.After("show", 2);
            // The expected source link is the server's public address of the first file, built
            // from its stored id.
            Assert.Contains($"txtDetailsSourceUrl TextView \"{DeviceRun.ServerUrl}/public/{ServerFile(first).Id}\"", details);
            Assert.Contains("txtDetailsSourceText TextView \"" + shared, details);
        }

        [Fact]
        public void Job12_CreditsFollowTheSelectedPagesAndAPageOutOfRangeIsRefused()
        {
            var data = DeviceRun.NewDataFolder();
            // A 1300-word text needs 13 credits for all pages. Three page selections follow,
            // "1,3-4", "1" and "9", each followed by a 1.5-second wait before its "show".
            var output = DeviceRun.Run(data, "click btnOnboardingSkipLogin", "file " + DeviceRun.NewFile(data, "long.txt", NewText(1300)),
                "click btnMainAnalyzeFile", "show", "check UploadTextFile_RbSpecificPages",
                "type UploadTextFile_XTxtNumberOfPages 1,3-4", "wait 1500", "show",
                "type UploadTextFile_XTxtNumberOfPages 1", "wait 1500", "show",
                "type UploadTextFile_XTxtNumberOfPages 9", "wait 1500", "show");

            var allPages = output.After("show");
            Assert.Contains("\"Credits needed: 13\"", allPages);
            Assert.Contains("UploadTextFile_TvSelectPagesText TextView \"Select pages (1-", allPages);
            // Credits(n) reads the number in "Credits needed: N" from the output after the n-th
            // show.
            int Credits(int show) => int.Parse(System.Text.RegularExpressions.Regex.Match(output.After("show", show), "Credits needed: (\\d+)").Groups[1].Value);
            // InRange is inclusive. So the three pages "1,3-4" at show 2 must cost at least one
            // more than page 1 alone at show 3, and at most 12, below the 13 of the whole
            // document.
            Assert.InRange(Credits(2), Credits(3) + 1, 12);
            var outOfRange = output.After("show", 4);
            // Page 9 lies outside the document's page range, so the range error and a disabled
            // upload button are expected.
            Assert.Contains("error=\"Pages must be between 1 and", outOfRange);
            Assert.Contains("UploadTextFile_XBtnUpload Button \"Check for plagiarism\" disabled", outOfRange);
        }

        [Fact]
        public void Job13_ImageIsCompressedUploadedAndEndsWithoutAReport()
        {
            var data = DeviceRun.NewDataFolder();
            Directory.CreateDirectory(data);
            var name = $"photo-{Guid.NewGuid():N}.jpg";
            var photo = Path.Combine(data, name);
            // A 320×240 bitmap of random colours from a fixed seed of 1, so every run builds the
            // same image. It is saved as a JPEG at quality 100, the top of the 0–100 scale.
            using (var bitmap = new SKBitmap(320, 240))
            {
                var random = new Random(1);
                for (int x = 0; x < bitmap.Width; x++)
                    for (int y = 0; y < bitmap.Height; y++)
                        bitmap.SetPixel(x, y, new SKColor((byte)random.Next(256), (byte)random.Next(256), (byte)random.Next(256)));
                using (var stream = File.Create(photo))
                {
                    bitmap.Encode(stream, SKEncodedImageFormat.Jpeg, 100);
                }
            }

            var output = DeviceRun.Run(data, "click btnOnboardingSkipLogin", "file " + photo, "click btnMainSelectPhoto",
                "show", "click UploadImageActivity_btnUpload", "wait 4000", "show");

            // English is expected as the preset language on the image screen.
            Assert.Contains("UploadImageActivity_sp_language ClearableAutoCompleteTextView \"English\"", output.After("show"));
            Assert.Matches(name + @" \| .* \| No text found", output.After("show", 2));
            var uploaded = ServerFile(name);
            Assert.Equal(FileStatus.Cancelled, uploaded.Status);
            // 0xFF 0xD8 is the JPEG start-of-image marker. Together with the smaller size, this
            // shows that the app uploaded a re-encoded JPEG, not the original file.
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, uploaded.Bytes.Take(2));
            Assert.True(uploaded.Bytes.Length < new FileInfo(photo).Length);
        }

        [Fact]
        public void Job14_TypedTextAndAServedUrlAreCheckedAndABadUrlIsRefused()
        {
            // The GUID keeps the page text unique across runs.
            var page = $"<html><body><p>Harbour {Guid.NewGuid():N} lights guide the boats home every evening.</p></body></html>";
            var listener = new HttpListener();
            // Random.Next excludes its upper bound, so the port lies from 20000 to 39999.
            // HttpListener prefixes must end with '/'.
            var url = $"http://127.0.0.1:{new Random().Next(20000, 40000)}/essay/";
            listener.Prefixes.Add(url);
            listener.Start();
            // Answers every request with the same HTML page for as long as the listener is
            // listening.
            var serving = Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    var context = await listener.GetContextAsync();
                    var body = Encoding.UTF8.GetBytes(page);
                    context.Response.ContentType = "text/html";
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            });
            try
            {
                var textName = $"essay-{Guid.NewGuid():N}";
                var urlName = $"page-{Guid.NewGuid():N}";
                // The first upload uses the plain-text mode with a 40-word text. The second
                // switches to URL mode: "not a url" must be refused with an error at the first
                // show, and then the served URL is sent. Both rows must have percentages after the
                // 5-second wait.
                var output = DeviceRun.Run(DeviceRun.NewDataFolder(), "click btnOnboardingSkipLogin",
                    "click btnMainAnalyzeTextOrUrl", "type UploadUrlActivity_txt_filename " + textName,
                    "type et_upload_plain_text_to_check " + NewText(40), "click UploadUrlActivity_btnUpload",
                    "click btnMainAnalyzeTextOrUrl", "check radio_upload_url_to_check", "type UploadUrlActivity_txt_filename " + urlName,
                    "type et_upload_url_to_check not a url", "click UploadUrlActivity_btnUpload", "show",
                    "type et_upload_url_to_check " + url, "click UploadUrlActivity_btnUpload", "wait 5000", "show");

                Assert.Contains("et_upload_url_to_check EditText \"not a url\" focused error=\"This URL is not valid\"", output.After("show"));
                var history = output.After("show", 2);
                Assert.Matches(textName + @" \| .* \| \d+%", history);
                Assert.Matches(urlName + @" \| .* \| \d+%", history);
                Assert.Equal(FileStatus.Success, ServerFile(urlName).Status);
            }
            finally
            {
                // Stopping in finally closes the listener and its port even when an assertion
                // fails.
                listener.Stop();
            }
        }

        [Fact]
        public void Job15_NotEnoughCreditsPromptsLeavesAPaymentRequiredRowAndTheRetryChecksWhatTheCreditsPay()
        {
            var data = DeviceRun.NewDataFolder();
            // 1300 words cost more than the 10 credits available, so a prompt appears. "dialog
            // negative" declines it and must leave a "Payment required: retry" row. The retry
            // raises the same prompt, which is accepted this time, and the row must end with a
            // percentage.
            var output = DeviceRun.Run(data, new[] { "click btnOnboardingSkipLogin" }
                .Concat(DeviceRun.CheckDocument(DeviceRun.NewFile(data, "long.txt", NewText(1300))))
                .Concat(new[] { "dialog negative", "show", "click RetryFile_RetryButton", "dialog positive", "wait 4500", "show" }).ToArray());

            // 13 is the full-document cost that Job12 also expects, and 10 is a new account's
            // balance.
            Assert.Contains("dialog: This check needs 13 credits and you have 10.", output.After("click UploadTextFile_XBtnUpload"));
            Assert.Contains("long.txt | Payment required: retry", output.After("show"));
            Assert.Contains("dialog: This check needs 13 credits and you have 10.", output.After("click RetryFile_RetryButton"));
            Assert.Matches(@"long\.txt \| .* \| \d+%", output.After("show", 2));
        }

        [Fact]
        public void Job16_DetailsShowTheResultsAndDownloadShareAndDeleteTheFile()
        {
            var data = DeviceRun.NewDataFolder();
            var shared = $"Quiet gardens {Guid.NewGuid():N} bloom behind the old stone walls of the town every spring.";
            var name = $"details-{Guid.NewGuid():N}.txt";
            // The first upload is the source text alone. The checked file starts with the same
            // sentence plus 20 generated words, so the details must name the source passage.
            var output = DeviceRun.Run(data, new[] { "click btnOnboardingSkipLogin" }
                .Concat(DeviceRun.CheckDocument(DeviceRun.NewFile(data, "source.txt", shared)))
                .Concat(new[] { "wait 3500" })
                .Concat(DeviceRun.CheckDocument(DeviceRun.NewFile(data, name, shared + " " + NewText(20))))
                .Concat(new[] { "wait 4500", "pick listMainHistory 1", "show", "pick layoutDetailsPassages 0", "back",
                    "click btnDetailsDownloadPdf", "click btnDetailsShare", "click btnDetailsDelete", "dialog positive", "show" }).ToArray());

            var details = output.After("show");
            Assert.Matches("txtDetailsPlagiarism TextView \"[1-9]\\d*%\"", details);
            // The whole check of this short file is expected to cost a single credit.
            Assert.Contains("txtDetailsCreditsUsed TextView \"Credits used: 1\"", details);
            Assert.Contains("txtDetailsSourceText TextView \"" + shared + "\"", details);
            // Picking passage 0 opens a match dialog, which "back" closes before the download.
            Assert.Contains("dialog: HistoryDetailsMatchInfoFragment | Source (", output.After("pick layoutDetailsPassages 0"));
            // The path is taken from the "download:" line of the output. It must lie inside the
            // data folder, and the saved file must contain the shared sentence.
            var download = System.Text.RegularExpressions.Regex.Match(output.After("click btnDetailsDownloadPdf"), "download: (.*)").Groups[1].Value;
            Assert.StartsWith(data, download);
            Assert.Contains(shared, File.ReadAllText(download));
            Assert.Contains($"external: share {name} | {DeviceRun.ServerUrl}/public/", output.After("click btnDetailsShare"));
            Assert.Contains("dialog: Delete this file and its results?", output.After("click btnDetailsDelete"));
            Assert.Contains("activity: MainActivity", output.After("dialog positive"));
            // After the confirmed delete, the next show must not list the file, and no file of
            // that name may remain on the server.
            Assert.DoesNotContain(name, output.After("show", 2));
            Assert.DoesNotContain(name, DeviceRun.OnServer(s => s.Files.Select(f => f.Name).ToList()));
        }

        [Fact]
        public void Job23_PushMessagesChangeAndRemoveRowsAndANotificationOpensTheDetails()
        {
            var data = DeviceRun.NewDataFolder();
            var name = $"pushed-{Guid.NewGuid():N}.txt";
            // The first run checks a file and waits. The second run, on the same data folder,
            // reads the same history and receives the pushes.
            DeviceRun.Run(data, new[] { "click btnOnboardingSkipLogin" }.Concat(DeviceRun.CheckDocument(DeviceRun.NewFile(data, name, NewText(30)))).Concat(new[] { "wait 4000" }).ToArray());
            var id = ServerFile(name).Id;
            // A random token, so the server check below finds this run's registration and no
            // other.
            var token = "token-" + Guid.NewGuid().ToString("N");

            // Push commands give key=value fields. FileStatusChanged must show the row as
            // Processing, FileDeleted must remove it, and FileProcessed must raise a notification,
            // which "tap 1" opens into the details screen.
            var output = DeviceRun.Run(data, "token " + token,
                $"push NotificationType=FileStatusChanged FileId={id} FileStatus=Processing", "show",
                $"push NotificationType=FileDeleted FileId={id}", "show", "back",
                $"push NotificationType=FileProcessed FileId={id} FileName={name} FileStatus=Success UserId=user", "tap 1", "show");

            Assert.True(DeviceRun.OnServer(s => s.Accounts.Any(a => a.DeviceTokens.Any(t => t.DeviceToken == token))));
            Assert.Contains(name + " | Processing", output.After("show"));
            Assert.DoesNotContain(name, output.After("show", 2));
            // The marker passed to After is the FileProcessed push command rebuilt with the same
            // id and name.
            Assert.Contains($"notification: {name} has been checked | Tap to see the results.", output.After("push NotificationType=FileProcessed FileId=" + id + $" FileName={name} FileStatus=Success UserId=user"));
            Assert.Contains("activity: HistoryItemDetailsActivity", output.After("tap 1"));
            Assert.Contains($"txtDetailsName TextView \"{name}\"", output.After("show", 3));
        }
    }
}
