// Written for the build: compresses a photo before upload by re-encoding it as JPEG.
using System.IO;
using Android.Graphics;
using Cynelin.Mobile.Business.Interfaces;

namespace com.cynelin.co.app.AndroidServices
{
    public class AndroidImageProcessor : IImageProcessor
    {
        private const int JpegQuality = 80;

        /// <summary>
        /// Returns null when the stream holds no image the decoder can read.
        /// </summary>
        public Stream CompressImage(Stream imageStream)
        {
            Bitmap bitmap = BitmapFactory.DecodeStream(imageStream);
            if (bitmap == null)
            {
                return null;
            }

            var compressed = new MemoryStream();
            bitmap.Compress(Bitmap.CompressFormat.Jpeg, JpegQuality, compressed);
            bitmap.Recycle();
            compressed.Position = 0;
            return compressed;
        }
    }
}
