/*
 * Shows the terms page in a web view under the toolbar, with the app version below it. A loading
 * message is shown before the page is requested and hidden one second after the web view client's
 * callback fires.
 */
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

namespace com.cynelin.co.app.Activities
{
    [Android.App.Activity(Label = "@string/navFAQ",
        Theme = "@style/XScan.Settings",
        ScreenOrientation = Android.Content.PM.ScreenOrientation.SensorPortrait)]
    public class FaqActivity : BaseAppCompatActivity
    {
        private IDeviceFeatureProvider _deviceFeature = GlobalContext.Container.Resolve<IDeviceFeatureProvider>();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Shares the policy layout with the privacy screen; the page and the version text are
            // found by the ids of that layout.
            SetContentView(Resource.Layout.policy);
            SetSupportToolbar();

            _toastService.Value.ShowLoadingMessage(this, null);
            var version = FindViewById<TextView>(Resource.Id.tvFaqVersion);
            var webView = FindViewById<WebView>(Resource.Id.webViewPolicy);
            var url = @"https://cdn.example/Policies/Terms_and_Conditions_en.htm";

            webView.Settings.JavaScriptEnabled = true;

            // The callback given to CynelinWebViewClient only schedules hiding the message one
            // second later and returns without waiting for it.
            webView.SetWebViewClient(new CynelinWebViewClient(() =>
            {
                Task.Delay(1000).ContinueWith((state) => _toastService.Value.HideLoadingMessage(this));
            }));

            webView.LoadUrl(url);

            version.Text = _deviceFeature.GetApplicationVersion();
        }
    }
}
