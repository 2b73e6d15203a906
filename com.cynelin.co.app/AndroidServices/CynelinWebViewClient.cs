// Written for the build: a web view client that reports when a page has finished loading.
using System;
using Android.Webkit;

namespace com.cynelin.co.app.AndroidServices
{
    public class CynelinWebViewClient : WebViewClient
    {
        private readonly Action _onPageFinished;

        public CynelinWebViewClient(Action onPageFinished)
        {
            _onPageFinished = onPageFinished;
        }

        public override void OnPageFinished(WebView view, string url)
        {
            base.OnPageFinished(view, url);
            _onPageFinished?.Invoke();
        }
    }
}
