// Stand-in for the app's backend server: the state it keeps in memory (accounts and their tokens, credits,
// purchases, files and their checks, surveys, feedback, the error log) and the store's products, read from
// stubs/store-products.json. One ServerState per running server; tests in the same process may read it
// (ServerHost.StateOf). Every access goes through lock (Gate).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Cynelin.Shared.Domain;
using Cynelin.Shared.Domain.DTO;
using Cynelin.Shared.Domain.DTO.Requests;
using Newtonsoft.Json;

namespace Cynelin.Server
{
    public class ServerState
    {
        public readonly object Gate = new object();
        public readonly List<Account> Accounts = new List<Account>();
        public readonly Dictionary<string, Account> Tokens = new Dictionary<string, Account>();
        public readonly List<StoredFile> Files = new List<StoredFile>();
        public readonly List<Avatar> Avatars = new List<Avatar>();
        public readonly List<KeptFeedback> Feedback = new List<KeptFeedback>();
        public readonly List<ErrorSubmitRequest> ErrorLog = new List<ErrorSubmitRequest>();
        public readonly List<string> PasswordRecoveryRequests = new List<string>();
        public readonly StoreProducts Store = StoreProducts.Load();
        /// <summary>How long a job stays in each of its states (Starting, Processing) before it moves on.</summary>
        public TimeSpan JobStep = TimeSpan.FromSeconds(1);

        public Account NewAccount()
        {
            var account = new Account { Id = Guid.NewGuid(), Created = DateTime.UtcNow };
            Credits.Grant(account, BillingPackageType.Free, Credits.FreeCredits, null, "Free credits", null);
            Accounts.Add(account);
            return account;
        }

        /// <summary>A new random token per sign-in; older tokens of the account stay valid.</summary>
        public string IssueToken(Account account)
        {
            string token = Convert.ToHexString(RandomNumberGenerator.GetBytes(24)).ToLowerInvariant();
            Tokens[token] = account;
            return token;
        }

        public Account ByToken(string token) =>
            !string.IsNullOrEmpty(token) && Tokens.TryGetValue(token, out var a) && !a.Deactivated ? a : null;

        public Account ByEmail(string email) => string.IsNullOrWhiteSpace(email) ? null :
            Accounts.FirstOrDefault(a => !a.Deactivated && string.Equals(a.Email, email.Trim(), StringComparison.OrdinalIgnoreCase));

        /// <summary>An active account without e-mail (the device's empty or anonymous account) with this id.</summary>
        public Account WithoutEmail(Guid id) =>
            Accounts.FirstOrDefault(a => a.Id == id && id != Guid.Empty && !a.Deactivated && a.Email == null);

        public StoredFile File(Account owner, Guid id) => Files.FirstOrDefault(f => f.Id == id && f.OwnerId == owner.Id);
    }

    public class Account
    {
        public Guid Id;
        public DateTime Created;
        public string Email, PasswordHash, Name, Title, USN, InstitutionName, PhotoUrl;
        public TitleKind TitleKind;
        public bool? ShowEducationInfoInReport;
        /// <summary>Signed in through AuthorizeUserAsAnonymous (an empty account never was).</summary>
        public bool Anonymous;
        public bool Deactivated;
        public LoginProvider? Provider;
        public string ProviderUid;
        public UserSettingsDTO Settings = new UserSettingsDTO(DocumentLanguages.English.NativeName,
            TargetDocumentFormat.PDFWitSentenceView, true, false, false, false, false, "en");
        public readonly List<Grant> Grants = new List<Grant>();
        public int CreditsUsed;
        public DateTime? LastPurchase;
        public readonly List<SubscriptionInfoDTO> Subscriptions = new List<SubscriptionInfoDTO>();
        public readonly HashSet<string> AcknowledgedOrders = new HashSet<string>();
        public readonly List<UserDeviceTokenRequest> DeviceTokens = new List<UserDeviceTokenRequest>();
        public readonly Dictionary<SurveyType, IList<SurveyAnswerItem>> SurveyAnswers = new Dictionary<SurveyType, IList<SurveyAnswerItem>>();
        /// <summary>Platform ids (Android ids) this account was seen with, and when last.</summary>
        public readonly Dictionary<string, DateTime> PlatformIds = new Dictionary<string, DateTime>();
        public int InvitationsAccepted;

        public int CreditsAllowed => Grants.Where(g => g.Package.Status == BillingPackageStatus.Active).Sum(g => g.Package.CreditsAllowed);
        public int CreditsLeft => Math.Max(0, CreditsAllowed - CreditsUsed);

        /// <summary>What AuthorizeUserByToken reports: null keeps the app's own status (an empty account).</summary>
        public LoginStatus? LoginStatus => Email != null ? Cynelin.Shared.Domain.LoginStatus.UserAuthenticated
            : Anonymous ? Cynelin.Shared.Domain.LoginStatus.EmptyAccountAuthenticated : (LoginStatus?)null;

        public static string Hash(string password) =>
            Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(password ?? "")));

        public UserProfileDTO Profile() => new UserProfileDTO(Name, Title, Email, PhotoUrl, null, Settings.UserCulture,
            Email != null ? "True" : "False", TitleKind, USN, InstitutionName, ShowEducationInfoInReport ?? false);
    }

    /// <summary>Credits granted to an account: the free start, a purchase, a subscription or a reward.</summary>
    public class Grant
    {
        public BillingPackageDTO Package;
        public string OrderId;
        public DateTime Date;
    }

    public class StoredFile
    {
        public Guid Id, OwnerId, JobId;
        public string Name, Extension, MimeType, BaseUrl, Url;
        public FileType Type;
        public DateTime UploadDate;
        public byte[] Bytes;
        /// <summary>The file's whole text (a document's, or a fetched page's); null when it has none.</summary>
        public string Text;
        /// <summary>The text the check covers (the selected pages, or the part the credits paid for).</summary>
        public string CheckedText;
        public FileStatus Status = FileStatus.Unknown;
        public bool IsUnread;
        public int? PlagiarismPercent;
        public PlagiarismResultDTO Result;
        public int CreditsUsed;
        public FileProcessingRequest Request;
        public DateTime NextStep;
        public bool Fetching;
        public string Error;
    }

    public class Avatar
    {
        public Guid OwnerId;
        public string RelativePath, MimeType;
        public byte[] Bytes;
    }

    public class KeptFeedback
    {
        public Guid AccountId;
        public DateTime Date;
        public FeedbackDTO Item;
    }

    public class StoreProduct
    {
        public string ProductId, Period, TrialPeriod;
        public int Credits, Order;
        public bool IsAlternative;
    }

    /// <summary>The store's credit packages and subscriptions (stubs/store-products.json).</summary>
    public class StoreProducts
    {
        public List<StoreProduct> Packages = new List<StoreProduct>();
        public List<StoreProduct> Subscriptions = new List<StoreProduct>();

        /// <summary>
        /// Looks for stubs/store-products.json upward from the program's folder and from the current folder
        /// (the repository's own file), then for the copy next to this assembly.
        /// </summary>
        public static string FindFile()
        {
            foreach (var start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
                for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    string path = Path.Combine(dir.FullName, "stubs", "store-products.json");
                    if (System.IO.File.Exists(path)) return path;
                }
            string copy = Path.Combine(Path.GetDirectoryName(typeof(StoreProducts).Assembly.Location) ?? "", "store-products.json");
            return System.IO.File.Exists(copy) ? copy : throw new FileNotFoundException("stubs/store-products.json was not found");
        }

        public static StoreProducts Load() => JsonConvert.DeserializeObject<StoreProducts>(System.IO.File.ReadAllText(FindFile()));
    }
}
