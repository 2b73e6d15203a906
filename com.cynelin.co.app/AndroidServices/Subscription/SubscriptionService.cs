/*
 * Runs Google Play subscription flows through the CrossInAppBilling plugin and reports purchases
 * to the app's server. Most billing methods connect, do their work, and disconnect in a finally
 * block. FinishNewSubscriptions and GetCurrentSubscriptionPurchase also wait on the shared
 * BillingHelper semaphore first, so each runs only while no other holder has it. A completed
 * purchase or upgrade is passed to SubmitPurchaseToServer, which looks up its expiration date and
 * sends it to the user service. Many methods log failures and return false or null, whereas
 * GetInitialSubscriptionProductForUser rethrows non-billing errors and the catalog lookups catch
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using com.cynelin.co.app.AndroidServices.Exceptions;
using com.cynelin.co.app.AndroidServices.Subscription.Models;
using com.cynelin.co.app.Helpers;
using BelneVik.Mobile.Infrastructure;
using Plugin.InAppBilling;
using Cynelin.Mobile.Business;
using Cynelin.Mobile.Business.Interfaces;
using Cynelin.Mobile.Business.Interfaces.PlatformSpecific;
using Cynelin.Mobile.Domain;
using Cynelin.Mobile.WebClient;
using Cynelin.Shared.Domain;
using Cynelin.Shared.Domain.DTO;
using Cynelin.Shared.Domain.Subscriptions;

namespace com.cynelin.co.app.AndroidServices.Subscription
{
    public class SubscriptionService
    {
        /// <summary>
        /// Dependencies are resolved from the global container as each instance is constructed, so
        /// they must already be registered by then. Only the logger is resolved later, on first
        /// use.
        /// </summary>
        private readonly IUserInfoClient _userInfoClient = GlobalContext.Container.Resolve<IUserInfoClient>();
        private readonly Lazy<ILogger> _logger = new Lazy<ILogger>(() => GlobalContext.Container.Resolve<ILogger>());
        private readonly IToastService _toastService = GlobalContext.Container.Resolve<IToastService>();
        private readonly IProductInfoService _productInfoService = GlobalContext.Container.Resolve<IProductInfoService>();
        private readonly IUserService _userService = GlobalContext.Container.Resolve<IUserService>();
        private readonly IDeviceFeatureProvider _deviceFeatureProvider = GlobalContext.Container.Resolve<IDeviceFeatureProvider>();

        /// <summary>
        /// Returns true only when the store reports the purchase as Purchased and the server
        /// accepts it. Any other state gives false. A user cancellation gives false without
        /// logging, other errors are logged, and the connection is closed on every path.
        /// </summary>
        public async Task<bool> PurchaseSubscription(string subscriptionId)
        {
            try
            {
                await CrossInAppBilling.Current.ConnectAsync();

                var result = await CrossInAppBilling.Current.PurchaseAsync(subscriptionId, ItemType.Subscription);

                if (result.State == PurchaseState.Purchased)
                {
                    return await SubmitPurchaseToServer(result);
                }
            }
            catch (InAppBillingPurchaseException ex)
            {
                HandlePurchasingBillingException(ex);
            }
            catch (Exception ex)
            {
                _logger.Value.LogException(ex, true);
            }
            finally
            {
                await CrossInAppBilling.Current.DisconnectAsync();
            }

            return false;
        }

        /// <summary>
        /// Same flow and results as PurchaseSubscription, but switches an existing store
        /// subscription to a new product. A null oldSubscription fails inside the try, is logged
        /// and gives false.
        /// </summary>
        public async Task<bool> RestartSubscription(string subscriptionId, SubscriptionInfoDTO oldSubscription)
        {
            try
            {
                await CrossInAppBilling.Current.ConnectAsync();

                // The old subscription is identified by its store purchase token, and the
                // proration mode is set to ImmediateWithoutProration.
                var result = await CrossInAppBilling.Current.UpgradePurchasedSubscriptionAsync(subscriptionId, oldSubscription.PurchaseToken, SubscriptionProrationMode.ImmediateWithoutProration);

                if (result.State == PurchaseState.Purchased)
                {
                    return await SubmitPurchaseToServer(result);
                }
            }
            catch (InAppBillingPurchaseException ex)
            {
                HandlePurchasingBillingException(ex);
            }
            catch (Exception ex)
            {
                _logger.Value.LogException(ex, true);
            }
            finally
            {
                await CrossInAppBilling.Current.DisconnectAsync();
            }

            return false;
        }

        /// <summary>
        /// Reconciles the store's Purchased subscriptions with those the server already knows,
        /// matching on order id. Known ones are acknowledged on the server, and unknown ones are
        /// submitted as new purchases. The current user's token is used for both server calls.
        /// </summary>
        public async Task FinishNewSubscriptions()
        {
            var user = SessionService.CurrentUser;
            try
            {
                // The finally block releases the semaphore, so every exit after this point frees
                // it for the next caller.
                await BillingHelper.SemaphoreSlim.WaitAsync();
                var isConnected = await CrossInAppBilling.Current.ConnectAsync();
                if (isConnected)
                {
                    var knownSubscriptions = await _userInfoClient.GetKnownSubscriptions(user.Token);
                    var purchasedPurchases = await CrossInAppBilling.Current.GetPurchasesAsync(ItemType.Subscription);
                    foreach (var purchase in purchasedPurchases)
                        if (purchase.State == PurchaseState.Purchased)
                        {
                            var isKnown = knownSubscriptions.Any(ks => ks.OrderId == purchase.Id);
                            if (isKnown)
                                // Need to confirm previous subscriptions
                                await _userInfoClient.AcknowledgeSubscription(user.Token, purchase.Id);
                            else
                                // Necessary if we got new subscription somehow during authentication/registration lag
                                await SubmitPurchaseToServer(purchase);
                        }
                }
            }
            catch (InAppBillingPurchaseException ex)
            {
                // Billing errors here go to the connection handler, which ignores
                // BillingUnavailable and logs the rest.
                HandleConnectingBillingException(ex);
            }
            catch (Exception ex)
            {
                _logger.Value.LogException(ex);
            }
            finally
            {
                await CrossInAppBilling.Current.DisconnectAsync();
                BillingHelper.SemaphoreSlim.Release();
            }
        }

        /// <summary>
        /// True when GetCurrentSubscriptionPurchase finds a purchase. Because that method returns
        /// null on errors, a failure also reads as false.
        /// </summary>
        public async Task<bool> CheckUserHasActiveSubscription()
        {
            return await GetCurrentSubscriptionPurchase() != null;
        }

        /// <summary>
        /// Fetches store details for all purchased product ids in one call. Then picks the single
        /// Purchased subscription whose expiration date, computed from its product, is later than
        /// the local time now. Returns null when none qualifies, when connecting fails, or on any
        /// error. With two or more qualifying purchases, SingleOrDefault throws, and the catch logs
        /// it and returns null.
        /// </summary>
        public async Task<InAppBillingPurchase> GetCurrentSubscriptionPurchase()
        {
            try
            {
                await BillingHelper.SemaphoreSlim.WaitAsync();
                var isConnected = await CrossInAppBilling.Current.ConnectAsync();
                if (isConnected)
                {
                    var purchasesAsync = await CrossInAppBilling.Current.GetPurchasesAsync(ItemType.Subscription);
                    // Distinct keeps each product id once, so repeated purchases of one product do
                    // not repeat it in the product query.
                    var productIds = purchasesAsync.Select(p => p.ProductId).Distinct().ToArray();
                    var products = await CrossInAppBilling.Current.GetProductInfoAsync(ItemType.Subscription, productIds);
                    var currentPurchase = purchasesAsync
                        .SingleOrDefault(
                            p =>
                                p.State == PurchaseState.Purchased &&
                                p.GetSubscriptionExpirationDate(products.Single(pr => pr.ProductId == p.ProductId)) > DateTime.Now);

                    return currentPurchase;
                }
            }
            catch (InAppBillingPurchaseException ex)
            {
                HandlePurchasingBillingException(ex);
            }
            catch (Exception ex)
            {
                _logger.Value.LogException(ex, true);
            }
            finally
            {
                BillingHelper.SemaphoreSlim.Release();
            }

            return null;
        }

        /// <summary>
        /// Picks the one entry in the product info service's list that has a trial and is not the
        /// alternative, then fetches its store details. Single throws when zero or several entries
        /// qualify, and that error is logged and rethrown. A billing error goes to the purchasing
        /// handler and the method returns null.
        /// </summary>
        public async Task<SubscriptionData> GetInitialSubscriptionProductForUser()
        {
            try
            {
                await CrossInAppBilling.Current.ConnectAsync();
                var subscriptionsInfoList = await _productInfoService.GetAllSubscriptionsInfoList();
                var singleOrDefault = subscriptionsInfoList.Single(s => s.HasTrial == true && s.IsAlternative == false);

                var products = await CrossInAppBilling.Current.GetProductInfoAsync(
                    ItemType.Subscription,
                    singleOrDefault.ProductId);

                var productDetails = products.SingleOrDefault();

                // When the store returns nothing for that id, all listed product ids are queried
                // only to build the exception message. The exception is then logged with the
                // current user's id and rethrown.
                if (productDetails == null)
                {
                    var productIds = subscriptionsInfoList.Select(s => s.ProductId).ToArray();
                    products = await CrossInAppBilling.Current.GetProductInfoAsync(ItemType.Subscription, productIds);
                    throw new NoSubscriptionInPlayMarketException(singleOrDefault.ProductId, products);
                }

                return new SubscriptionData(productDetails, singleOrDefault);
            }
            catch (InAppBillingPurchaseException ex)
            {
                HandlePurchasingBillingException(ex);
            }
            catch (NoSubscriptionInPlayMarketException ex)
            {
                HandleNoSubscriptionInPlayMarketException(ex);
                throw;
            }
            catch (Exception ex)
            {
                _logger.Value.LogException(ex, true);
                throw;
            }
            finally
            {
                await CrossInAppBilling.Current.DisconnectAsync();
            }

            return null;
        }

        /// <summary>
        /// Asks the server, using the current user's token, for the active subscription. Any error
        /// is logged and gives null.
        /// </summary>
        public async Task<SubscriptionInfoDTO> GetUserActiveSubscription()
        {
            try
            {
                var user = SessionService.CurrentUser;
                var userActiveSubscription = await _userInfoClient.GetUserActiveSubscription(user.Token);
                return userActiveSubscription.SubscriptionInfo;
            }
            catch (Exception ex)
            {
                _logger.Value.LogException(ex, true);
            }

            return null;
        }

        /// <summary>
        /// Fetches the store's details for the purchased product to compute its expiration date,
        /// then forwards the purchase fields to the user service and returns its answer. Single
        /// throws unless exactly one product comes back, and every caller invokes this inside its
        /// own try.
        /// </summary>
        private async Task<bool> SubmitPurchaseToServer(InAppBillingPurchase purchase)
        {
            var products = await CrossInAppBilling.Current.GetProductInfoAsync(ItemType.Subscription, new[] { purchase.ProductId });
            var ourProduct = products.Single();
            var expirationDate = purchase.GetSubscriptionExpirationDate(ourProduct);

            return await _userService.PurchaseSubscription(
                purchase.ProductId,
                purchase.Id,
                purchase.PurchaseToken,
                purchase.TransactionDateUtc,
                (int)purchase.State,
                purchase.ProductId,
                expirationDate,
                false,
                false,
                purchase.Payload
            );
        }

        /// <summary>
        /// BillingUnavailable is dropped silently. Any other error is logged with BillingHelper's
        /// text for the error code, followed by the full exception.
        /// </summary>
        private void HandleConnectingBillingException(InAppBillingPurchaseException ex)
        {
            if (ex.PurchaseError == PurchaseError.BillingUnavailable)
                return;

            var message = $"Connection: {BillingHelper.GetConnectionErrorMessage(ex.PurchaseError)}" + $"\n<br />{ex}";
            _logger.Value.LogError(message);
        }

        /// <summary>
        /// A user cancellation is not logged. Any other error is logged with BillingHelper's text
        /// for the error code.
        /// </summary>
        private void HandlePurchasingBillingException(InAppBillingPurchaseException ex)
        {
            if (ex.PurchaseError == PurchaseError.UserCancelled)
            {
                return;
            }

            var message = $"Purchase Error:" + BillingHelper.GetConnectionErrorMessage(ex.PurchaseError);
            _logger.Value.LogError(message, true);
        }

        /// <summary>
        /// Reads SessionService.CurrentUser for the id, so it expects a signed-in user.
        /// </summary>
        private void HandleNoSubscriptionInPlayMarketException(NoSubscriptionInPlayMarketException ex)
        {
            var message = $@"Unable to find subscription in Google Play. UserID: {SessionService.CurrentUser.Id}. Error: {ex.Message}";
            _logger.Value.LogError(message);
        }

        /// <summary>
        /// Returns the product info service's full subscription list unfiltered. Exceptions are not
        /// caught here.
        /// </summary>
        public async Task<IEnumerable<SubscriptionProductInfo>> GetUserAvailableSubscriptions()
        {
            var subscriptionsInfoList = await _productInfoService.GetAllSubscriptionsInfoList();
            return subscriptionsInfoList;
        }

        /// <summary>
        /// True when the store's purchase history holds any subscription, whether or not it is
        /// still active. Errors are logged and give false.
        /// </summary>
        public async Task<bool> CheckUserHadSubscriptionPreviously()
        {
            try
            {
                await CrossInAppBilling.Current.ConnectAsync();

                var purchasesHistoryAsync = await CrossInAppBilling.Current.GetPurchasesHistoryAsync(ItemType.Subscription);
                return purchasesHistoryAsync.Any();
            }
            catch (InAppBillingPurchaseException ex)
            {
                HandlePurchasingBillingException(ex);
            }
            catch (Exception ex)
            {
                _logger.Value.LogException(ex, true);
            }
            finally
            {
                await CrossInAppBilling.Current.DisconnectAsync();
            }

            return false;
        }

        /// <summary>
        /// Finds the entry for the active subscription, then returns the one entry without a trial
        /// whose IsAlternative flag is the opposite of that entry's. For example, an active entry
        /// with IsAlternative false leads to the non-trial entry with IsAlternative true. Either
        /// Single throws if it finds zero or several matches, and nothing is caught here.
        /// </summary>
        public async Task<SubscriptionProductInfo> GetAlternativeSubscription(SubscriptionInfoDTO activeSubscription)
        {
            var subscriptionsInfoList = await _productInfoService.GetAllSubscriptionsInfoList();
            var singleActiveSubscription =
                subscriptionsInfoList.Single(spi => spi.ProductId == activeSubscription.SubscriptionId);
            var alternativeSubscription =
                subscriptionsInfoList.Single(ss => !ss.HasTrial && ss.IsAlternative != singleActiveSubscription.IsAlternative);
            return alternativeSubscription;
        }
    }
}
