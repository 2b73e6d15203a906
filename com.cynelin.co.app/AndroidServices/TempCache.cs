/*
 * Single-slot handoff for one stream between screens. Reading MediaFile returns the stored stream
 * and clears the slot, so a second read returns null until the next write.
 */
using System.IO;

namespace com.cynelin.co.app.AndroidServices
{
    public static class TempCache
    {
        static Stream _mediaFile;
        public static Stream MediaFile
        {
            get
            {
                var result = _mediaFile;
                _mediaFile = null;
                return result;
            }
            set
            {
                _mediaFile = value;
            }
        }
    }
}
