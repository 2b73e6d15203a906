/*
 * Android screen that collects a name, email, subject and message and sends them as feedback
 * through the user service. OnCreate inflates the layout, binds the fields and wires the send
 * button, and each resume refills name and email from the session's current user. A send validates
 * the form, shows a loading message, awaits the service call, and on success shows a toast, sets
 * an Ok result and closes the screen.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using com.cynelin.co.app.AndroidServices;
using BelneVik.Mobile.Infrastructure;
using Cynelin.Mobile.Business;
using Cynelin.Shared.Domain;

namespace com.cynelin.co.app.Activities;

using Cynelin.Mobile.Business.Interfaces;

[Activity(Label = "@string/navSendFeedback",
    Theme = "@style/XScan.Settings",
    ScreenOrientation = ScreenOrientation.Portrait)]
public class FeedbackActivity : BaseAppCompatActivity
{
    private EditText _txtFeedbackName;
    private EditText _txtFeedbackEmail;
    private EditText _txtFeedbackText;
    private EditText _txtFeedbackSubject;
    private Button _btnSendFeedback;
    /// <summary>
    /// Resolved from the global container when the activity object is constructed, before OnCreate
    /// runs.
    /// </summary>
    private IUserService _userService = GlobalContext.Container.Resolve<IUserService>();

    protected override void OnCreate(Bundle savedInstanceState)
    {
        base.OnCreate(savedInstanceState);

        SetContentView(Resource.Layout.FeedbackActivity);

        SetSupportToolbar();

        _txtFeedbackName = FindViewById<EditText>(Resource.Id.feedback_txt_name);
        _txtFeedbackEmail = FindViewById<EditText>(Resource.Id.feedback_txt_email);
        _txtFeedbackText = FindViewById<EditText>(Resource.Id.feedback_txt_message);
        _txtFeedbackSubject = FindViewById<EditText>(Resource.Id.feedback_txt_subject);
        _btnSendFeedback = FindViewById<Button>(Resource.Id.feedback_btn_send);

        _btnSendFeedback.Click += (sender, args) => SendFeedback();
    }

    /// <summary>
    /// Runs on every resume, not just the first, so any edits to name or email are replaced by the
    /// session values when the user comes back to this screen.
    /// </summary>
    protected override void OnPostResume()
    {
        base.OnPostResume();

        InitLayout();
    }

    private void InitLayout()
    {
        _txtFeedbackName.Text = SessionService.CurrentUser.Name;
        _txtFeedbackEmail.Text = SessionService.CurrentUser.Email;
    }

    /// <summary>
    /// Async void because a click handler calls it, so every exception has to be caught inside this
    /// method.
    /// </summary>
    private async void SendFeedback()
    {
        // An invalid form returns before the loading message is shown.
        if (!ValidateForm())
            return;            

        try
        {
            this.ShowLoadingMessage(GetString(Resource.String.progressbar_feedback_sending)); ;

            await _userService.SendFeedback(
                _txtFeedbackName.Text,
                _txtFeedbackEmail.Text,
                _txtFeedbackSubject.Text, 
                _txtFeedbackText.Text,
                FeedbackType.Feedback);

            _toastService.Value.ShowToastMessage(GetString(Resource.String.feedback_success_message), false);

            // Tells the calling activity the feedback went out before the screen closes.
            SetResult(Result.Ok);
            Finish();
        }
        catch (System.Exception ex)
        {
            // A failed send is logged and shown, and the screen stays open with what was typed.
            _logger.Value.LogException(ex, true);
        }
        finally
        {
            // Runs whether the send succeeds or throws, so the loading message never stays up
            // after the await ends.
            this.HideLoadingMessage();
        }
    }

    /// <summary>
    /// The &amp;&amp; chain short-circuits, so checking stops at the first failing field; with an
    /// empty name, email, subject and message are not checked.
    /// </summary>
    private bool ValidateForm()
    {
        return
            _validationHelper.ValidateRequiredField(_txtFeedbackName) &&
            _validationHelper.ValidateEmailField(_txtFeedbackEmail) &&
            _validationHelper.ValidateRequiredField(_txtFeedbackSubject) &&
            _validationHelper.ValidateRequiredField(_txtFeedbackText);
    }

}
