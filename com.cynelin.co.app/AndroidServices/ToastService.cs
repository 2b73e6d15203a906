/*
 * Shows Android toasts, loading spinners and confirmation dialogs, taking their texts from the
 * string resources of the current activity. Most public methods wrap their widget work in the
 * resolved IUIThreadInvoker so that Android views are built on the UI thread. Several helpers read
 * a resource string on the calling thread and then pass it to ShowToastMessage, ShowErrorMessage,
 * ShowWarningMessage or ShowPromptDialog, which do that marshalling. The only mutable state is the
 * map of loading dialogs keyed by a caller-supplied anchor, so each ShowLoadingMessage needs a
 * HideLoadingMessage with the same anchor, or a later HideLoadingMessages call.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using com.cynelin.co.app;
using Cynelin.Mobile.Business.Interfaces.PlatformSpecific;
using BelneVik.Mobile.Business.Interfaces.PlatformSpecific;
using BelneVik.Mobile.Infrastructure;
using Plugin.CurrentActivity;

namespace com.cynelin.co.app.AndroidServices
{
    public class ToastService : IToastService
    {
        private readonly IDeviceFeatureProvider _deviceFeatureProvider = GlobalContext.Container.Resolve<IDeviceFeatureProvider>();

        public void ShowToastMessage(string message, bool longToast = false)
        {
            // The toast is created inside the invoked delegate so that it is made on the UI
            // thread; longToast picks ToastLength.Long, otherwise Short.
            GlobalContext.Container.Resolve<IUIThreadInvoker>().InvokeOnUIThread(()=>{
                Toast.MakeText(CrossCurrentActivity.Current.Activity, message, longToast ? ToastLength.Long : ToastLength.Short).Show();
            });
        }

        public void ShowToastMessage(string message, Action action)
        {
            GlobalContext.Container.Resolve<IUIThreadInvoker>().InvokeOnUIThread(() => {
                Toast toast = Toast.MakeText(CrossCurrentActivity.Current.Activity, message, ToastLength.Long);
                toast.Show();
                // Show does not block, so action runs right after the toast appears, while it is
                // still on screen, not when it disappears.
                action();
            });
        }

        public void ShowErrorMessage(string message)
        {
            GlobalContext.Container.Resolve<IUIThreadInvoker>().InvokeOnUIThread(()=>{
                // Errors use a plain long toast with no separate styling, the same as
                // ShowWarningMessage.
                Toast.MakeText(CrossCurrentActivity.Current.Activity, message, ToastLength.Long).Show();
            });
        }

        /// <summary>
        /// Open loading dialogs per anchor; the same anchor object must be passed to
        /// HideLoadingMessage to close its dialog.
        /// </summary>
        private Dictionary<object, ProgressDialog> progressDialogs = new Dictionary<object, ProgressDialog>();
        public void ShowLoadingMessage(object anchor, string message = null, Action onCancel = null)
        {
            // A second request for an anchor that already has a dialog is ignored, so one anchor
            // has at most one dialog and the Add below cannot hit a duplicate key; a null anchor
            // makes the dictionary lookup throw.
            if (this.progressDialogs.ContainsKey(anchor))
            {
                return;
            }

            // A null or empty message falls back to the LoadingTitle resource.
            if (string.IsNullOrEmpty(message))
                message = CrossCurrentActivity.Current.Activity.GetString(Resource.String.LoadingTitle);
            // The anchor doubles as the dialog's Context, the title is empty, and true makes the
            // spinner indeterminate; this Show overload leaves the dialog non-cancelable.
            ProgressDialog progress = ProgressDialog.Show(anchor as Context, "", message, true);
            

            //Можем отменить если делегат на отмену был передан
            if (onCancel != null)
            {
                // Only with a cancel delegate can the user dismiss the dialog, and that raises
                // CancelEvent, which runs onCancel.
                progress.SetCancelable(true);
                progress.CancelEvent += (sender, args) => onCancel();
            }

            // Registering the dialog lets HideLoadingMessage and HideLoadingMessages find it
            // later.
            progressDialogs.Add(anchor, progress);
            progress.Show();
            
        }

        public void HideLoadingMessage(object anchor)
        {
            if (this.progressDialogs.ContainsKey(anchor))
            {
                var pDialog = progressDialogs[anchor];
                // Only a non-null dialog is dismissed, disposed and removed; removal is what lets
                // the same anchor open a new dialog later.
                if (pDialog != null)
                {
                    pDialog.Dismiss();
                    pDialog.Dispose();
                    progressDialogs.Remove(anchor);
                }
            }
        }

        public void HideLoadingMessages()
        {

            // Every tracked dialog is dismissed and disposed; the map is cleared only after the
            // loop, because removing entries while enumerating a Dictionary throws.
            foreach (var progress in progressDialogs)
            {
                var item = progress.Value;
                item.Dismiss();
                item.Dispose();
            }

            progressDialogs.Clear();
        }

        public void ShowWarningMessage(string message)
        {
            GlobalContext.Container.Resolve<IUIThreadInvoker>().InvokeOnUIThread(()=>{
            	Toast.MakeText(CrossCurrentActivity.Current.Activity, message, ToastLength.Long).Show();
            });
        }

        public void ShowGenericErrorMessage()
        {
            GlobalContext.Container.Resolve<IUIThreadInvoker>().InvokeOnUIThread(()=>{
                // The string is read inside the delegate, so it comes from whichever activity is
                // current when the delegate runs.
                string errorMessage = CrossCurrentActivity.Current.Activity.GetString(Resource.String.error_generic);
                Toast.MakeText(CrossCurrentActivity.Current.Activity, errorMessage, ToastLength.Long).Show();
            });
        }

        public void ShowConnectionErrorMessage()
        {
            GlobalContext.Container.Resolve<IUIThreadInvoker>().InvokeOnUIThread(()=>{
                string errorMessage = CrossCurrentActivity.Current.Activity.GetString(Resource.String.error_connectionerror);
                // ShowErrorMessage queues a further UI-thread call of its own, so the toast is
                // shown from a nested invocation.
                this.ShowErrorMessage(errorMessage);
            });
        }

        public void ShowFileContentLimitError(int fileLength, int allowedLength)
        {
            GlobalContext.Container.Resolve<IUIThreadInvoker>().InvokeOnUIThread(()=>{
                string message = CrossCurrentActivity.Current.Activity.GetString(Resource.String.error_filecontentlimit);
                // fileLength fills placeholder {0} and allowedLength fills {1}; for example 12000
                // and 10000 give the resource text with those two numbers.
                this.ShowErrorMessage(string.Format(message, fileLength, allowedLength)); 
            });
        }

        public void ShowNoUserWithSuchEmailError()
        {
            GlobalContext.Container.Resolve<IUIThreadInvoker>().InvokeOnUIThread(()=>{
                string errorMessage = CrossCurrentActivity.Current.Activity.GetString(Resource.String.error_nouserwithsuchemail);
                this.ShowErrorMessage(errorMessage);
            });
            
        }

        public void ShowRetryFailByOverdueMessage()
        {
            // The resource is read on the calling thread, and ShowToastMessage with true moves the
            // long toast onto the UI thread.
            string message = CrossCurrentActivity.Current.Activity.GetString(Resource.String.error_overdueretry);
            this.ShowToastMessage(message, true);
        }

        public void ShowRetryOverdueSuccessMessage()
        {
            string message = CrossCurrentActivity.Current.Activity.GetString(Resource.String.progress_retrySuccess);
            this.ShowToastMessage(message, true);
        }

        public void ShowPromptDialog(string message, Action onYes, Action onNo = null, string yesCaption = null, string noCaption = null, string title = "", bool preferredOkButton = false)
        {
            GlobalContext.Container.Resolve<IUIThreadInvoker>().InvokeOnUIThread(() =>
            {
                Activity activityContext = CrossCurrentActivity.Current.Activity;
                // A missing onNo becomes a no-op, so the negative button's handler never calls a
                // null delegate.
                if (onNo == null)
                {
                    onNo = () => { };
                }
                // Empty captions fall back to the yes and no resources.
                if (string.IsNullOrEmpty(yesCaption))
                {
                    yesCaption = activityContext.GetString(Resource.String.yes);
                }
                if (string.IsNullOrEmpty(noCaption))
                {
                    noCaption = activityContext.GetString(Resource.String.no);
                }

                var alertBuilder = new Android.App.AlertDialog.Builder(activityContext);
                // The default empty title leaves the dialog without a title bar.
                if (!string.IsNullOrEmpty(title))
                    alertBuilder = alertBuilder.SetTitle(title);

                // Because the dialog is not cancelable, back presses and outside taps do not close
                // it, so it closes only through one of its two buttons.
                var dialog = alertBuilder
                    .SetMessage(message)
                    .SetPositiveButton(yesCaption, (s, e) => { onYes(); })
                    .SetNegativeButton(noCaption, (s, e) => { onNo(); })
                    .SetCancelable(false)
                    .Create();

                // The buttons exist only after the dialog is shown, so they are recolored in
                // ShowEvent rather than before Show.
                dialog.ShowEvent += (sender, args) =>
                {
                    // unchecked keeps the ARGB bits when the cast gives a negative int, as with
                    // any opaque color whose alpha byte is 0xFF, instead of throwing in a checked
                    // context.
                    Android.Graphics.Color color = new Android.Graphics.Color
                    (
                        unchecked((int)activityContext.Resources.GetColor(Resource.Color.theme_color_saturated))
                    );

                    var btnPositive = dialog.GetButton((int)DialogButtonType.Positive);
                    var btnNegative = dialog.GetButton((int)DialogButtonType.Negative);
                    btnPositive.SetTextColor(color);
                    btnNegative.SetTextColor(color);
                };
                dialog.Show();
            });
            
        }

        public void ShowFileContentLimitDialog(int filesCount, Action onYes, Action onNo, Action onLimit)
        {


            GlobalContext.Container.Resolve<IUIThreadInvoker>().InvokeOnUIThread(() =>
            {
                Activity activityContext = CrossCurrentActivity.Current.Activity;
                // filesCount fills placeholder {0} of the dialog text.
                string message = string.Format(activityContext.GetString(Resource.String.filecontentlimitdialog_Title), filesCount);
                string yesCaption = activityContext.GetString(Resource.String.yes);
                string noCaption = activityContext.GetString(Resource.String.no);
                string limitCaption = activityContext.GetString(Resource.String.filecontentlimitdialog_LimitCaption);

                // This builder keeps the default cancelable setting, so a back press can close the
                // dialog without running any of the three callbacks.
                var dialog = new Android.App.AlertDialog.Builder(activityContext)
                    .SetMessage(message)
                    .SetPositiveButton(yesCaption, (s, e) =>
                    {
                        onYes();
                    })
                    .SetNeutralButton(limitCaption, (s, e) =>
                    {
                        onLimit();
                    })
                    .SetNegativeButton(noCaption, (s, e) =>
                    {
                        onNo();
                    })
                    .Create();

                dialog.ShowEvent += (sender, args) =>
                {
                    Android.Graphics.Color color = new Android.Graphics.Color
                    (
                        unchecked((int)activityContext.Resources.GetColor(Resource.Color.theme_color_saturated))
                    );

                    // Only the positive and negative buttons take the theme color; the neutral
                    // limit button keeps its default style.
                    var btnPositive = dialog.GetButton((int)DialogButtonType.Positive);
                    var btnNegative = dialog.GetButton((int)DialogButtonType.Negative);
                    btnPositive.SetTextColor(color);
                    btnNegative.SetTextColor(color);
                };
                dialog.Show();
            });
            
        }

        public void ShowRatingBarWindow(Action<float> ratingCallback, Action laterCallback, Action neverCallback)
        {
            GlobalContext.Container.Resolve<IUIThreadInvoker>().InvokeOnUIThread(() =>
            {
                Activity activityContext = CrossCurrentActivity.Current.Activity;
                Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(activityContext);
                // The dialog variable is declared before the rating handler so the handler can
                // capture it; it is assigned before Show, so it is set by the time the user can
                // touch the bar.
                Android.App.AlertDialog alertDialog = null;
                var titleMessage = activityContext.GetString(Resource.String.rateapp_TitleMessage);
                var laterButtonText = activityContext.GetString(Resource.String.label_Later);
                var nerverButtonText = activityContext.GetString(Resource.String.rateapp_NeverButtonText);

                builder.SetTitle(titleMessage);
                var layout = activityContext.GetSystemService(Context.LayoutInflaterService) as LayoutInflater;
                // A null parent is passed to Inflate because the view is handed to the builder
                // instead of being attached to a parent.
                var alertView = layout.Inflate(Resource.Layout.layout_ratingbar, null);
                var ratingBar = alertView.FindViewById<RatingBar>(Resource.Id.ratingBarGoogleStyle);

                builder.SetView(alertView);
                // Picking a rating closes the dialog at once and passes the chosen value, for
                // example 4.0, to ratingCallback.
                ratingBar.RatingBarChange += (sender, args) =>
                {
                    alertDialog.Dismiss();
                    ratingCallback?.Invoke(args.Rating);
                };

                // The positive slot carries the never text and the negative slot the later text;
                // null callbacks are allowed because each is called with ?.Invoke.
                builder.SetPositiveButton(nerverButtonText, (senderAlert, args) =>
                {
                    neverCallback?.Invoke();
                });

                builder.SetNegativeButton(laterButtonText, (senderAlert, args) =>
                {
                    laterCallback?.Invoke();
                });

                alertDialog = builder.Create();

                alertDialog.ShowEvent += (sender, args) =>
                {
                    Android.Graphics.Color color = new Android.Graphics.Color
                    (
                        unchecked((int)activityContext.Resources.GetColor(Resource.Color.theme_color_saturated))
                    );

                    var btnPositive = alertDialog.GetButton((int)DialogButtonType.Positive);
                    var btnNegative = alertDialog.GetButton((int)DialogButtonType.Negative);
                    btnPositive.SetTextColor(color);
                    btnNegative.SetTextColor(color);
                };
                alertDialog.Show();
            });
            
        }

        public void ShowSuchEmailAlreadyExists()
        {
            GlobalContext.Container.Resolve<IUIThreadInvoker>().InvokeOnUIThread(()=>{
                // The string comes through Resources.GetString, which reads the same resource
                // table as the activity's GetString.
                string errorMessage = CrossCurrentActivity.Current.Activity.Resources.GetString(Resource.String.error_RegisterEmailAlreadyExists);
                this.ShowToastMessage(errorMessage, longToast: true);
            });
        }

        public void ShowPurchaseAnonymousWarning(Action onGoPurchase, Action onGoRegister, Action onCancel = null)
        {
        }

        public void ShowNotEnoughCreditsToProcessWholeFileMessage(int requiredCredits, int availableCredits, Action onGoProcessForWhichEnough, Action onCancel)
        {
            Activity thisContext = CrossCurrentActivity.Current.Activity;
            // requiredCredits fills {0} and availableCredits fills {1}, for example 30 and 12; the
            // yes button runs onGoProcessForWhichEnough, and the negative button runs onCancel, or
            // a no-op if onCancel is null.
            string message = string.Format(thisContext.GetString(Resource.String.filecontentlimitdialog_Message), requiredCredits, availableCredits);
            string yesCaption = thisContext.GetString(Resource.String.label_ScanAndEarn);
            string noCaption = thisContext.GetString(Resource.String.label_Autorefill);

            this.ShowPromptDialog(message, onGoProcessForWhichEnough, onCancel, yesCaption, noCaption, "", false);
        }

        public void ShowNeedsUpdateMessage(string minimumRequiredVersion, Action onYes, Action onNo)
        {
            Activity thisContext = CrossCurrentActivity.Current.Activity;
            // The message is the fixed needUpdate resource text.
            string message = thisContext.GetString(Resource.String.needUpdate_Message);
            string yesCaption = thisContext.GetString(Resource.String.open_store_link_action_caption);
            string noCaption = thisContext.GetString(Resource.String.label_action_no);

            this.ShowPromptDialog(message, onYes, onNo, yesCaption, noCaption, "", false);
        }

        public void ShowFileUploadErrorMessage()
        {
            // The resource is read on the calling thread, and ShowErrorMessage does the UI-thread
            // marshalling.
            string message = CrossCurrentActivity.Current.Activity.GetString(Resource.String.error_fileupload_size);
            this.ShowErrorMessage(message);
        }

        public void ShowDeleteAccountConfirmation(Action action)
        {
           string message = CrossCurrentActivity.Current.Activity.GetString(Resource.String.deleteaccount_Warning);

           // Null captions and a null onNo make the prompt use the default yes and no captions and
           // a no-op negative button.
           this.ShowPromptDialog(message, action, null, null, null, "", false);
        }

        public void ShowEmailNotConfirmedMessage()
        {
            var messageShow = CrossCurrentActivity.Current.Activity.GetString(Resource.String.emailnotconfirmed_MessageShort);
            
            // The short text is shown as a long toast through ShowWarningMessage.
            this.ShowWarningMessage(messageShow);
        }
    }
}
