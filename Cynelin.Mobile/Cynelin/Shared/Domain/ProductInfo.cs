// Written for the build: a credit package the store sells, with the members its callers read.
namespace Cynelin.Shared.Domain
{
    public class ProductInfo
    {
        public string ProductId { get; set; }
        public int PackageSize { get; set; }
        public int Order { get; set; }
    }
}
