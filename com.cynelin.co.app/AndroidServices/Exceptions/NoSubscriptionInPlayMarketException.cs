/*
 * Thrown by the subscription service when a wanted product id is absent from the store's product
 * list. Its message names that id and every product id the store did return, and ProductId keeps
 * the id for handlers. billingProducts is enumerated to build the message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Plugin.InAppBilling;

namespace com.cynelin.co.app.AndroidServices.Exceptions
{
    public class NoSubscriptionInPlayMarketException : Exception
    {
        public NoSubscriptionInPlayMarketException(string productId, IEnumerable<InAppBillingProduct> billingProducts)
            : base(
                $"Unable to find product in Google Play. ProductId: {productId}. Available products: {string.Join(", ", billingProducts.Select(p => p.ProductId))}")
        {
            ProductId = productId;
        }

        public string ProductId { get; }
    }
}
