// Written for the build: the details of one checked file, its sources and what can be done with it.
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using BelneVik.Mobile.Infrastructure;
using com.cynelin.co.app.Activities.Fragments;
using com.cynelin.co.app.Adapters;
using com.cynelin.co.app.AndroidServices;
using com.cynelin.co.app.App;
using Cynelin.Mobile.Business.Interfaces;
using Cynelin.Mobile.Domain;
using Cynelin.Mobile.Services.ResultPreparation;
using Cynelin.Shared.Domain;
using Xamarin.Essentials;

namespace com.cynelin.co.app.Activities
{
    /// <summary>
    /// Shows one checked file: it reloads on every resume, fills name, status, score, credits and
    /// AI probability, and for a finished check lists sources and passages; each button runs its
    /// work through RunAction, so a loading message shows and any exception is logged instead of
    /// escaping the click handler.
    /// </summary>
    [Activity(Label = "@string/navDetails", Theme = "@style/XScan.Settings", ScreenOrientation = ScreenOrientation.SensorPortrait)]
    public class HistoryItemDetailsActivity : BaseAppCompatActivity
    {
        /// <summary>
        /// Both services are resolved when the activity is constructed, before OnCreate, so the
        /// container must already be set up by then.
        /// </summary>
        private readonly IUserFileService _userFileService = GlobalContext.Container.Resolve<IUserFileService>();
        private readonly IJobService _jobService = GlobalContext.Container.Resolve<IJobService>();

        private Guid _fileId;
        /// <summary>
        /// Stays null until LoadDetails first completes; ShareResults reads its Name for the share
        /// subject.
        /// </summary>
        private UserFile _file;
        private TextView _txtName, _txtStatus, _txtPlagiarism, _txtCreditsUsed, _txtAIProbability;
        private LinearLayout _layoutSources, _layoutPassages;
        private Button _btnDownloadPdf, _btnDownloadOriginal, _btnDownloadConverted, _btnShare, _btnDelete, _btnRetry;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_history_item_details);
            SetSupportToolbar();

            // Guid.Parse throws when the FILE_ID extra is missing or not a Guid string, so whoever
            // starts this screen must put one in the intent.
            _fileId = Guid.Parse(Intent.GetStringExtra(ActivityDataKeys.FILE_ID));

            _txtName = FindViewById<TextView>(Resource.Id.txtDetailsName);
            _txtStatus = FindViewById<TextView>(Resource.Id.txtDetailsStatus);
            _txtPlagiarism = FindViewById<TextView>(Resource.Id.txtDetailsPlagiarism);
            _txtCreditsUsed = FindViewById<TextView>(Resource.Id.txtDetailsCreditsUsed);
            _txtAIProbability = FindViewById<TextView>(Resource.Id.txtDetailsAIProbability);
            _layoutSources = FindViewById<LinearLayout>(Resource.Id.layoutDetailsSources);
            _layoutPassages = FindViewById<LinearLayout>(Resource.Id.layoutDetailsPassages);
            _btnDownloadPdf = FindViewById<Button>(Resource.Id.btnDetailsDownloadPdf);
            _btnDownloadOriginal = FindViewById<Button>(Resource.Id.btnDetailsDownloadOriginal);
            _btnDownloadConverted = FindViewById<Button>(Resource.Id.btnDetailsDownloadConverted);
            _btnShare = FindViewById<Button>(Resource.Id.btnDetailsShare);
            _btnDelete = FindViewById<Button>(Resource.Id.btnDetailsDelete);
            _btnRetry = FindViewById<Button>(Resource.Id.btnDetailsRetry);

            _btnDownloadPdf.Click += async (sender, args) => await RunAction(DownloadResultsPdf);
            _btnDownloadOriginal.Click += async (sender, args) => await RunAction(() => DownloadFile(DownloadType.Original));
            _btnDownloadConverted.Click += async (sender, args) => await RunAction(() => DownloadFile(DownloadType.Converted));
            _btnShare.Click += async (sender, args) => await RunAction(ShareResults);
            // Action<UserFile> returns nothing, so the callback starts LoadDetails without
            // awaiting it.
            _btnRetry.Click += async (sender, args) => await RunAction(() => _jobService.RunRetryForFile(_fileId, file => LoadDetails()));
            // Deletion asks first; only the yes action runs DeleteFile, which closes the screen.
            _btnDelete.Click += (sender, args) => ShowPromptDialog(GetString(Resource.String.DeleteFileConfirmation), async () => await RunAction(DeleteFile));
        }

        /// <summary>
        /// OnResume also follows OnCreate, so this is both the first load and the refresh when the
        /// user comes back to the screen.
        /// </summary>
        protected override async void OnResume()
        {
            base.OnResume();
            await RunAction(LoadDetails);
        }

        private async Task LoadDetails()
        {
            _file = await _userFileService.GetUserFileDetails(_fileId);

            _txtName.Text = _file.Name;
            // A status with an entry in the mapping shows its string resource; any other falls
            // back to the enum name.
            _txtStatus.Text = StatusToStringMapping.Mappings.TryGetValue(_file.Status, out int statusText) ? GetString(statusText) : _file.Status.ToString();
            // A null PlagiarismLevel shows the NA string; 37 shows as 37%.
            _txtPlagiarism.Text = _file.PlagiarismLevel.HasValue ? $"{_file.PlagiarismLevel}%" : GetString(Resource.String.NA);
            _txtCreditsUsed.Text = string.Format(GetString(Resource.String.Details_CreditsUsed), _file.CreditsUsed);
            // The probability is a fraction: 0.834 becomes Math.Round(83.4) = 83, shown as 83%;
            // Math.Round rounds halves to even, so 0.125 gives 12.5 and shows 12%.
            _txtAIProbability.Text = string.Format(GetString(Resource.String.Details_AIContentCaption),
                _file.AIGeneratedProbability.HasValue ? $"{Math.Round(_file.AIGeneratedProbability.Value * 100)}%" : GetString(Resource.String.NA));

            // Only Success counts as finished; a file still Processing or Available keeps all four
            // result buttons hidden.
            bool finished = _file.Status == FileStatus.Success;
            _btnDownloadPdf.Visibility = _btnShare.Visibility = _btnDownloadOriginal.Visibility = _btnDownloadConverted.Visibility =
                finished ? ViewStates.Visible : ViewStates.Gone;
            // PaymentRequired is -1, the same value as UploadFailed, so a file reported under
            // either name shows Retry.
            _btnRetry.Visibility = _file.Status == FileStatus.PaymentRequired ? ViewStates.Visible : ViewStates.Gone;

            // Both lists are cleared before refilling, since LoadDetails runs on every resume and
            // again after a retry and would otherwise stack duplicate rows.
            _layoutSources.RemoveAllViews();
            _layoutPassages.RemoveAllViews();
            if (finished)
            {
                // Results are fetched only for a finished file, so an unfinished one leaves both
                // lists empty.
                ShowResults(await _userFileService.GetFileResults(_fileId));
            }
        }

        /// <summary>
        /// One row per source, then every plagiarised passage; a tap on a passage shows where it
        /// was found.
        /// </summary>
        private void ShowResults(PlagiarismResultDTO result)
        {
            // A null report leaves the just-cleared lists empty.
            if (result == null)
            {
                return;
            }

            foreach (var tableItem in ResultsTableInterpreneur.GetResultTableItems(result))
            {
                // With a null root the inflater ignores the layout attributes of the row's own
                // root view.
                var row = LayoutInflater.Inflate(Resource.Layout.layout_details_source_item, null);
                row.FindViewById<TextView>(Resource.Id.txtDetailsSourceUrl).Text = tableItem.Url;
                row.FindViewById<TextView>(Resource.Id.txtDetailsSourcePercent).Text = $"{tableItem.Percents}%";
                row.FindViewById<TextView>(Resource.Id.txtDetailsSourceText).Text = tableItem.Query.ToString();
                _layoutSources.AddView(row);
            }

            foreach (var item in result.Items)
            {
                // Unique passages are skipped; only matched text becomes a tappable TextView.
                if (item.IsUnique)
                {
                    continue;
                }

                var passage = new TextView(this) { Text = item.OriginalText };
                // Each iteration has its own item and passage variables, so every tap opens the
                // match info of the passage that was tapped.
                passage.Click += (sender, args) =>
                {
                    // GetLocationOnScreen fills x at index 0 and y at index 1, the absolute screen
                    // position handed to SetPosition.
                    var location = new int[2];
                    passage.GetLocationOnScreen(location);
                    // A new fragment per tap, given its passage and position before Show.
                    var matchInfo = HistoryDetailsMatchInfoFragment.NewInstance(SupportFragmentManager);
                    matchInfo.SetResult(item);
                    matchInfo.SetPosition(location[0], location[1]);
                    matchInfo.Show();
                };
                _layoutPassages.AddView(passage);
            }
        }

        private async Task DownloadResultsPdf()
        {
            var path = await _userFileService.DownloadResultsPDF(_fileId);
            // Tracking runs only after the download returns; if the call throws, RunAction logs it
            // and nothing is tracked.
            _analyticsService.TrackResultsDownload();
            _toastService.Value.ShowToastMessage(path);
        }

        private async Task DownloadFile(DownloadType downloadType)
        {
            var path = await _userFileService.DownloadResultFile(_fileId, downloadType);
            // The enum name, Original or Converted, is what analytics receives.
            _analyticsService.TrackFileDownload(downloadType.ToString());
            _toastService.Value.ShowToastMessage(path);
        }

        private async Task ShareResults()
        {
            var link = await _userFileService.GetFilePublicLink(_fileId);
            // Opens the system share sheet from Xamarin.Essentials with the public link as its Uri
            // and the file name as subject, which needs _file loaded.
            await Share.RequestAsync(new ShareTextRequest
            {
                Title = GetString(Resource.String.ShareResult),
                Subject = _file.Name,
                Uri = link
            });
            _analyticsService.TrackResultsShared();
        }

        private async Task DeleteFile()
        {
            // The bool result is not checked; the screen closes unless the call throws, in which
            // case RunAction logs and the screen stays open.
            await _userFileService.DeleteFile(_fileId);
            Finish();
        }

        /// <summary>
        /// ShowLoadingMessage sits inside the try, so the finally hides the loading message even
        /// when showing it or the action throws.
        /// </summary>
        private async Task RunAction(Func<Task> action)
        {
            try
            {
                this.ShowLoadingMessage();
                await action();
            }
            catch (Exception ex)
            {
                // Passing true asks the logger to show the error to the user as well as log it.
                _logger.Value.LogException(ex, true);
            }
            finally
            {
                this.HideLoadingMessage();
            }
        }
    }
}
