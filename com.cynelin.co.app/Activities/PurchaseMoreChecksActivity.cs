/*
 * Shows the user's remaining credits and invitation details, and offers ways to get more: a reward
 * video section, a promo code page, a friend invite link and a popup listing credit packages for
 * purchase. OnCreate binds the views and button handlers, and each OnResume runs InitPage, which
 * then runs InitBillingInfo. InitBillingInfo first loads the product info list, then loads the
 * credit count, store products and invitation info concurrently, and keeps the combined task in
 * _productsLoadingTask. The buy popup waits on that shared task before it builds its package rows.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Net;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.cynelin.co.app.AndroidServices;
using Plugin.CurrentActivity;
using Plugin.InAppBilling;
using Cynelin.Shared.Domain;
using Cynelin.Shared.Domain.DTO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace com.cynelin.co.app.Activities
{
    [Activity(Label = "@string/navGetMoreCheck", Theme = "@style/XScan.Purchase", ScreenOrientation = Android.Content.PM.ScreenOrientation.SensorPortrait, ParentActivity = typeof(MainActivity))]
    public class PurchaseMoreChecksActivity : BaseBillingActivity
    {
        private ScrollView _purchaseMoreRootView;

        // USER INFO
        private TextView _txtProfilePackageCreditsLeft;
        // INVITE A FRIEND
        private TextView _txtAcceptedInvitation;
        private Button _btnWatchRewardVideo;
        private Button _btnRedeemPromoCode;
        private Button _btnBuyCredits;
        private LinearLayout _layoutViewRewardVideo;

        private Button _btnInviteFriend;

        /// <summary>
        /// Store-side products with localized prices; null until LoadGoogleProducts has finished.
        /// </summary>
        IEnumerable<InAppBillingProduct> _googleProducts;
        /// <summary>
        /// Set only after the first full load succeeds. Until then, each resume re-checks the ad
        /// setting and InitBillingInfo waits for its loads.
        /// </summary>
        private bool _initialized = false;
        /// <summary>
        /// Null until InitBillingInfo reaches Task.WhenAll, which it never does if
        /// InitAllProductInfoList throws. Replaced on every resume.
        /// </summary>
        private Task _productsLoadingTask;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.page_purchase_more);
            SetSupportToolbar();

            // SCROLLVIEW
            _purchaseMoreRootView = FindViewById<ScrollView>(Resource.Id.purchaseMorePage);

            // BUTTONS
            _btnRedeemPromoCode = FindViewById<Button>(Resource.Id.btnRedeemPromoCode);
            _btnInviteFriend = FindViewById<Button>(Resource.Id.btnInviteFriend);
            _btnWatchRewardVideo = FindViewById<Button>(Resource.Id.btnWatchRewardVideo);
            _btnBuyCredits = FindViewById<Button>(Resource.Id.btnBuyCredits);

            // TEXTVIEW
            _txtProfilePackageCreditsLeft = FindViewById<TextView>(Resource.Id.profilePackageCreditsLeft);
            _txtAcceptedInvitation = FindViewById<TextView>(Resource.Id.txtAcceptedInvitation);

            // LAYOUT
            _layoutViewRewardVideo = FindViewById<LinearLayout>(Resource.Id.layoutViewRewardVideo);

            _btnRedeemPromoCode.Click += (sender, e) =>
            {
                RedeemPromoCode();
            };

            _btnInviteFriend.Click += (sender, e) =>
            {
                InviteFriend();
            };

            _btnBuyCredits.Click += (sender, args) =>
            {
                ShowBuyProductsPopup();
            };
        }

        /// <summary>
        /// Runs on every return to the screen, so the credit count and invitation text are
        /// refreshed after a purchase or share flow.
        /// </summary>
        protected override async void OnResume()
        {
            base.OnResume();

            await InitPage();
        }

        private async Task InitPage()
        {
            // The ad configuration lookup runs only until a first load has completed successfully.
            if (!_initialized)
            {
                var country = Java.Util.Locale.Default.Country;
                var language = Java.Util.Locale.Default.Language;

                var adsEnabled = await _configurationService.IsAdSystemEnabled(country, language);

                // Gone also removes the layout's space, so the sections below move up when ads are
                // disabled.
                _layoutViewRewardVideo.Visibility = adsEnabled ? ViewStates.Visible : ViewStates.Gone;
            }

            await InitBillingInfo();
        }

        /// <summary>
        /// For example, a count of 3 is shown in light red and 12 in black. The else branch matters
        /// because the same view is recolored on every resume.
        /// </summary>
        protected override async Task InitChecksLeft()
        {
            var checksLeft = await _userService.GetUserBillingInfo();
            _txtProfilePackageCreditsLeft.Text = checksLeft.ToString();

            // Five or fewer remaining credits switch the count to red.
            if (checksLeft <= 5)
            {
                Android.Graphics.Color color = new Android.Graphics.Color(Resources.GetColor(Resource.Color.lightRed));
                _txtProfilePackageCreditsLeft.SetTextColor(color);
            }
            else _txtProfilePackageCreditsLeft.SetTextColor(Android.Graphics.Color.Black);
        }

        private async Task InitInvitations()
        {
            var userInvitationsInfo = await _userService.GetUserInvitationsInfo();

            var txtAcceptedInvitation = GetString(Resource.String.invitationAccepted);
            // Each resource string is used as a format pattern, with the accepted count or the
            // reward size as its single argument.
            _txtAcceptedInvitation.Text = String.Format(txtAcceptedInvitation, userInvitationsInfo.InvitationsAccepted);
            _btnInviteFriend.Text = String.Format(GetString(Resource.String.btnInviteFriend), userInvitationsInfo.RewardSize);
        }

        protected override async Task InitBillingInfo()
        {
            try
            {
                // Awaited on its own, so the three loads below start only after it completes.
                await InitAllProductInfoList();

                // The three loads run concurrently, and the combined task faults if any one of
                // them throws.
                _productsLoadingTask = Task.WhenAll(
                    InitChecksLeft(),
                    LoadGoogleProducts(),
                    InitInvitations()
                );

                // Only the first load is awaited here, so its failure reaches the catch and leaves
                // _initialized false. On later resumes the task runs unobserved, and the popup
                // still waits for it.
                if (!_initialized)
                {
                    await _productsLoadingTask;
                    _initialized = true;
                }

            }
            catch (Exception exc)
            {
                _logger.Value.LogException(exc, false);
            }
        }

        /// <summary>
        /// The popup and its cancel button appear at once, and the package rows are added only
        /// after the loading task finishes.
        /// </summary>
        private async void ShowBuyProductsPopup()
        {

            // Get the root view
            var root = (ViewGroup)Window.DecorView.RootView;

            // Views are inflated with no parent because the popup window hosts them directly.
            LayoutInflater layoutInflater = (LayoutInflater)BaseContext.GetSystemService(Android.Content.Context.LayoutInflaterService);
            View popupView = layoutInflater.Inflate(Resource.Layout.popup_purchase_more, null);

            LinearLayout layoutPackagesList = popupView.FindViewById<LinearLayout>(Resource.Id.layoutPackagesList);

            Button btnCancelPurchase = popupView.FindViewById<Button>(Resource.Id.btnCancelPurchase);

            PopupWindow popupWindow = new PopupWindow(popupView, ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);

            // Elevation is only set on Android 5.0 (API 21) and newer.
            if (Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.Lollipop)
            {
                popupWindow.Elevation = 0.5f;
            }

            // With 0.5 the overlay alpha is (int)(255 * 0.5) = 127.
            ApplyDim(root, 0.5f);

            btnCancelPurchase.Click += delegate
            {
                popupWindow.Dismiss();
            };

            popupWindow.ShowAtLocation(_purchaseMoreRootView, GravityFlags.Center, 0, 0);

            // Any dismissal, whether by cancel, a buy button or touching outside, removes the dim
            // and reloads the credit count.
            popupWindow.DismissEvent += async delegate
            {
                ClearDim(root);
                await InitChecksLeft();
            };

            // Polls every 200 ms. IsCompleted is also true for a faulted or canceled task, so a
            // failed load still ends the wait.
            while (_productsLoadingTask == null || !_productsLoadingTask.IsCompleted)
            {
                await Task.Delay(200);
            }
            layoutPackagesList.RemoveAllViews();
            // If the store products failed to load or came back empty, the popup shows only its
            // cancel button.
            if (_googleProducts != null && _googleProducts.Any())
            {
                // Rows follow the local Order value, and only products that also exist in the
                // store list get a row. SingleOrDefault throws if two store products share one id.
                foreach (var productInfo in _products.OrderBy(p => p.Order))
                {
                    var product = _googleProducts.SingleOrDefault(p => p.ProductId == productInfo.ProductId);
                    if (product != null)
                    {
                        var packageWindowsView = layoutInflater.Inflate(Resource.Layout.item_purchase_more, null);

                        var txtPackagePrice = packageWindowsView.FindViewById<TextView>(Resource.Id.txtPackagePrice);
                        var btnBuy = packageWindowsView.FindViewById<Button>(Resource.Id.btnDownloadReport);
                        
                        txtPackagePrice.Text = product.LocalizedPrice;
                        // The button's layout text serves as the format pattern, and the package
                        // size is inserted into it.
                        btnBuy.Text = string.Format(btnBuy.Text, productInfo.PackageSize);
                        btnBuy.Click += async (sender, e) =>
                        {
                            popupWindow.Dismiss();
                            await PurhaseMore(product.ProductId);
                        };
                        layoutPackagesList.AddView(packageWindowsView);
                    };                        
                }
            }
        }

        private void RedeemPromoCode()
        {
            try
            {
                // Opens the Play Store redemption page through a view intent. A failure to start
                // it, such as no app handling the URL, is logged.
                string url = "https://play.google.com/redeem";
                var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(url));
                StartActivity(intent);
            }
            catch (Exception exc)
            {
                _logger.Value.LogException(exc, true);
            }
        }

        /// <summary>
        /// The loading message is hidden in the finally block whether the link fetch or the share
        /// sheet succeeds or throws; a failure is logged and shown.
        /// </summary>
        private async void InviteFriend()
        {
            try
            {
                ActivityExtensions.ShowLoadingMessage(this);

                var deepLink = await _userService.GetInviteAFriendLink();
                string text = GetString(Resource.String.txtInviteFriendDownload);

                await Xamarin.Essentials.Share.RequestAsync(deepLink, text);
                // Only tracked after the share request returns without throwing.
                _analyticsService.TrackUserInvitationSent();
            }
            catch (Exception exc)
            {
                _logger.Value.LogException(exc, true);
            }
            finally
            {
                ActivityExtensions.HideLoadingMessage(this);
            }
        }

        /// <summary>
        /// Covers the parent's current size with a translucent black drawable in its overlay, so a
        /// zero-sized parent gets no visible dim.
        /// </summary>
        static void ApplyDim(ViewGroup parent, float dimAmount)
        {
            Drawable dim = new ColorDrawable(Color.Black);
            dim.SetBounds(0, 0, parent.Width, parent.Height);
            dim.SetAlpha((int)(255 * dimAmount));

            var overlay = parent.Overlay;
            overlay.Add(dim);
        }

        /// <summary>
        /// Clear removes every drawable in the overlay, not only the one added by ApplyDim.
        /// </summary>
        static void ClearDim(ViewGroup parent)
        {
            var overlay = parent.Overlay;
            overlay.Clear();
        }


        /// <summary>
        /// The popup reads this field once the combined loading task completes.
        /// </summary>
        private async Task LoadGoogleProducts()
        {
            _googleProducts = await GetGoogleProducts();
        }
    }
}
