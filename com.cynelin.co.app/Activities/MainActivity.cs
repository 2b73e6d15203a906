// Written for the build: the main screen with the credits left, the history of checked files and the ways to start a check.
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using BelneVik.Mobile.Infrastructure;
using com.cynelin.co.app.Adapters.FileAdapters.History;
using com.cynelin.co.app.AndroidServices;
using com.cynelin.co.app.App;
using Cynelin.Mobile.Business.Interfaces;
using Cynelin.Mobile.Business.Interfaces.PlatformSpecific;
using Cynelin.Mobile.Domain;
using Cynelin.Shared.Domain;

namespace com.cynelin.co.app.Activities
{
    /// <summary>
    /// The title comes from the navHistory string resource, and the screen stays in portrait,
    /// turning upside down with the sensor.
    /// </summary>
    [Activity(Label = "@string/navHistory", Theme = "@style/XScan.Main", ScreenOrientation = ScreenOrientation.SensorPortrait)]
    public class MainActivity : BaseBillingActivity
    {
        /// <summary>
        /// These services are resolved from the global container when Android constructs the
        /// activity, so the container must already be set up by then.
        /// </summary>
        private readonly IUserFileService _userFileService = GlobalContext.Container.Resolve<IUserFileService>();
        private readonly IJobService _jobService = GlobalContext.Container.Resolve<IJobService>();
        private readonly IJobStatusChecker _jobStatusChecker = GlobalContext.Container.Resolve<IJobStatusChecker>();

        private TextView _txtChecksLeft;
        private TextView _txtHistoryEmpty;
        private ListView _listHistory;
        private Switch _swHistoryCompleted;
        /// <summary>
        /// A new adapter is built on every LoadHistory, so this is null until the first OnResume
        /// finishes loading; every handler that uses it checks for null first.
        /// </summary>
        private UserFileTableDataAdapter _historyAdapter;
        private OpenFileService _openFileService;
        /// <summary>
        /// Set in OnResume from the survey permission check and read by OnCreateOptionsMenu; it
        /// stays false until that check returns, so the survey item starts hidden.
        /// </summary>
        private bool _surveyAllowed;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_main);
            SetSupportToolbar();

            _openFileService = new OpenFileService(this);
            _txtChecksLeft = FindViewById<TextView>(Resource.Id.txtMainChecksLeft);
            _txtHistoryEmpty = FindViewById<TextView>(Resource.Id.txtMainHistoryEmpty);
            _listHistory = FindViewById<ListView>(Resource.Id.listMainHistory);
            _swHistoryCompleted = FindViewById<Switch>(Resource.Id.swMainHistoryCompleted);

            // Each picker method is passed to RunFileAction, which logs any exception so it cannot
            // escape the async click lambda.
            FindViewById<Button>(Resource.Id.btnMainTakePhoto).Click += async (sender, args) => await RunFileAction(_openFileService.RunTakePhoto);
            FindViewById<Button>(Resource.Id.btnMainSelectPhoto).Click += async (sender, args) => await RunFileAction(_openFileService.RunSelectPhoto);
            FindViewById<Button>(Resource.Id.btnMainAnalyzeFile).Click += async (sender, args) => await RunFileAction(_openFileService.RunSelectFile);
            // The text or URL screen is started for a result so that OnActivityResult can add the
            // file it uploads to the history.
            FindViewById<Button>(Resource.Id.btnMainAnalyzeTextOrUrl).Click += (sender, args) =>
                StartActivityForResult(new Intent(this, typeof(UploadUrlActivity)), ActivityResultCodes.ACTIVITY_UPLOAD_URL);
            FindViewById<Button>(Resource.Id.btnMainBuyCredits).Click += (sender, args) =>
                StartActivity(new Intent(this, typeof(PurchaseMoreChecksActivity)));

            // Checked shows only the completed files.
            _swHistoryCompleted.CheckedChange += (sender, args) =>
            {
                // The switch can be flipped before LoadHistory has built the adapter; LoadHistory
                // then applies the switch state itself.
                if (_historyAdapter != null)
                {
                    // ShowAll is the inverse of the switch: checked shows only completed files,
                    // unchecked shows all files.
                    _historyAdapter.ShowAll = !args.IsChecked;
                }
            };
            _listHistory.ItemClick += HistoryItem_Click;
        }

        protected override async void OnResume()
        {
            base.OnResume();

            // The handlers are attached here and detached in OnPause, so status events reach the
            // list only while the screen is in the foreground, and repeated resumes never attach
            // them twice.
            _jobStatusChecker.FileAdded += OnFileAdded;
            _jobStatusChecker.FileChanged += OnFileChanged;
            _jobStatusChecker.FileDeleted += OnFileDeleted;

            // The steps run in order: credits left, new purchases, the history synchronised with
            // the server, then the survey permission; InvalidateOptionsMenu rebuilds the menu with
            // the new survey flag.
            await InitBillingInfo();
            await RunCheckingNewPurcases();
            await LoadHistory();

            _surveyAllowed = await _userService.CheckSurveyPermit(SurveyType.UserFeedback);
            InvalidateOptionsMenu();
        }

        protected override void OnPause()
        {
            _jobStatusChecker.FileAdded -= OnFileAdded;
            _jobStatusChecker.FileChanged -= OnFileChanged;
            _jobStatusChecker.FileDeleted -= OnFileDeleted;

            base.OnPause();
        }

        /// <summary>
        /// On this screen the billing info is only the credits-left text.
        /// </summary>
        protected override Task InitBillingInfo()
        {
            return InitChecksLeft();
        }

        protected override async Task InitChecksLeft()
        {
            var checksLeft = await _userService.GetUserBillingInfo();
            // The ChecksLeft resource is a format string whose placeholder takes the value
            // returned by GetUserBillingInfo.
            _txtChecksLeft.Text = string.Format(GetString(Resource.String.ChecksLeft), checksLeft);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.menu_main, menu);
            // OnResume calls InvalidateOptionsMenu after updating _surveyAllowed, so this runs
            // again with the new value.
            menu.FindItem(Resource.Id.menu_main_survey).SetVisible(_surveyAllowed);
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.menu_main_settings:
                    // Settings is started for a result so that OnActivityResult can see a language
                    // change.
                    StartActivityForResult(new Intent(this, typeof(SettingsActivity)), ActivityResultCodes.SETTINGS_UPDATED);
                    return true;
                case Resource.Id.menu_main_profile:
                    StartActivity(new Intent(this, typeof(ProfileActivity)));
                    return true;
                case Resource.Id.menu_main_feedback:
                    StartActivity(new Intent(this, typeof(FeedbackActivity)));
                    return true;
                case Resource.Id.menu_main_survey:
                    StartActivity(new Intent(this, typeof(SurveyActivity)));
                    return true;
                case Resource.Id.menu_main_faq:
                    StartActivity(new Intent(this, typeof(FaqActivity)));
                    return true;
                case Resource.Id.menu_main_privacy:
                    StartActivity(new Intent(this, typeof(PrivacyPolicyActivity)));
                    return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// An upload screen returns the new file's id; a settings change of the interface language
        /// rebuilds this screen in the new language.
        /// </summary>
        protected override async void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (requestCode == ActivityResultCodes.SETTINGS_UPDATED)
            {
                // data can be null when settings returns nothing; a null data or a false flag
                // leaves the screen as it is.
                if (data != null && data.GetBooleanExtra(ActivityDataKeys.SETTINGS_LANGUAGE_CHANGED, false))
                {
                    // Recreate rebuilds the activity so its views are inflated again with
                    // resources in the new language.
                    Recreate();
                }

                // Settings results stop here, so the file id handling below runs only for other
                // requests, such as the upload and details screens.
                return;
            }

            // The extra is read with ?. because data can be null; a missing or empty id, a result
            // other than Ok, or a history that is not yet loaded adds nothing.
            var fileId = data?.GetStringExtra(ActivityDataKeys.FILE_ID);
            if (resultCode == Result.Ok && !string.IsNullOrEmpty(fileId) && _historyAdapter != null)
            {
                // The id string is parsed as a Guid, and the pre-uploaded file is fetched and
                // added to the list.
                var file = await _userFileService.GetPreUploadedUserFile(Guid.Parse(fileId));
                _historyAdapter.AddItem(file);
            }
        }

        /// <summary>
        /// Wraps a picker action so that any exception it throws is logged through the logger
        /// rather than escaping the click handler.
        /// </summary>
        private async Task RunFileAction(Func<Task> fileAction)
        {
            try
            {
                await fileAction();
            }
            catch (Exception ex)
            {
                _logger.Value.LogException(ex, true);
            }
        }

        private async Task LoadHistory()
        {
            // The list is read only after synchronising, so it shows the local files once they
            // match the server.
            await _userFileService.SynchronizeFilesWithServer();
            var files = await _userFileService.GetUserFiles();

            // Each file is wrapped in a HistoryTableItem row; because the adapter is replaced on
            // each resume, its event handlers below are attached to the fresh instance.
            _historyAdapter = new UserFileTableDataAdapter(this, files.Select(f => new HistoryTableItem(f)).ToList());
            // The empty-history text is hidden whenever the adapter reports items and shown when
            // it reports none.
            _historyAdapter.DataChanged += hasItems => _txtHistoryEmpty.Visibility = hasItems ? ViewStates.Gone : ViewStates.Visible;
            // OnFileChanged is passed as the callback, so the row is updated with the file the
            // retry produces.
            _historyAdapter.RetryClicked += async fileId => await _jobService.RunRetryForFile(fileId, OnFileChanged);
            _listHistory.Adapter = _historyAdapter;
            // Applied after the adapter is attached so the list follows the switch, which may have
            // changed before this load.
            _historyAdapter.ShowAll = !_swHistoryCompleted.Checked;
        }

        private void HistoryItem_Click(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The pattern check lets only HistoryTableItem rows open the details screen.
            if (_historyAdapter[e.Position] is HistoryTableItem item)
            {
                var intent = new Intent(this, typeof(HistoryItemDetailsActivity));
                intent.PutExtra(ActivityDataKeys.FILE_ID, item.Id.ToString());
                // The details screen's result goes through the same FILE_ID path in
                // OnActivityResult as an upload result.
                StartActivityForResult(intent, ActivityResultCodes.ACTIVITY_DETAILS);
            }
        }

        private void OnFileAdded(UserFile file)
        {
            // The checker's events can arrive before the first history load, and the
            // null-conditional call drops them then.
            _historyAdapter?.AddItem(file);
        }

        private void OnFileChanged(UserFile file)
        {
            _historyAdapter?.UpdateItem(file);
        }

        private void OnFileDeleted(UserFile file)
        {
            // Deletion matches the row by the file's Id only.
            _historyAdapter?.DeleteItemById(file.Id);
        }
    }
}
