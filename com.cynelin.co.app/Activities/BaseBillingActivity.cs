/*
 * Adds in-app billing to the ads base. It loads the app's product list, fetches the matching store
 * products, launches purchases and reconciles pending purchases with the user service.
 * Reconciliation holds the shared BillingHelper semaphore while it sends each purchased item to
 * the server and consumes it once confirmed, reporting any other state as a refund. Its finally
 * block then refreshes billing info, hides the loading message, disconnects and releases the
 * semaphore. InitAllProductInfoList must fill _products before GetGoogleProducts runs. Billing
 * errors pass through a per-operation filter before they are logged.
 */
using Android.Content;

using com.cynelin.co.app.Helpers;

using Java.Lang;

using Plugin.InAppBilling;

using BelneVik.Mobile.Infrastructure;

using Cynelin.Mobile.Business;
using Cynelin.Mobile.Business.Interfaces;
using Cynelin.Shared.Domain;

using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace com.cynelin.co.app.Activities
{
    public abstract class BaseBillingActivity : BaseAdsActivity
    {
        protected IProductInfoService _productInfoService = GlobalContext.Container.Resolve<IProductInfoService>();

        /// <summary>
        /// Null until InitAllProductInfoList completes; GetGoogleProducts reads it to build the
        /// list of product ids to query.
        /// </summary>
        protected IEnumerable<ProductInfo> _products;

        protected async Task RunCheckingNewPurcases()
        {
            var user = SessionService.CurrentUser;

            // Only registered users and empty accounts reconcile purchases; any other login status
            // skips the check entirely.
            if (user.LoginStatus == LoginStatus.Registered || user.LoginStatus == LoginStatus.Empty)
            {
                await CheckNewPurchases();
            }
        }

        private async Task CheckNewPurchases()
        {
            var activity = this;

            try
            {
                // Serialises reconciliation with other users of BillingHelper.SemaphoreSlim; the
                // finally block releases it on every exit path.
                await BillingHelper.SemaphoreSlim.WaitAsync();

                if (await CrossInAppBilling.Current.ConnectAsync())
                {
                    var purchases = await CrossInAppBilling.Current.GetPurchasesAsync(ItemType.InAppPurchase);
                    // Reuses the result when it is already an array, so the sequence is enumerated
                    // only once.
                    var data = purchases as InAppBillingPurchase[] ?? purchases.ToArray();

                    if (data.Any())
                    {
                        _toastService.Value.ShowLoadingMessage(activity, GetString(Resource.String.waitingForPurchasePleaseWait));

                        if (data.Any())
                        {
                            foreach (InAppBillingPurchase purchase in data)
                            {
                                // A purchased item is consumed only after the server confirms it,
                                // so an unconfirmed purchase is left unconsumed for a later run.
                                if (purchase.State == PurchaseState.Purchased)
                                {
                                    var confirmed = await _userService.PurchaseProduct(
                                        purchase.ProductId,
                                        purchase.Id,
                                        purchase.PurchaseToken,
                                        purchase.TransactionDateUtc,
                                        (int)purchase.State,
                                        purchase.Id,
                                        purchase.Payload);

                                    if (confirmed)
                                    {
                                        await CrossInAppBilling.Current.ConsumePurchaseAsync(purchase.ProductId, purchase.Id);
                                    }
                                }
                                else
                                {
                                    // Every state other than Purchased is reported to the server
                                    // as a refund; the analytics event is sent only when the
                                    // server accepts it.
                                    var success = await _userService.RefundPurchase(
                                        purchase.ProductId,
                                        purchase.Id,
                                        purchase.Id,
                                        purchase.TransactionDateUtc,
                                        (int)purchase.State,
                                        purchase.Id,
                                        purchase.Payload);

                                    if (success)
                                    {
                                        _analyticsService.UserRefundedPurchase(purchase.ProductId);
                                    }
                                }
                            }

                            // Waits one second, without blocking the UI thread, before the
                            // finally block runs.
                            await Task.Delay(1000);
                        }
                    }
                }
            }
            catch (InAppBillingPurchaseException billingEx)
            {
                // Connection-stage errors use the connection filter, which drops
                // BillingUnavailable silently.
                HandleConnectinBillingException(billingEx);
            }
            catch (System.Exception ex)
            {
                _logger.Value.LogException(ex, false);
            }
            finally
            {
                // Runs after success or failure: billing info is refreshed and the loading message
                // hidden even when nothing was shown.
                await InitBillingInfo();

                _toastService.Value.HideLoadingMessage(activity);
                await CrossInAppBilling.Current.DisconnectAsync();
                BillingHelper.SemaphoreSlim.Release();
            }
        }

        protected override void AttachBaseContext(Context baseContext)
        {
            MainApplication app = baseContext.ApplicationContext as MainApplication;
            base.AttachBaseContext(app.LocaleManager.setLocale(baseContext));
        }

        /// <summary>
        /// Starts a store purchase for the given product id and then reconciles through
        /// CheckNewPurchases, which connects and disconnects on its own. This finally block
        /// disconnects once more. If PurchaseAsync throws, reconciliation is skipped, and a user
        /// cancellation is not logged.
        /// </summary>
        protected async Task PurhaseMore(string productName)
        {
            try
            {
                await CrossInAppBilling.Current.ConnectAsync();
                var purchase = await CrossInAppBilling.Current.PurchaseAsync(productName, ItemType.InAppPurchase, null);

                await CheckNewPurchases();
            }
            catch (InAppBillingPurchaseException ex)
            {
                HandlePurchasingBillingException(ex);
            }
            catch (System.Exception ex)
            {
                _logger.Value.LogException(ex);
            }
            finally
            {
                await CrossInAppBilling.Current.DisconnectAsync();
            }
        }

        protected async Task InitAllProductInfoList()
        {
            _products = await _productInfoService.GetAllProductInfoList();
        }

        protected async Task<IEnumerable<InAppBillingProduct>> GetGoogleProducts()
        {
            try
            {
                // When the billing service cannot connect on a device whose build fingerprint
                // contains "vbox" or "generic", placeholder products are built from the first
                // three entries of _products. This needs at least three entries, or First throws
                // and the error is logged below.
                if (!await CrossInAppBilling.Current.ConnectAsync())
                {
                    string fingerprint = global::Android.OS.Build.Fingerprint;

                    if (fingerprint != null && (fingerprint.Contains("vbox") || fingerprint.Contains("generic")))
                    {
                        return new List<InAppBillingProduct>
                        {
                            new InAppBillingProduct { Name = _products.First().PackageSize.ToString(), ProductId = _products.First().ProductId },
                            new InAppBillingProduct { Name = _products.Skip(1).First().PackageSize.ToString(), ProductId = _products.Skip(1).First().ProductId },
                            new InAppBillingProduct { Name = _products.Skip(2).First().PackageSize.ToString(), ProductId = _products.Skip(2).First().ProductId },
                        };
                    }
                    else
                    {
                        return null;
                    }
                }

                // Queries the store for every product id held in _products.
                var productInfoList = await CrossInAppBilling.Current.GetProductInfoAsync(ItemType.InAppPurchase, _products.Select(p => p.ProductId).ToArray());
                return productInfoList;
            }
            catch (InAppBillingPurchaseException ex)
            {
                HandleGettingProductsBillingException(ex);
            }
            catch (System.Exception ex)
            {
                _logger.Value.LogException(ex);
            }
            finally
            {
                await CrossInAppBilling.Current.DisconnectAsync();
            }

            // Reached only after a caught exception, so callers get null here as well as from the
            // disconnected non-emulator branch.
            return null;
        }

        /// <summary>
        /// BillingUnavailable is ignored. Other errors are logged with BillingHelper's message and
        /// the full exception text, joined by a newline and a literal "&lt;br /&gt;".
        /// </summary>
        protected void HandleConnectinBillingException(InAppBillingPurchaseException ex)
        {
            if (PurchaseError.BillingUnavailable == ex.PurchaseError)
            {
                return;
            }

            string errorDetails = $"Connection: {BillingHelper.GetConnectionErrorMessage(ex.PurchaseError)}" + $"\n<br />{ex}";
            _logger.Value.LogError(errorDetails, false);
        }

        protected void HandleGettingProductsBillingException(InAppBillingPurchaseException ex)
        {
            string errorDetails = $"Getting Google Products Error:{BillingHelper.GetConnectionErrorMessage(ex.PurchaseError)}";
            // Passes true as the second argument, unlike the connection and purchase handlers,
            // which pass false.
            _logger.Value.LogError(errorDetails, true);
        }

        protected void HandlePurchasingBillingException(InAppBillingPurchaseException ex)
        {
            // A user cancelling the purchase dialog is not treated as an error and is dropped.
            if (PurchaseError.UserCancelled == ex.PurchaseError)
            {
                return;
            }

            string errorDetails = $"Purchase Error:{BillingHelper.GetConnectionErrorMessage(ex.PurchaseError)}";
            _logger.Value.LogError(errorDetails, false);
        }
    }
}
