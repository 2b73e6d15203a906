/*
 * Picks the first screen the user sees after launch and keeps the platform splash screen up until
 * that screen is started. OnCreate installs the AndroidX splash screen on Android 12 and later.
 * OnResume then runs the startup sequence: it refreshes the user status, stops if the client
 * version check fails, finishes pending subscriptions and reads the active subscription. It then
 * chooses the main screen, a screen named by push-notification extras, login or onboarding.
 * Session state from SessionService and the onboarding flag in StoredSettingsService drive that
 * choice, and the chosen intent is started at the end.
 */
using Android.App;
using Android.OS;
using Cynelin.Mobile.Business;
using Cynelin.Shared.Domain;
using System;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Cynelin.Mobile.Infrastructure;
using BelneVik.Mobile.Infrastructure;
using Cynelin.Mobile.Business.Interfaces;
using Cynelin.Mobile.Domain;
using Cynelin.Mobile.Services;
using Cynelin.Shared.Domain.DTO;
using com.cynelin.co.app.AndroidServices;
using com.cynelin.co.app.AndroidServices.Subscription;
using AndroidX.Core.SplashScreen;

namespace com.cynelin.co.app.Activities
{
    /// <summary>
    /// Стартовая страница приложения
    /// </summary>
    [Activity(Theme = "@style/XScan.SplashNew", MainLauncher = true, NoHistory = true, ScreenOrientation = ScreenOrientation.Portrait)]
    public class SplashActivity : BaseAppCompatActivity, SplashScreen.IKeepOnScreenCondition
    {
        Lazy<IConfigurationService> _configurationService =
            new Lazy<IConfigurationService>(() => GlobalContext.Container.Resolve<IConfigurationService>());

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Stays null below Android 12. Both version checks use the same condition, so
            // SetKeepOnScreenCondition is only called when this was assigned.
            SplashScreen splashScreen = null;
            if (OperatingSystem.IsAndroidVersionAtLeast(Build.VERSION_CODES.S))
            {
                // The splash screen has to be installed before base.OnCreate, which is why
                // installing and registering the keep-on-screen condition are split around that
                // call.
                splashScreen = SplashScreen.InstallSplashScreen(this);
            }

            base.OnCreate(savedInstanceState); // Must call on-create base implementation

            if (OperatingSystem.IsAndroidVersionAtLeast(Build.VERSION_CODES.S))
            {
                splashScreen.SetKeepOnScreenCondition(this);
            }
        }

        // Launches the startup task
        protected override async void OnResume()
        {
            base.OnResume();

            // User status is loaded first because every later branch reads IsAuthenticated,
            // IsAuthenticatedOrEmpty or CurrentUser from SessionService.
            await SessionService.InitializeUserStatus();
            
            //Before all if client version does not respond version requirements - show message 
            var appVersionCompatible = await _configurationService.Value.CheckClientVersionRequirements();
            if (!appVersionCompatible)
            {
                // No target activity is started here, so the user stays on this screen.
                return;
            }

            var subscriptionService = GlobalContext.Container.Resolve<SubscriptionService>();
            // This runs before GetUserActiveSubscription, so the active subscription is read only
            // after pending subscriptions are finished.
            if (SessionService.IsAuthenticatedOrEmpty)
            {
                await subscriptionService.FinishNewSubscriptions();
            }

            SubscriptionInfoDTO currentSubscriptionInfo = null;
            if (SessionService.IsAuthenticated)
            {
                currentSubscriptionInfo = await subscriptionService.GetUserActiveSubscription();
            }

            Intent targetActivity = null;
            // Authenticated users go to the main flow if they have an active subscription or have
            // already seen onboarding; everyone else takes the else branch to login or onboarding.
            if (SessionService.IsAuthenticated &&
                (currentSubscriptionInfo != null || StoredSettingsService.OnBoardingDisplayed))
            {
                var targetActivityValue = Intent.GetStringExtra("TargetActivity");
                var notificationTypeValue = Intent.GetStringExtra("NotificationType");
                // Either extra alone is enough to route. InitializePushData turns the two strings
                // into the typed target and notification type that the switch uses.
                if (!string.IsNullOrEmpty(targetActivityValue) || !string.IsNullOrEmpty(notificationTypeValue))
                {
                    App.CynelinFirebaseMessagingService.InitializePushData(targetActivityValue, notificationTypeValue,
                        out var notificationTarget,
                        out var notificationType);

                    // Types not listed here, and AlertsReminder with any other target, leave
                    // targetActivity null, which falls back to MainActivity below.
                    switch (notificationType)
                    {
                        case DeviceNotificationType.PurchaseMoreExpired:
                        case DeviceNotificationType.PurchaseMoreCreditsLeft:
                            if (notificationTarget == DeviceNotificationTargetActivity.ManageSubscriptions)
                            {
                                targetActivity = new Intent(this, typeof(RegisterActivity));
                            }
                            else
                            {
                                targetActivity = new Intent(this, typeof(PurchaseMoreChecksActivity));
                            }

                            break;
                        case DeviceNotificationType.CheckFinished:
                            // The file id is read from the launching intent's extras and passed on
                            // unchanged to the details screen, null included.
                            var fileId = Intent.GetStringExtra("FileId");
                            targetActivity = new Intent(this,
                                typeof(HistoryItemDetailsActivity));
                            targetActivity.PutExtra("FileId", fileId);
                            break;
                        case DeviceNotificationType.AlertsReminder:
                            if (notificationTarget == DeviceNotificationTargetActivity.PurchaseChecks)
                            {
                                targetActivity = new Intent(this, typeof(PurchaseMoreChecksActivity));
                            }
                            else if (notificationTarget == DeviceNotificationTargetActivity.ProfileActivity)
                            {
                                targetActivity = new Intent(this, typeof(ProfileActivity));
                            }

                            break;
                    }


                    if (targetActivity != null)
                    {
                        // NewTask with ClearTask starts the target on a fresh task, so pressing
                        // back from it does not return to activities left over from before.
                        targetActivity.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);
                    }
                }

                if (targetActivity == null)
                {
                    targetActivity = new Intent(this, typeof(MainActivity));
                }
            }
            else
            {
                var currentUser = SessionService.CurrentUser;
                // A null CurrentUser makes the pattern false, so such a user falls through to the
                // previous-subscription check.
                var userLoggedInOrEmail = currentUser?.LoginStatus is LoginStatus.LoggedIn or LoginStatus.Email;

                // Because || short-circuits, the server check is only awaited when the user is
                // neither LoggedIn nor Email. Example: an Email user goes straight to
                // LoginActivity.
                if (userLoggedInOrEmail || await subscriptionService.CheckUserHadSubscriptionPreviously())
                {
                    targetActivity = new Intent(this, typeof(LoginActivity));
                }
                else
                {
                    targetActivity = new Intent(this, typeof(OnboardingActivity));
                }

                // The flag is set on both paths. On the next launch an authenticated user without
                // an active subscription therefore reaches MainActivity instead of this branch.
                StoredSettingsService.OnBoardingDisplayed = true;
            }

            this.StartActivity(targetActivity);
        }

        protected override void OnStart()
        {
            base.OnStart();
            // Tracked in OnStart, so it fires each time the activity becomes visible, not only
            // when it is created.
            _analyticsService.TrackAppOpen();
        }

        public override void OnBackPressed()
        {
            // Back finishes this activity together with the activities below it in the task that
            // share its affinity, instead of navigating anywhere.
            FinishAffinity();
        }

        /// <summary>
        /// Always true, so the splash stays drawn for as long as this activity is on screen.
        /// </summary>
        public bool ShouldKeepOnScreen()
        {
            return true;
        }
    }
}
