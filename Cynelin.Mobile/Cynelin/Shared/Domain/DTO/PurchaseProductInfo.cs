/*
 * One-time product purchase that adds nothing to PurchaseInfo and only forwards the three
 * constructor values.
 */
namespace Cynelin.Shared.Domain.DTO
{
    public class PurchaseProductInfo : PurchaseInfo
    {
        public PurchaseProductInfo(string productId, string packageName, DeviceType deviceType) : base(productId, packageName, deviceType)
        {
        }
    }
}
