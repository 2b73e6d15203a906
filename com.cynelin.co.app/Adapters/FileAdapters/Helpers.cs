/*
 * Extension helpers for the file adapters: one fetches a LayoutInflater from any Context, and the
 * others test FileSystemInfo attribute flags.
 */
using Android.Content;
using Android.Runtime;
using Android.Views;
using System.IO;

namespace com.cynelin.co.app.Adapters.FileAdapters
{
    public static class Helpers
    {
        public static LayoutInflater GetLayoutInflater(this Context context)
        {
            // JavaCast is needed because GetSystemService returns a plain Java object.
            return context.GetSystemService(Context.LayoutInflaterService).JavaCast<LayoutInflater>();
        }

        public static bool IsDirectory(this FileSystemInfo fsi)
        {
            if (fsi == null)
            {
                return false;
            }

            return (fsi.Attributes & FileAttributes.Directory) == FileAttributes.Directory;
        }

        /// <summary>
        /// Simply negates IsDirectory, so a null argument counts as a file, while IsVisible treats
        /// null as not visible.
        /// </summary>
        public static bool IsFile(this FileSystemInfo fsi)
        {
            return !fsi.IsDirectory();
        }


        public static bool IsVisible(this FileSystemInfo fsi)
        {
            if (fsi == null)
            {
                return false;
            }

            return !((fsi.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden);
        }
    }
}
