/*
 * Common base for the app's activities. On creation it drops the window title, builds a validation
 * helper, resolves analytics and reapplies the application's locale; the toast and logger services
 * are resolved only on first use. It routes the toolbar's home button to back navigation and
 * derives toolbar titles from the Activity attribute label. It also offers helpers that run work
 * on a background task behind a loading message, and that show yes/no prompts through the toast
 * service. Locale is applied in AttachBaseContext before OnCreate, and again in
 * ApplyOverrideConfiguration on API levels 21 to 25.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Provider;
using Android.Views;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using com.cynelin.co.app.AndroidServices;
using com.cynelin.co.app.Helpers.Validation;
using BelneVik.Mobile.Infrastructure;
using Cynelin.Mobile.Business.Interfaces;
using Cynelin.Mobile.Business.Interfaces.PlatformSpecific;

namespace com.cynelin.co.app.Activities
{
    public abstract class BaseAppCompatActivity : AppCompatActivity
    {
        protected Toolbar _toolbar;
        protected UiValidationHelper _validationHelper;

        /// <summary>
        /// Lazy, so the container is queried only when a subclass first shows a message or logs,
        /// not when the activity is constructed.
        /// </summary>
        protected Lazy<IToastService> _toastService = new Lazy<IToastService>(() => GlobalContext.Container.Resolve<IToastService>());
        protected Lazy<ILogger> _logger = new Lazy<ILogger>(() => GlobalContext.Container.Resolve<ILogger>());
        protected IAnalyticsService _analyticsService;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            base.RequestWindowFeature(WindowFeatures.NoTitle);
            _validationHelper = new com.cynelin.co.app.Helpers.Validation.UiValidationHelper(this);

            _analyticsService = GlobalContext.Container.Resolve<IAnalyticsService>();

            (BaseContext.ApplicationContext as MainApplication).LocaleManager.setLocale(this);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The toolbar's up arrow reports Android.Resource.Id.Home; it is handled as a back
            // press and marked consumed by returning true.
            if (item.ItemId == Android.Resource.Id.Home)
            {
                base.OnBackPressed();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        protected override void AttachBaseContext(Context baseContext)
        {
            // Assumes the application context is MainApplication; otherwise app is null and
            // reading LocaleManager throws before the base context is attached.
            MainApplication app = baseContext.ApplicationContext as MainApplication;
            base.AttachBaseContext(app.LocaleManager.setLocale(baseContext));
        }

        public override void ApplyOverrideConfiguration(Android.Content.Res.Configuration overrideConfiguration)
        {
            // Only on API 21 to 25 is the stored locale written into overrideConfiguration; the
            // base call is always given the base context's resources configuration.
            if ((int)Build.VERSION.SdkInt >= 21 && (int)Build.VERSION.SdkInt <= 25)
            {
                MainApplication app = this.BaseContext.ApplicationContext as MainApplication;
                overrideConfiguration.SetLocale(app.LocaleManager.GetLocale());
            }
            base.ApplyOverrideConfiguration(this.BaseContext.Resources.Configuration);
        }

        protected void SetSupportToolbar(int? toolbarControl = null)
        {
            // Uses Resource.Id.toolbar unless another id is passed; if the layout has no such view
            // nothing is configured and _toolbar stays null.
            _toolbar = FindViewById<Toolbar>(toolbarControl ?? Resource.Id.toolbar);

            if (_toolbar != null)
            {
                SetSupportActionBar(_toolbar);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetDisplayShowHomeEnabled(true);
                SupportActionBar.Title = GetTitle();
            }
        }

        protected virtual string GetTitle()
        {
            // Example: Label "@string/navFAQ" splits on "/" into "@string" and "navFAQ", so the
            // public static field navFAQ of Resource.String is read by reflection and its id
            // resolved to localized text. A missing attribute, empty label or label without "/"
            // falls back to Title.
            var activityAttribute = Attribute.GetCustomAttribute(GetType(), typeof(Android.App.ActivityAttribute)) as Android.App.ActivityAttribute;

            if (activityAttribute != null)
            {
                string rawTitle = activityAttribute.Label;

                if (!string.IsNullOrEmpty(rawTitle))
                {
                    string[] splittedTitle = rawTitle.Split("/");
                    if (splittedTitle.Length > 1)
                    {
                        string resourceName = splittedTitle[1];

                        var prop = typeof(Resource.String).GetField(resourceName, BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy);
                        return base.GetString((int)prop.GetValue(this));
                    }
                }
            }

            return Title;
        }

        protected void RunAsyncOperation(string message, Action mainAction, Action callback)
        {
            if (!string.IsNullOrEmpty(message))
            {
                _toastService.Value.ShowLoadingMessage(this, message);
            }

            // mainAction runs on a thread-pool thread. The continuation is scheduled on the
            // caller's synchronization context, so when called from the UI thread, callback and
            // hiding the message run there. With default options the continuation runs even if
            // mainAction throws.
            Task t = new Task(mainAction);
            t
                .ContinueWith(ts =>
                {
                    callback();
                    if (!string.IsNullOrEmpty(message))
                    {
                        _toastService.Value.HideLoadingMessage(this);
                    }
                }, TaskScheduler.FromCurrentSynchronizationContext());

            t.Start();
        }

        protected void ShowPromptDialog(string message, Action onYes, Action onNo = null, string yesCaption = null, string noCaption = null)
        {
            _toastService.Value.ShowPromptDialog(message, onYes, onNo, yesCaption, noCaption);
        }
    }
}
