/*
 * Onboarding screen that offers the initial subscription, login, skip, FAQ and privacy links
 * beneath an auto-advancing carousel. OnCreate binds views, builds the carousel and wires the
 * handlers. OnResume starts a six-second timer and, until one load succeeds, registers an empty
 * account if needed and fills the trial, price and per-credit captions from the subscription
 * service. The timer fires off the UI thread, so page changes are posted through the UI thread
 * invoker, and OnPause and OnStop stop it. A successful subscribe or skip opens MainActivity.
 */
using Timer = System.Timers.Timer;

using Android.Content;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;

using com.cynelin.co.app.AndroidServices;
using com.cynelin.co.app.AndroidServices.Subscription;
using com.cynelin.co.app.AndroidServices.Subscription.Models;
using com.cynelin.co.app.Helpers;

using BelneVik.Mobile.Business.Interfaces.PlatformSpecific;
using BelneVik.Mobile.Infrastructure;

using Cynelin.Mobile.Business;
using Cynelin.Mobile.Business.Interfaces;

using System;
using System.Threading.Tasks;

using static Android.Resource;

using AndroidX.ViewPager.Widget;
using Android.Graphics;
using System.Linq;
using com.cynelin.co.app.Adapters;
using System.Text.RegularExpressions;

namespace com.cynelin.co.app.Activities
{
    [Android.App.Activity(Label = "@string/navOnboarding",
        Theme = "@style/XScan.Onboarding",
        ScreenOrientation = Android.Content.PM.ScreenOrientation.SensorPortrait)]
    public class OnboardingActivity : BaseAppCompatActivity
    {
        private SubscriptionService _subscriptionService = GlobalContext.Container.Resolve<SubscriptionService>();
        private IUIThreadInvoker _uiThreadInvoker = GlobalContext.Container.Resolve<IUIThreadInvoker>();

        private Button _btnOnboardingSubscribe;
        private Button _btnOnboardingRestorePurchases;
        private SubscriptionData _subscription;
        private TextView _tvOnBoardingTrialCaption;
        private Button _btnOnboardingGoLogin;
        private Button _btnOnboardingSkipLogin;
        private Button _btnOnboardingFaq;
        private Button _btnOnboardingPrivacy;
        private TextView _tvOnboardingCreditsInfo;

        /// <summary>
        /// Set only after every caption is filled; a missing store subscription leaves it false so
        /// the next resume tries again.
        /// </summary>
        private bool _isInitialized;

        //***CAROUSEL***//
        private ViewPager viewPager;
        private LinearLayout dotsLL;
        private SliderAdapter adapter;
        private TextView[] dots;
        private int size;
        /// <summary>
        /// System.Timers.Timer with a 6000 ms interval; its Elapsed event runs on a thread-pool
        /// thread.
        /// </summary>
        private Timer _onboardingCarouselTimer = new Timer(6000);

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.onboarding_main);

            SetSupportToolbar();

            _btnOnboardingSubscribe = FindViewById<Button>(Resource.Id.btnOnboardingSubscribe);
            _btnOnboardingRestorePurchases = FindViewById<Button>(Resource.Id.btnOnboardingRestorePurchases);
            _btnOnboardingGoLogin = FindViewById<Button>(Resource.Id.btnOnboardingGoLogin);
            _btnOnboardingSkipLogin = FindViewById<Button>(Resource.Id.btnOnboardingSkipLogin);
            _btnOnboardingFaq = FindViewById<Button>(Resource.Id.btnOnboardingFaq);
            _btnOnboardingPrivacy = FindViewById<Button>(Resource.Id.btnOnboardingPrivacy);
            _tvOnBoardingTrialCaption = FindViewById<TextView>(Resource.Id.tvOnBoardingTrialCaption);
            _tvOnboardingCreditsInfo = FindViewById<TextView>(Resource.Id.tvOnboardingCreditsInfo);

            //*******CAROUSEL*****//
            viewPager = FindViewById<ViewPager>(Resource.Id.view_pager);
            dotsLL = FindViewById<LinearLayout>(Resource.Id.dotsLL);

            SetupCarousel();

            _btnOnboardingSubscribe.Click += BtnOnboardingSubscribeOnClick;
            // Restoring only runs the service's FinishNewSubscriptions; nothing on this screen is
            // updated from it.
            _btnOnboardingRestorePurchases.Click += async (object sender, EventArgs args) => await _subscriptionService.FinishNewSubscriptions();
            _btnOnboardingGoLogin.Click += BtnOnboardingGoLoginOnClick;
            _btnOnboardingSkipLogin.Click += BtnOnboardingSkipLoginOnClick;
            _btnOnboardingFaq.Click += BtnOnboardingFaqOnClick;
            _btnOnboardingPrivacy.Click += BtnOnboardingPrivacyOnClick;
            _onboardingCarouselTimer.Elapsed += OnboardingCarouselTimerOnElapsed;
        }

        protected override async void OnResume()
        {
            base.OnResume();
            // Started before the billing await, so an OnPause during that await stops it.
            _onboardingCarouselTimer.Start();

            // The first successful load happens behind a loading message; later resumes skip it
            // once _isInitialized is true.
            if (!_isInitialized)
            {
                this.ShowLoadingMessage(null);
                await InitBillingInfo();
                this.HideLoadingMessage();
            }
        }

        protected override void OnPause()
        {
            base.OnPause();

            if (_onboardingCarouselTimer.Enabled)
            {
                _onboardingCarouselTimer.Stop();
            }
        }

        protected override void OnStop()
        {
            base.OnStop();

            if (_onboardingCarouselTimer.Enabled)
            {
                _onboardingCarouselTimer.Stop();
            }
        }

        protected async Task InitBillingInfo()
        {
            try
            {
                // Subscription lookup needs a session, so an empty account is registered first
                // when the user has none.
                if (!SessionService.IsAuthenticatedOrEmpty)
                {
                    await SessionService.RegisterEmptyAccount();
                }

                _subscription = await _subscriptionService.GetInitialSubscriptionProductForUser();
                var product = _subscription.InAppBillingProduct;
                int credits = _subscription.SubscriptionProductInfo.PackageSize;
                // Example: MicrosPrice 4,990,000 with 10 credits gives 4.99 / 10 = 0.499, rounded
                // to 0.5 and formatted with two decimals as "0.50".
                double pricePerCredit = Math.Round((product.MicrosPrice / 1000000d / credits), 2);
                // Each run of two or more digits, dots or commas in the localized price becomes
                // the per-credit figure, so "$4.99" turns into "$0.50" and the currency symbol
                // stays. A price with a single digit such as "$5" has no match and stays
                // unchanged.
                string localedPrice = Regex.Replace(product.LocalizedPrice.ToString(), "[0-9.,]{2,}", pricePerCredit.ToString("F"));

                var trialDayLength = product.GetTrialDaysLength();
                // The string resources carry literal brace placeholders, which are filled by plain
                // string replacement rather than format arguments.
                _tvOnBoardingTrialCaption.Text = GetString(Resource.String.onboarding_trial_caption).Replace("{subscription_trial_length_days}", trialDayLength.ToString());
                _btnOnboardingSubscribe.Text = GetString(Resource.String.btnOnboardingSubscribe).Replace("{subscription_notrial_price}", product.LocalizedPrice);
                _tvOnboardingCreditsInfo.Text = GetString(Resource.String.onboarding_credit_info).Replace("{subscriptions_notrial_credits}", credits.ToString()).Replace("{subscription_price_per_credit}", localedPrice ?? "");

                _isInitialized = true;
            }
            catch (AndroidServices.Exceptions.NoSubscriptionInPlayMarketException)
            {
                _logger.Value.LogError($"Cannot find appropriate subscription. Please check your connection to Google Play and whether Google Play services are up-to-date", true);
            }
        }

        private async void BtnOnboardingSubscribeOnClick(object sender, EventArgs e)
        {
            // Needs _subscription from a successful InitBillingInfo.
            var isSuccess = await _subscriptionService.PurchaseSubscription(_subscription.SubscriptionProductInfo.ProductId);
            if (isSuccess)
            {
                // On success, MainActivity starts whatever PostponeRegistration returns, unlike
                // the skip handler, which checks the result first.
                this.ShowLoadingMessage(null);
                await SessionService.PostponeRegistration();
                StartActivity(new Intent(Android.App.Application.Context, typeof(MainActivity)));
                this.HideLoadingMessage();
            }
        }

        private void BtnOnboardingGoLoginOnClick(object sender, EventArgs e)
        {
            var intent = new Intent(Android.App.Application.Context, typeof(LoginActivity));
            StartActivity(intent);
        }

        private async void BtnOnboardingSkipLoginOnClick(object sender, EventArgs e)
        {
            this.ShowLoadingMessage(null);

            // MainActivity opens only when PostponeRegistration returns true; the loading message
            // is hidden either way.
            if (await SessionService.PostponeRegistration())
            {
                StartActivity(new Intent(Android.App.Application.Context, typeof(MainActivity)));
            }

            this.HideLoadingMessage();
        }

        private void SetupCarousel()
        {
            adapter = new SliderAdapter(this);
            viewPager.Adapter = adapter;
            // The page count is cached and reused to redraw the dots on every page change.
            size = adapter.Count;
            AddDots(size, 0);

            viewPager.PageSelected += delegate(object sender, ViewPager.PageSelectedEventArgs args)
            {
                AddDots(size, args.Position);
            };
        }

        private void OnboardingCarouselTimerOnElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Wraps to the first page after the last: with 3 pages, from item 2 the next is 3,
            // which resets to 0. CurrentItem is read on the timer thread, and only SetCurrentItem
            // is posted to the UI thread.
            int nextItem = viewPager.CurrentItem + 1;
            if (nextItem >= adapter.Count) nextItem = 0;

            _uiThreadInvoker.InvokeOnUIThread(() => viewPager.SetCurrentItem(nextItem, true));
        }

        private void BtnOnboardingPrivacyOnClick(object sender, EventArgs e)
        {
            var intent = new Intent(this, typeof(PrivacyPolicyActivity));
            StartActivity(intent);
        }

        private void BtnOnboardingFaqOnClick(object sender, EventArgs e)
        {
            var intent = new Intent(this, typeof(FaqActivity));
            StartActivity(intent);
        }

        /// <summary>
        /// Rebuilds every dot on each call: it clears the container, adds size dots in the inactive
        /// colour at 0.3 alpha, then highlights the one at pos, which must be below size when there
        /// are any dots.
        /// </summary>
        private void AddDots(int size, int pos)
        {
            dots = new TextView[size];
            dotsLL.RemoveAllViews();

            for (int i = 0; i < size; i++)
            {
                dots[i] = new TextView(this);
                dots[i].SetText(Html.FromHtml("•"), TextView.BufferType.Normal);
                dots[i].SetTextSize(Android.Util.ComplexUnitType.Dip, 32);
                dots[i].Alpha = 0.3f;
                dots[i].SetTextColor(Resources.GetColor(Resource.Color.dot_inactive));
                dotsLL.AddView(dots[i]);
            }

            if (dots.Length > 0)
            {
                dots[pos].SetTextColor(Resources.GetColor(Resource.Color.dot_active));
                dots[pos].Alpha = 1f;
            }
        }
    }
}
