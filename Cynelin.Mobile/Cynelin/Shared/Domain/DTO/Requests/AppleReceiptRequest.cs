/*
 * Carries a raw Apple purchase receipt as a byte array.
 */
using Cynelin.Shared.Domain.DTO.Responses;

namespace Cynelin.Shared.Domain.DTO.Requests
{
    public class AppleReceiptRequest
    {
        public byte[] ReceiptBytes { get; set; }
    }
}
