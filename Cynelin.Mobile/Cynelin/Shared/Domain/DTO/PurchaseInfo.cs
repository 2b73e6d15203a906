/*
 * Describes a store purchase. The constructor fixes product, package and device, and order id,
 * token, time, payload, provider and state are set afterwards.
 */
using System;

namespace Cynelin.Shared.Domain.DTO
{
    public class PurchaseInfo
    {
        public PurchaseInfo(string productId, string packageName, DeviceType deviceType)
        {
            ProductId = productId;
            PackageName = packageName;
            DeviceType = deviceType;
        }

        public string ProductId { get; set; }

        public string PackageName { get; set; }

        public string OrderId { get; set; }

        public DateTime PurchaseTime { get; set; }

        public string PurchaseToken { get; set; }

        public string Payload { get; set; }

        public DeviceType DeviceType { get; set; }

        /// <summary>
        /// Nullable, so a purchase can be recorded before any payment provider is known.
        /// </summary>
        public PaymentProvider? PaymentProvider { get; set; }

        public int PurchaseState { get; set; }
    }
}
