/*
 * Shows the privacy policy in a web view, using the link from the configuration service, with the
 * app version below it. It follows the same layout and loading flow as the FAQ screen: a loading
 * message appears before the page is requested and is hidden one second after the web view
 * client's callback runs.
 */
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Text.Method;
using Android.Webkit;
using Android.Widget;
using com.cynelin.co.app.Activities;
using com.cynelin.co.app.AndroidServices;
using Cynelin.Mobile.Business.Interfaces.PlatformSpecific;
using System.Threading.Tasks;
using BelneVik.Mobile.Infrastructure;
using Cynelin.Mobile.Business.Interfaces;

namespace com.cynelin.co.app.Activities
{
    [Android.App.Activity(Label = "@string/navPrivacy",
        Theme = "@style/XScan.Settings",
        ScreenOrientation = Android.Content.PM.ScreenOrientation.SensorPortrait)]
    public class PrivacyPolicyActivity : BaseAppCompatActivity
    {
        private IDeviceFeatureProvider _deviceFeature = GlobalContext.Container.Resolve<IDeviceFeatureProvider>();
        /// <summary>
        /// Held as its own field, because the BaseAppCompatActivity base does not resolve a
        /// configuration service.
        /// </summary>
        private IConfigurationService _configurationService = GlobalContext.Container.Resolve<IConfigurationService>();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.policy);
            SetSupportToolbar();

            _toastService.Value.ShowLoadingMessage(this, null);
            var version = FindViewById<TextView>(Resource.Id.tvFaqVersion);
            var webView = FindViewById<WebView>(Resource.Id.webViewPolicy);
            // The link is read from configuration each time the activity is created rather than
            // fixed in this class.
            var url = _configurationService.GetPrivacyPolicyLink();

            webView.Settings.JavaScriptEnabled = true;
            // Hiding the message is scheduled one second after the client's callback, and the
            // callback returns without waiting for it.
            webView.SetWebViewClient(new CynelinWebViewClient(() =>
            {
                Task.Delay(1000).ContinueWith((state) => _toastService.Value.HideLoadingMessage(this));
            }));

            webView.LoadUrl(url);

            version.Text = _deviceFeature.GetApplicationVersion();
        }
    }
}
