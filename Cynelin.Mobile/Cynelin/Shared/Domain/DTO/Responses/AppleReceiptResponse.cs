/*
 * Lists the purchases read from an Apple receipt, plus the single entry held as the active
 * subscription.
 */
using Cynelin.Shared.Domain.DTO.Apple;
using System.Collections.Generic;

namespace Cynelin.Shared.Domain.DTO.Responses
{
    public class AppleReceiptResponse
    {
        public IEnumerable<ApplePurchaseReceiptDTO> Purchases { get; set; }

        public ApplePurchaseReceiptDTO ActiveSubscription { get; set; }
    }
}
