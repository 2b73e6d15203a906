/*
 * Shows a floating dialog that lists every source URL of one plagiarism result with its match
 * percentage, placed vertically against a point the caller gives. Callers get an instance from
 * NewInstance, then call SetResult and SetPosition before Show. The order matters because
 * OnCreateView builds the rows from the stored result, which would fail if it were null, and
 * OnViewCreated reads the stored Y. Show replaces any dialog already shown under the same tag and
 * puts the transaction on the back stack. Tapping a row opens its URL in the browser.
 */
using System;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Cynelin.Shared.Domain;
using Xamarin.Essentials;

namespace com.cynelin.co.app.Activities.Fragments
{
    public class HistoryDetailsMatchInfoFragment : DialogFragment
    {
        private readonly FragmentManager _supportFragmentManager;
        /// <summary>
        /// Fixed tag that Show uses to find and replace an earlier instance of this dialog.
        /// </summary>
        private const string Historydetailsmatchinfofragment = "HistoryDetailsMatchInfoFragment";

        private LayoutInflater _layoutInflater;
        private LinearLayout _layoutHistoryMatchInfoContainer;
        private PlagiarismResultItemDTO _resultItem;
        private int _positionX;
        private int _positionY;

        private HistoryDetailsMatchInfoFragment(FragmentManager supportFragmentManager)
        {
            _supportFragmentManager = supportFragmentManager;
        }

        public static HistoryDetailsMatchInfoFragment NewInstance(FragmentManager supportFragmentManager)
        {
            return new HistoryDetailsMatchInfoFragment(supportFragmentManager);
        }

        public void Show()
        {
            var ft = _supportFragmentManager.BeginTransaction();
            var prev = _supportFragmentManager.FindFragmentByTag(Historydetailsmatchinfofragment);
            if (prev != null)
            {
                // Removing the earlier dialog in the same transaction keeps a single match-info
                // popup on screen.
                ft.Remove(prev);
            }
            ft.AddToBackStack(null);
            this.Show(ft, Historydetailsmatchinfofragment);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_historydetails_matchinfo, container, false);
            _layoutHistoryMatchInfoContainer = view.FindViewById<LinearLayout>(Resource.Id.HistoryDetails_Layout_MatchInfo_Container);
            // A transparent window background leaves only the layout's own background visible.
            Dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
            InitializeResults(inflater);
            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            var window = Dialog.Window;
            // The decor view has its height only once it is laid out, so the dialog is placed then.
            window.DecorView.Post(() =>
            {
                var windowHeight = window.DecorView.Height;
                window.SetGravity(GravityFlags.Top | GravityFlags.CenterHorizontal);
                var windowAttributes = window.Attributes;
                // With top gravity, Y is measured from the top, so subtracting the dialog's height
                // puts its bottom edge at the given point. For example, a position of 800 and a
                // height of 300 give Y 500, so the popup sits just above the point.
                windowAttributes.Y = _positionY - windowHeight;
                window.Attributes = windowAttributes;
            });
        }

        public void SetResult(PlagiarismResultItemDTO item)
        {
            _resultItem = item;
        }

        public void SetPosition(int x, int y)
        {
            _positionX = x;
            _positionY = y;
        }

        private void InitializeResults(LayoutInflater layoutInflater)
        {
            var i = 0;
            foreach (var itemUrl in _resultItem.UrlInfos)
            {
                var infoLayout = layoutInflater.Inflate(Resource.Layout.popup_details_match_item, null);
                var percentageTextView = infoLayout.FindViewById<TextView>(Resource.Id.MatchInfoLabel);

                var divider = infoLayout.FindViewById<View>(Resource.Id.HistoryDetails_TopDivider);
                // Only the first row hides its top divider, so dividers appear only between rows.
                if (i == 0)
                {
                    divider.Visibility = ViewStates.Gone;
                }

                // The row text is HTML: the source label, the percentage in bold, and the URL both
                // as link target and as visible text.
                var html = $@"<i>{GetString(Resource.String.search_status_source)} (<b>{itemUrl.Percentage}%</b>): <a href='{itemUrl.Url}'>{itemUrl.Url}</a></i>";
                // Links in the text are not clickable themselves; the click handler on the whole
                // row opens the URL through the Xamarin.Essentials browser.
                percentageTextView.LinksClickable = false;
                percentageTextView.TextFormatted = Html.FromHtml(html);
                percentageTextView.SetLinkTextColor(Color.Blue);
                percentageTextView.Click += async (s, e) =>
                {
                    // Each lambda captures its own foreach variable, so each row opens its own
                    // URL.
                    await Browser.OpenAsync(itemUrl.Url);
                };
                
                _layoutHistoryMatchInfoContainer.AddView(infoLayout);

                i++;
            }
        }
    }
}
