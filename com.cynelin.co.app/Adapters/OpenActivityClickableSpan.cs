/*
 * A text span that, when tapped, starts an activity of the given type from the given activity, and
 * is drawn without an underline.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Text.Style;
using Android.Views;
using System;

namespace com.cynelin.co.app.Adapters
{
    public class OpenActivityClickableSpan : ClickableSpan
    {
        private readonly Activity _activity;
        private readonly Type _activityType;
        public OpenActivityClickableSpan(Activity activity, Type activityType)
        {
            _activity = activity;
            _activityType = activityType;
        }

        public override void OnClick(View widget)
        {
            Intent intent = new Intent(_activity, _activityType);
            _activity.StartActivity(intent);
        }

        public override void UpdateDrawState(Android.Text.TextPaint ds)
        {
            base.UpdateDrawState(ds);
            // Cleared after the base call, which sets the link color and the underline, so the
            // link color stays but the underline goes.
            ds.UnderlineText = false;
        }
    }
}
