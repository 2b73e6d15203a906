/*
 * Holds a WayForPay payment callback's fields as raw values, keeping their lowercase names as they
 * stand. Only amount is a decimal, while the other money fields stay strings and the three times
 * stay longs; only processingDate also gets a converted DateTime view.
 */
using System;

namespace Cynelin.Shared.Domain.DTO.Requests
{
    public class WayForPayPaymentCallbackRequest
    {
        public decimal amount { get; set; }
        public string authCode { get; set; }
        public string baseAmount { get; set; }
        public string baseCurrency { get; set; }
        public string cardPan { get; set; }
        public string cardType { get; set; }
        public long clientStartTime { get; set; }
        public long createdDate { get; set; }
        public string currency { get; set; }
        public string email { get; set; }
        public string fee { get; set; }
        public string issuerBankCountry { get; set; }
        public string issuerBankName { get; set; }
        public string merchantAccount { get; set; }
        public string merchantSignature { get; set; }
        public string orderReference { get; set; }
        public string paymentSystem { get; set; }
        public string phone { get; set; }
        public long processingDate { get; set; }
        public string reason { get; set; }
        public string reasonCode { get; set; }
        public string recToken { get; set; }
        public string transactionStatus { get; set; }
        public DateTime ProcessingDate
        {
            get
            {
                // Reads processingDate as seconds after the Unix epoch in UTC, then shifts the
                // result to this machine's local zone; for example, 86400 gives one day after the
                // epoch, shown in local time. A value outside DateTime's range makes AddSeconds
                // throw.
                return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(this.processingDate).ToLocalTime();
            }
        }
    }
}
