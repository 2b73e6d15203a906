// Stand-in for Google Play services sign-in (Android.Gms.*), Firebase messaging and analytics, and the plugins
// Plugin.CurrentActivity and Plugin.DeviceInfo. Google sign-in answers with the account the device was given.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidHost;

namespace Java.Lang
{
    public class Exception : Throwable
    {
        public Exception() { }
        public Exception(string message) : base(message) { }
    }
}

namespace Android.Gms.Common
{
    public class ConnectionResult : Java.Lang.Object
    {
        public string ErrorMessage { get; internal set; }
    }
}

namespace Android.Gms.Common.Apis
{
    public class ApiException : Java.Lang.Exception
    {
        public ApiException(int statusCode, string message) : base($"{statusCode}: {message}") { StatusCode = statusCode; }
        public int StatusCode { get; }
    }
}

namespace Android.Gms.Tasks
{
    /// <summary>The outcome of a Play services call.</summary>
    public class Task : Java.Lang.Object
    {
        internal Task(Java.Lang.Object result, Java.Lang.Exception exception) { Result = result; Exception = exception; }
        public bool IsSuccessful => Exception == null;
        public Java.Lang.Object Result { get; }
        public Java.Lang.Exception Exception { get; }
    }
}

namespace Android.Gms.Auth.Api.SignIn
{
    public class GoogleSignInOptions : Java.Lang.Object
    {
        public static readonly GoogleSignInOptions DefaultSignIn = new GoogleSignInOptions();

        /// <summary>What the app asks of the account; the stand-in's account always has its id, e-mail and name.</summary>
        public class Builder : Java.Lang.Object
        {
            public Builder(GoogleSignInOptions options) { }
            /// <summary>
            /// The server client id is dropped here. In Play services, RequestIdToken makes the
            /// signed-in account carry an id token for that server client, but this account type
            /// has no IdToken.
            /// </summary>
            public Builder RequestIdToken(string serverClientId) => this;
            public Builder RequestEmail() => this;
            public Builder RequestProfile() => this;
            public GoogleSignInOptions Build() => new GoogleSignInOptions();
        }
    }

    public class GoogleSignInAccount : Java.Lang.Object
    {
        internal GoogleSignInAccount(string email, string name)
        {
            Email = email;
            DisplayName = name;
            // Google's account id: a stable number per account.
            Id = new System.Numerics.BigInteger(SHA256.HashData(Encoding.UTF8.GetBytes(email.ToLowerInvariant())).Take(9).Append((byte)0).ToArray()).ToString();
            Account = new Android.Accounts.Account(email, "com.google");
        }

        public string Id { get; }
        public string Email { get; }
        public string DisplayName { get; }
        /// <summary>
        /// This is always null here. Play services gives the Uri of the account's profile photo
        /// when the profile was requested and the account has one.
        /// </summary>
        public Android.Net.Uri PhotoUrl => null;
        public Android.Accounts.Account Account { get; }
    }

    public class GoogleSignInClient : Java.Lang.Object
    {

        /// <summary>Google's sign-in screen: it returns the account the device was given, or is cancelled without one.</summary>
        public Intent SignInIntent => new Intent("com.google.android.gms.auth.GOOGLE_SIGN_IN")
        {
            Answer = () =>
            {
                var (email, name) = Host.GoogleAccount;
                if (email == null) return (Result.Canceled, null);
                var data = new Intent();
                data.ExtrasMap["googleSignInAccount"] = new GoogleSignInAccount(email, name);
                return (Result.Ok, data);
            }
        };
    }

    public static class GoogleSignIn
    {
        public static GoogleSignInClient GetClient(Activity activity, GoogleSignInOptions options) => new GoogleSignInClient();

        public static Android.Gms.Tasks.Task GetSignedInAccountFromIntent(Intent data) =>
            data != null && data.ExtrasMap.TryGetValue("googleSignInAccount", out var account)
                ? new Android.Gms.Tasks.Task((GoogleSignInAccount)account, null)
                : new Android.Gms.Tasks.Task(null, new Android.Gms.Common.Apis.ApiException(12501, "Sign in cancelled"));

        public static Task<GoogleSignInAccount> GetSignedInAccountFromIntentAsync(Intent data)
        {
            var task = GetSignedInAccountFromIntent(data);
            return task.IsSuccessful ? System.Threading.Tasks.Task.FromResult((GoogleSignInAccount)task.Result) : System.Threading.Tasks.Task.FromException<GoogleSignInAccount>(task.Exception);
        }
    }
}

namespace Firebase.Messaging
{
    /// <summary>Receives the messages and tokens the device delivers, on a background thread as Firebase does.</summary>
    public class FirebaseMessagingService : Service
    {
        public virtual void OnMessageReceived(RemoteMessage message) { }
        public virtual void OnNewToken(string token) { }
    }

    public class RemoteMessage : Java.Lang.Object
    {
        private readonly Notification _notification;

        internal RemoteMessage(IDictionary<string, string> data, Notification notification)
        {
            Data = new JavaMap(data);
            _notification = notification;
        }

        /// <summary>
        /// As the binding's Java-backed map does, the indexer gives null for a key the message lacks.
        /// </summary>
        public IDictionary<string, string> Data { get; }

        private class JavaMap : Dictionary<string, string>, IDictionary<string, string>
        {
            public JavaMap(IDictionary<string, string> data) : base(data) { }

            string IDictionary<string, string>.this[string key]
            {
                get => TryGetValue(key, out var value) ? value : null;
                set => this[key] = value;
            }
        }
        public Notification GetNotification() => _notification;

        public class Notification : Java.Lang.Object
        {
            internal Notification(string title, string body) { Title = title; Body = body; }
            public string Title { get; }
            public string Body { get; }
        }
    }
}

namespace Firebase.Analytics
{
    public class FirebaseAnalytics : Java.Lang.Object
    {
        private static readonly FirebaseAnalytics _instance = new FirebaseAnalytics();
        public static FirebaseAnalytics GetInstance(Context context) => _instance;
        /// <summary>
        /// This does nothing here. Firebase keeps the setting across launches and starts or stops
        /// collection by it.
        /// </summary>
        public void SetAnalyticsCollectionEnabled(bool enabled) { }
    }
}

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        Activity Activity { get; set; }
        void Init(Application application);
        void Init(Activity activity, Bundle bundle);
    }

    public static class CrossCurrentActivity
    {
        public static ICurrentActivity Current { get; } = new CurrentActivityImplementation();
    }

    internal sealed class CurrentActivityImplementation : ICurrentActivity
    {
        private WeakReference<Activity> _activity;

        public Activity Activity
        {
            get => _activity != null && _activity.TryGetTarget(out var a) ? a : null;
            set => _activity = new WeakReference<Activity>(value);
        }

        /// <summary>
        /// This registers nothing here. The plugin registers activity lifecycle callbacks so that
        /// Activity follows each created or resumed activity. Here Activity changes only through
        /// its setter or Init(activity, bundle).
        /// </summary>
        public void Init(Application application) { }
        public void Init(Activity activity, Bundle bundle) => Activity = activity;
    }
}

namespace Plugin.DeviceInfo
{
    public interface IDeviceInfo
    {
        string Id { get; }
        string AppVersion { get; }
    }

    public static class CrossDeviceInfo
    {
        public static IDeviceInfo Current { get; } = new DeviceInfoImplementation();
    }

    internal sealed class DeviceInfoImplementation : IDeviceInfo
    {
        /// <summary>The Android id, as the plugin reads it.</summary>
        public string Id => Android.Provider.Settings.Secure.GetString(Android.App.Application.Context.ContentResolver, Android.Provider.Settings.Secure.AndroidId);

        /// <summary>The app's version name: its assembly version (major.minor.build).</summary>
        public string AppVersion => Host.AppAssembly?.GetName().Version?.ToString(3) ?? "1.0.0";
    }
}
