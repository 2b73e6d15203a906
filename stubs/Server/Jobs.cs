// Stand-in for the app's backend server: checks (api/Job/*) and the runner that moves them on by themselves.
// A started check goes Starting → Processing → Success (or Error) a JobStep apart; an image ends Cancelled with
// no report (no text reader here); a check that ends without a report gives its credits back. A URL is fetched
// with HttpClient (only what this machine reaches; any failure → Error), its HTML tags stripped, then checked
// like text.
// Plagiarism: the checked text's words are cut into 5-word shingles and compared with every other text the
// server holds that was submitted for a check (all accounts; an upload never started is left out). A word is found when a shingle holding it appears in another text; the percent
// is the share of the checked words found elsewhere, each source's percent the share it covers. The result cuts
// the checked text into sentences; a sentence whose words are at least half found is not unique and names the
// sources it matches (an uploaded file by its public report URL here, a fetched page by its own URL).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Cynelin.Shared.Domain;
using Cynelin.Shared.Domain.DTO.Requests;
using Cynelin.Shared.Domain.DTO.Responses;

namespace Cynelin.Server
{
    public static class Jobs
    {
        public const int ShingleSize = 5;

        public static void Map(Api api)
        {
            var s = api.S;
            api.Post<FileProcessingRequest>("/api/Job/StartProcessingTask", true, (c, u, r) =>
            {
                var f = r == null ? null : s.File(u, r.UserFileId ?? Guid.Empty);
                if (f == null || f.Status != FileStatus.PreUploaded)
                    return new FileProcessingResponse(f?.Id ?? Guid.Empty, Guid.Empty, Cynelin.Shared.Domain.TaskStatus.Error, FileProcessingResponseStatus.Error);
                f.Request = r;
                if (!string.IsNullOrWhiteSpace(r.FileName)) f.Name = r.FileName.Trim();
                var (status, cost, available) = Begin(s, u, f);
                return Amounts(new FileProcessingResponse(f.Id, f.JobId, status == FileProcessingResponseStatus.Success
                    ? Cynelin.Shared.Domain.TaskStatus.Starting : Cynelin.Shared.Domain.TaskStatus.Error, status), u, status, cost, available);
            });

            api.Post<FileRetryProcessingRequest>("/api/Job/RetryPaymentOverdueJob", true, (c, u, r) =>
            {
                var f = r == null ? null : s.File(u, r.UserFileId);
                if (f == null || f.Status != FileStatus.PaymentRequired || f.Request == null)
                    return new FileRetryProcessingResponse(f?.Id ?? Guid.Empty, Guid.Empty, FileProcessingResponseStatus.Error);
                var (status, cost, available) = Begin(s, u, f);
                return Amounts(new FileRetryProcessingResponse(f.Id, f.JobId, status), u, status, cost, available);
            });

            // Checks the part of the text that the credits left pay for: its first (credits left × 100) words.
            api.Post<ProcessJobForAvailableCreditsRequest>("/api/Job/ProcessJobForAvailableCredits", true, (c, u, r) =>
            {
                var f = r == null ? null : s.File(u, r.UserFileId);
                var response = new ProcessJobForAvailableCreditsResponse(r?.UserFileId ?? Guid.Empty, f?.JobId ?? Guid.Empty)
                {
                    Status = ProcessJobForAvailableCreditsResponseStatus.Error, CreditsAvailableBeforeStart = u.CreditsLeft
                };
                if (f == null || f.Status != FileStatus.PaymentRequired || f.Request == null || u.CreditsLeft == 0
                    || (r.JobId != Guid.Empty && r.JobId != f.JobId) || !Plan(f, out string text, out int cost))
                    return response;
                if (cost > u.CreditsLeft)
                {
                    text = FirstWords(text, u.CreditsLeft * Credits.WordsPerCredit, f.Request.IgnoreTextInQuotes);
                    cost = Credits.ForWords(CountWords(text, f.Request.IgnoreTextInQuotes));
                }
                Charge(s, u, f, text, cost);
                response.Status = ProcessJobForAvailableCreditsResponseStatus.Success;
                response.CreditsToCharge = response.CreditsUsed = cost;
                response.BillingPackageType = PackageType(u);
                return response;
            });
        }

        private static string PackageType(Account u) =>
            u.Grants.LastOrDefault(g => g.Package.Status == BillingPackageStatus.Active)?.Package.Type.ToString();

        private static T Amounts<T>(T r, Account u, FileProcessingResponseStatus status, int cost, int available) where T : TaskProcessingResponse
        {
            r.CreditsToCharge = cost;
            r.CreditsUsed = status == FileProcessingResponseStatus.Success ? cost : 0;
            r.CreditsAvailableBeforeStart = available;
            r.BillingPackageType = PackageType(u);
            return r;
        }

        /// <summary>What a start checks and costs: a document's chosen pages (capped by CreditsLimit); an image or URL 1 credit.</summary>
        private static bool Plan(StoredFile f, out string text, out int cost)
        {
            text = null;
            cost = 1;
            if (f.Type != FileType.Document) return true;
            bool ignore = f.Request.IgnoreTextInQuotes;
            text = FileEndpoints.SelectPages(f.Text ?? "", f.Request.PageNumbers);
            if (text.Trim().Length == 0) return false;
            cost = Credits.ForWords(CountWords(text, ignore));
            int limit = f.Request.CreditsLimit ?? 0;
            if (limit > 0 && cost > limit)
            {
                text = FirstWords(text, limit * Credits.WordsPerCredit, ignore);
                cost = limit;
            }
            return true;
        }

        /// <summary>Starts (or retries) a check: charged and Starting, or waiting as PaymentRequired.</summary>
        private static (FileProcessingResponseStatus, int, int) Begin(ServerState s, Account a, StoredFile f)
        {
            f.JobId = Guid.NewGuid();
            int available = a.CreditsLeft;
            if (!Plan(f, out string text, out int cost))
            {
                Finish(s, f, FileStatus.Error, "There is no text on the chosen pages");
                return (FileProcessingResponseStatus.Error, 0, available);
            }
            if (available >= cost)
            {
                Charge(s, a, f, text, cost);
                return (FileProcessingResponseStatus.Success, cost, available);
            }
            f.Status = FileStatus.PaymentRequired;
            f.CheckedText = text;
            return (available > 0 ? FileProcessingResponseStatus.NotEnoughCreditsToProcessWholeFile : FileProcessingResponseStatus.PaymentRequired, cost, available);
        }

        private static void Charge(ServerState s, Account a, StoredFile f, string text, int cost)
        {
            a.CreditsUsed += cost;
            f.CreditsUsed = cost;
            f.CheckedText = text;
            f.Result = null;
            f.PlagiarismPercent = null;
            f.Error = null;
            f.IsUnread = false;
            f.Status = FileStatus.Starting;
            f.NextStep = DateTime.UtcNow + s.JobStep;
        }

        /// <summary>A check ends: the file is unread until the app reads it; a check that ends without a report gives its credits back.</summary>
        public static void Finish(ServerState s, StoredFile f, FileStatus status, string error = null)
        {
            if (status == FileStatus.Cancelled || status == FileStatus.Error)
            {
                var owner = s.Accounts.FirstOrDefault(a => a.Id == f.OwnerId);
                if (owner != null) owner.CreditsUsed -= f.CreditsUsed;
                f.CreditsUsed = 0;
            }
            f.Status = status;
            f.Error = error;
            f.IsUnread = true;
        }

        public struct Word
        {
            public int Start, Length;
            public string Key;
        }

        /// <summary>The words of a text (letters and digits, lower-cased); with ignoreQuoted, words inside quotes are left out.</summary>
        public static List<Word> Words(string text, bool ignoreQuoted)
        {
            var words = new List<Word>();
            if (string.IsNullOrEmpty(text)) return words;
            var quoted = ignoreQuoted ? QuotedMask(text) : null;
            foreach (Match m in Regex.Matches(text, @"[\p{L}\p{N}]+(?:['’][\p{L}\p{N}]+)*"))
                if (quoted == null || !quoted[m.Index])
                    words.Add(new Word { Start = m.Index, Length = m.Length, Key = m.Value.ToLowerInvariant() });
            return words;
        }

        private static bool[] QuotedMask(string text)
        {
            var mask = new bool[text.Length];
            bool inside = false;
            for (int i = 0; i < text.Length; i++)
            {
                char ch = text[i];
                if (ch == '"') inside = !inside;
                else if (ch == '«' || ch == '„') inside = true;
                else if (ch == '“') inside = !inside;
                else if (ch == '”' || ch == '»') inside = false;
                mask[i] = inside;
            }
            return mask;
        }

        public static int CountWords(string text, bool ignoreQuoted) => Words(text, ignoreQuoted).Count;

        /// <summary>The text up to the end of its first n (counted) words.</summary>
        public static string FirstWords(string text, int n, bool ignoreQuoted)
        {
            var words = Words(text, ignoreQuoted);
            if (words.Count <= n) return text;
            var last = words[Math.Max(0, n - 1)];
            return n <= 0 ? "" : text.Substring(0, last.Start + last.Length);
        }

        private static string Shingle(List<Word> words, int i) => string.Join(" ", words.GetRange(i, ShingleSize).Select(w => w.Key));

        /// <summary>Compares the file's checked text with every other text held and stores the result.</summary>
        public static void Check(ServerState s, StoredFile f)
        {
            string text = f.CheckedText ?? "";
            var words = Words(text, f.Request?.IgnoreTextInQuotes == true);
            int n = words.Count;
            var sources = new List<(StoredFile File, bool[] Covered)>();
            if (n >= ShingleSize)
                foreach (var other in s.Files.Where(o => o != f && o.Status != FileStatus.Unknown && o.Status != FileStatus.PreUploaded
                                                         && !string.IsNullOrWhiteSpace(o.Text)))
                {
                    var otherWords = Words(other.Text, false);
                    var shingles = new HashSet<string>();
                    for (int i = 0; i + ShingleSize <= otherWords.Count; i++) shingles.Add(Shingle(otherWords, i));
                    var covered = new bool[n];
                    bool any = false;
                    for (int i = 0; i + ShingleSize <= n; i++)
                        if (shingles.Contains(Shingle(words, i)))
                        {
                            any = true;
                            for (int j = i; j < i + ShingleSize; j++) covered[j] = true;
                        }
                    if (any) sources.Add((other, covered));
                }

            var found = new bool[n];
            foreach (var source in sources)
                for (int i = 0; i < n; i++) found[i] |= source.Covered[i];
            int Percent(IEnumerable<bool> marks) => n == 0 ? 0 : (int)Math.Round(100.0 * marks.Count(x => x) / n);
            var infos = sources.Select(x => (x.Covered, Info: new PlagiarismResultUrlInfoDTO
            {
                Url = x.File.Type == FileType.Url ? x.File.Url : $"{f.BaseUrl}/public/{x.File.Id}", Percentage = Percent(x.Covered)
            })).OrderByDescending(x => x.Info.Percentage).ToList();

            var items = new List<PlagiarismResultItemDTO>();
            int w = 0;
            foreach (Match m in Regex.Matches(text, @"[^.!?\n]+[.!?]*"))
            {
                string sentence = m.Value.Trim();
                if (sentence.Length == 0) continue;
                int start = m.Index + m.Value.Length - m.Value.TrimStart().Length, end = start + sentence.Length;
                while (w < n && words[w].Start < start) w++;
                var inside = new List<int>();
                for (int i = w; i < n && words[i].Start < end; i++) inside.Add(i);
                bool copied = inside.Count > 0 && inside.Count(i => found[i]) * 2 >= inside.Count;
                items.Add(new PlagiarismResultItemDTO
                {
                    OriginalText = sentence, OriginalTextOffSet = start, OriginalTextLength = sentence.Length, IsUnique = !copied,
                    UrlInfos = copied
                        ? infos.Where(x => inside.Any(i => x.Covered[i])).Select(x => new PlagiarismResultUrlInfoDTO { Url = x.Info.Url, Percentage = x.Info.Percentage }).ToList()
                        : new List<PlagiarismResultUrlInfoDTO>()
                });
            }
            f.Result = new PlagiarismResultDTO { Items = items, UrlInfos = infos.Select(x => x.Info).ToList() };
            f.PlagiarismPercent = Percent(found);
        }

        /// <summary>A web page's text: scripts, styles and tags removed, entities decoded, blank runs joined.</summary>
        public static string HtmlToText(string html)
        {
            string text = Regex.Replace(html, @"<(script|style)\b[\s\S]*?</\1\s*>|<!--[\s\S]*?-->", " ", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<(br|/p|/div|/h\d|/li|/tr|/title)\b[^>]*>", "\n", RegexOptions.IgnoreCase);
            text = WebUtility.HtmlDecode(Regex.Replace(text, @"<[^>]*>", " "));
            text = Regex.Replace(text, @"[ \t\r\f\v]+", " ");
            return Regex.Replace(text, @" ?\n[\s]*", "\n").Trim();
        }
    }

    /// <summary>Moves started checks on by themselves, a JobStep per state, and fetches URLs off the lock.</summary>
    public class JobRunner
    {
        private static readonly HttpClient Web = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
        private readonly ServerState s;
        private readonly CancellationTokenSource stop = new CancellationTokenSource();

        public JobRunner(ServerState state) => s = state;

        public void Start() => Task.Run(Loop);

        public void Stop() => stop.Cancel();

        private async Task Loop()
        {
            while (!stop.IsCancellationRequested)
            {
                try { await Task.Delay(200, stop.Token); }
                catch (OperationCanceledException) { return; }
                Tick();
            }
        }

        private void Tick()
        {
            lock (s.Gate)
            {
                var now = DateTime.UtcNow;
                foreach (var f in s.Files.Where(x => (x.Status == FileStatus.Starting || x.Status == FileStatus.Processing) && x.NextStep <= now && !x.Fetching).ToList())
                {
                    try
                    {
                        if (f.Status == FileStatus.Starting)
                        {
                            f.Status = FileStatus.Processing;
                            f.NextStep = now + s.JobStep;
                        }
                        else if (f.Type == FileType.Image) Jobs.Finish(s, f, FileStatus.Cancelled, "There is no text reader for images here");
                        else if (f.Type == FileType.Url)
                        {
                            f.Fetching = true;
                            _ = Task.Run(() => Fetch(f));
                        }
                        else
                        {
                            Jobs.Check(s, f);
                            Jobs.Finish(s, f, FileStatus.Success);
                        }
                    }
                    catch (Exception e) { Jobs.Finish(s, f, FileStatus.Error, e.Message); }
                }
            }
        }

        /// <summary>Fetches a URL file's page, charges the rest of its cost from what is left, then checks it.</summary>
        private async Task Fetch(StoredFile f)
        {
            string text = null, error = null;
            try
            {
                using var response = await Web.GetAsync(f.Url, stop.Token);
                response.EnsureSuccessStatusCode();
                string type = response.Content.Headers.ContentType?.MediaType ?? "text/html";
                if (!type.StartsWith("text/") && !type.Contains("html") && !type.Contains("xml")) throw new InvalidOperationException("Not a text page: " + type);
                string body = await response.Content.ReadAsStringAsync();
                text = type.Contains("html") ? Jobs.HtmlToText(body) : body;
            }
            catch (Exception e) { error = e.Message; }

            lock (s.Gate)
            {
                f.Fetching = false;
                if (!s.Files.Contains(f) || f.Status != FileStatus.Processing) return;
                try
                {
                    if (text == null) throw new InvalidOperationException(error);
                    f.Text = text.Length > FileEndpoints.MaxTextLength ? text.Substring(0, FileEndpoints.MaxTextLength) : text;
                    var owner = s.Accounts.First(a => a.Id == f.OwnerId);
                    int total = Credits.ForWords(Jobs.CountWords(f.Text, false));
                    int extra = Math.Min(total - f.CreditsUsed, owner.CreditsLeft);
                    if (extra > 0)
                    {
                        owner.CreditsUsed += extra;
                        f.CreditsUsed += extra;
                    }
                    f.CheckedText = total > f.CreditsUsed ? Jobs.FirstWords(f.Text, f.CreditsUsed * Credits.WordsPerCredit, false) : f.Text;
                    Jobs.Check(s, f);
                    Jobs.Finish(s, f, FileStatus.Success);
                }
                catch (Exception e) { Jobs.Finish(s, f, FileStatus.Error, e.Message); }
            }
        }
    }
}
