/*
 * Loads a file chosen by the user from a content URI into memory, compressing it as an image first
 * when asked. Once the bytes are stored, the subclass's UpdateLayoutValues runs, and then
 * _fileSize is checked against a 20 MB limit, with an error toast when it is exceeded. Any failure
 * while reading is logged rather than thrown.
 */
using Android.OS;
using Android.Provider;
using Android.Runtime;
using com.cynelin.co.app.AndroidServices;
using BelneVik.Mobile.Infrastructure;
using Cynelin.Mobile.Business.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;

namespace com.cynelin.co.app.Activities
{
    public abstract class BaseImageSelectActivity : BaseAppCompatActivity
    {
        private const double MaxFileSizeMb = 20;

        private Lazy<IImageProcessor> _imageProcessor = new Lazy<IImageProcessor>(() => GlobalContext.Container.Resolve<IImageProcessor>());

        protected byte[] _fileBytes = null;
        protected string _fileName = null;
        protected string _fileMimeType = null;
        protected string _fileExtension = null;
        protected int _fileSize = 0;

        protected void InitFileData(Android.Net.Uri fileUri, bool compress, bool validateSize = true)
        {
            try
            {
                using Stream inputStram = this.ContentResolver.OpenInputStream(fileUri);

                if (compress)
                {
                    using (var compressedStream = _imageProcessor.Value.CompressImage(inputStram))
                    {
                        _fileBytes = GetFileBytes(compressedStream);
                    }
                }
                else
                {
                    // The raw stream is first copied into a MemoryStream, which gives GetFileBytes
                    // a known Length and a settable Position.
                    using (var tmpStream = new MemoryStream())
                    {
                        inputStram.CopyTo(tmpStream);
                        _fileBytes = GetFileBytes(tmpStream);
                    }
                }

                UpdateLayoutValues();

                // Example: a _fileSize of 25,165,824 exceeds 20 * 1024 * 1024 = 20,971,520, so the
                // toast shows "24MB" against "20MB". The file bytes stay loaded either way.
                if (validateSize && _fileSize > MaxFileSizeMb * 1024 * 1024)
                {
                    var currentSizeMb = String.Format("{0:#.#}MB", (_fileSize / 1024.0 / 1024));
                    var maxSizeMb = String.Format("{0:#.#}MB", MaxFileSizeMb);

                    _toastService.Value.ShowErrorMessage(string.Format(GetString(Resource.String.validationFileSize), currentSizeMb, maxSizeMb));
                }
            }
            catch (Exception ex)
            {
                _logger.Value.LogException(ex);
            }
        }

        /// <summary>
        /// Rewinds to the start, then reads into a buffer sized exactly to Length with a single
        /// Read call.
        /// </summary>
        protected byte[] GetFileBytes(Stream fileStream)
        {
            byte[] fileContent = new byte[fileStream.Length];

            fileStream.Position = 0;
            fileStream.Read(fileContent, 0, fileContent.Length);

            return fileContent;
        }

        protected override void AttachBaseContext(Android.Content.Context baseContext)
        {
            MainApplication app = baseContext.ApplicationContext as MainApplication;
            base.AttachBaseContext(app.LocaleManager.setLocale(baseContext));
        }

        internal abstract void UpdateLayoutValues();
    }
}
