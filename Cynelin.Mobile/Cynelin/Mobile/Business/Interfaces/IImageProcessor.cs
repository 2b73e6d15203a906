// Written for the build: compresses a picked or taken photo before upload.
using System.IO;

namespace Cynelin.Mobile.Business.Interfaces
{
    public interface IImageProcessor
    {
        Stream CompressImage(Stream imageStream);
    }
}
