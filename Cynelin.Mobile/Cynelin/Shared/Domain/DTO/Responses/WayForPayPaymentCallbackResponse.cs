/*
 * Reply to a WayForPay payment callback, carrying order reference, status, time and signature.
 */
namespace Cynelin.Shared.Domain.DTO.Responses
{
    public class WayForPayPaymentCallbackResponse
    {
        public string orderReference { get; set; }
        public string status { get; set; }
        public long time { get; set; }
        public string signature { get; set; }
    }
}
