/*
 * Starts the three ways a user can choose a file to upload: taking a photo, picking a photo or
 * picking a document. Each public entry first checks the needed permissions through
 * RequestExternalStoragePermission, then uses a Xamarin.Essentials picker. The result goes to
 * ProcessMediaFile or ProcessFile, which put the name, size, MIME type and extension into an
 * Intent and start an upload activity for a result. The stream reaches that activity through
 * TempCache.MediaFile, which hands it out only once. The Uri overload of ProcessFile passes the
 * content URI as a string instead.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Database;
using Android.Net;
using Android.OS;
using Android.Provider;
using AndroidX.Core.Content;
using Xamarin.Essentials;
using com.cynelin.co.app.Activities;
using com.cynelin.co.app.App;
using Google.Android.Material.Snackbar;
using BelneVik.Mobile.Infrastructure;
using Cynelin.Mobile.Business.Interfaces;
using Cynelin.Mobile.Business.Interfaces.PlatformSpecific;
using Cynelin.Shared.Domain;

namespace com.cynelin.co.app.AndroidServices
{
    public class OpenFileService
    {
        private Activity _currentActivity;
        public const int PickFileForUploadResultId = 2005;
        public const int SELECT_3RD_PARTY_PERMISSION = 25;
        /// <summary>
        /// Set back to null in the finally block of both photo flows, whether the attempt succeeds
        /// or fails.
        /// </summary>
        public static int? LastRequestedPermission;

        /// <summary>
        /// Resolved from the global container when this service is built, so the toast service must
        /// already be registered by then.
        /// </summary>
        private readonly IToastService _toastService = GlobalContext.Container.Resolve<IToastService>();
        /// <summary>
        /// Resolved lazily, only when a photo is first processed.
        /// </summary>
        private Lazy<IImageProcessor> _imageProcessor = new Lazy<IImageProcessor>(() => GlobalContext.Container.Resolve<IImageProcessor>());

        public OpenFileService(Activity currentActivity)
        {
            _currentActivity = currentActivity;
        }

        /// <summary>
        /// Asks for camera and then storage-write permission. The second request is made only if
        /// the first is granted. Each request is given this method as its retry action, so if the
        /// rationale snackbar is shown and the user then grants access, the whole flow starts again
        /// from the top.
        /// </summary>
        public async Task RunTakePhoto()
        {
            bool granted = await RequestExternalStoragePermission<Permissions.Camera>(() => RunTakePhoto());

            if (granted)
            {
                granted = await RequestExternalStoragePermission<Permissions.StorageWrite>(() => RunTakePhoto());
            }

            if(!granted)
            {
                return;
            }

            try
            {
                // Replaces every character that is not a word character, dot, @ or hyphen with a
                // space, so slashes and colons from the local date format cannot appear in the
                // file name.
                var timestamp = System.Text.RegularExpressions.Regex.Replace(System.DateTime.Now.ToString(), "[^\\w\\.@-]", " ");
                var fileName = $"Captured {timestamp}.jpg";

                // Returns null when the user cancels, and then nothing is uploaded. Errors from
                // capture or processing go to the catch below and show as a toast, but errors
                // raised during the permission checks above are not caught here.
                FileResult fileresult = await MediaPicker.CapturePhotoAsync();
                if (fileresult != null)
                {
                    // Uses the timestamp name instead of the name the camera gave the file.
                    await ProcessMediaFile(fileresult, fileName);
                }
            }
            catch (Exception ex)
            {
                _toastService.ShowErrorMessage(ex.Message);
            }
            finally
            {
                LastRequestedPermission = null;
            }
        }

        /// <summary>
        /// Same shape as RunTakePhoto, but it needs media and then storage-read permission, and it
        /// keeps the picked file's own name.
        /// </summary>
        public async Task RunSelectPhoto()
        {
            bool granted = await RequestExternalStoragePermission<Permissions.Media>(() => RunSelectPhoto());
            
            if(granted)
            {
                granted = await RequestExternalStoragePermission<Permissions.StorageRead>(() => RunSelectPhoto());
            }

            if(!granted)
            {
                return;
            }

            try
            {
                FileResult fileresult = await MediaPicker.PickPhotoAsync();
                if (fileresult != null)
                {
                    await ProcessMediaFile(fileresult);
                }
            } 
            catch (Exception ex)
            {
                _toastService.ShowErrorMessage(ex.Message);
            }
            finally
            {
                LastRequestedPermission = null;
            }
        }

        /// <summary>
        /// Needs only storage-read permission. This flow has no try/catch, so picker or processing
        /// errors pass to the caller, and it does not clear LastRequestedPermission.
        /// </summary>
        public async Task RunSelectFile()
        {
            if (!await RequestExternalStoragePermission<Permissions.StorageRead>(() => RunSelectFile()))
            {
                return;
            }

            // Limits the Android picker to these document and image MIME types.
            var fileTypes = new FilePickerFileType(
                new Dictionary<DevicePlatform, IEnumerable<string>>
                {
                    { DevicePlatform.Android, new string[]
                        {
                            "application/pdf",
                            "application/rtf",
                            "application/msword",
                            "application/vnd.oasis.opendocument.text",
                            "application/vnd.openxmlformats-officedocument.wordprocessingml.document",
                            "text/plain",
                            "application/vnd.ms-powerpoint",
                            "application/vnd.openxmlformats-officedocument.presentationml.presentation",
                            "image/gif",
                            "image/png",
                            "image/jpeg",
                            "image/bmp"
                        }
                    }
                });

            FileResult filepickerResult = await FilePicker.PickAsync(new PickOptions
            {
                PickerTitle = "Please select a comic file",
                FileTypes = fileTypes
            });

            // The picker returns null when the user cancels.
            if (filepickerResult != null)
            {
                await ProcessFile(filepickerResult);
            }
        }

        /// <summary>
        /// Gets the MIME type from the extension and compresses the image stream. It always starts
        /// UploadImageActivity. The FileSize extra is the length of the compressed stream, not of
        /// the original file.
        /// </summary>
        private async Task ProcessMediaFile(FileResult fileResult, string fileNameOverride = null)
        {
            string fileName = fileResult.FileName;
            string fileExtension = Path.GetExtension(fileName);
            string fileMimeType = MimeTypeMap.GetMimeTypeFromExtension(fileExtension);

            Stream fileStream = await fileResult.OpenReadAsync();
            fileStream = _imageProcessor.Value.CompressImage(fileStream);

            // Checks only the result of compression. The exception is caught in the calling photo
            // method and shown as a toast.
            if (fileStream == null)
            {
                throw new ArgumentNullException(nameof(fileStream), "File Stream cannot be retrieved");
            }

            Intent uploadItemIntent = new Intent(_currentActivity, typeof(UploadImageActivity));
            uploadItemIntent.PutExtra("FileName", fileNameOverride ?? fileName);
            uploadItemIntent.PutExtra("FileSize", fileStream.Length);
            uploadItemIntent.PutExtra("FileMimeType", fileMimeType);
            uploadItemIntent.PutExtra("FileExtension", fileExtension);
                        
            // Must be set before the activity starts. Its first read clears the cache slot.
            TempCache.MediaFile = fileStream;

            _currentActivity.StartActivityForResult(uploadItemIntent, ActivityResultCodes.ACTIVITY_UPLOAD_IMAGE);
        }

        /// <summary>
        /// Chooses the text-file upload activity when the lowercased file name ends with the
        /// lowercased name of any DocumentFormat member. The match ignores the dot, so it is a
        /// plain suffix test. Every other file goes to the image activity.
        /// </summary>
        private async Task ProcessFile(FileResult result)
        {
            var fileName = result.FileName;
            // Always 0 in this path. The size is not read from the picker result.
            var fileSize = 0;
            string fileMimeType = result.ContentType;
            var fileExtension = Path.GetExtension(fileName);
            Type uploadActivityType;

            if (Enum.GetNames(typeof(DocumentFormat)).Any(f => fileName.ToLower().EndsWith(f.ToLower(), StringComparison.Ordinal)))
            {
                uploadActivityType = typeof(UploadTextFileActivity);
            }
            else
            {
                uploadActivityType = typeof(UploadImageActivity);
            }
            
            Intent uploadItemIntent = new Intent(_currentActivity, uploadActivityType);
            uploadItemIntent.PutExtra("FileName", fileName);
            uploadItemIntent.PutExtra("FileSize", fileSize);
            uploadItemIntent.PutExtra("FileMimeType", fileMimeType);
            uploadItemIntent.PutExtra("FileExtension", fileExtension);

            // Opens the stream now and leaves it in the cache for the upload activity to take.
            TempCache.MediaFile = await result.OpenReadAsync();

            _currentActivity.StartActivityForResult(uploadItemIntent, 1100);
        }

        /// <summary>
        /// Used for a content URI instead of a picker result. It sends the URI string as
        /// FileDataUri and leaves TempCache untouched.
        /// </summary>
        public void ProcessFile(Android.Net.Uri fileUri)
        {
            String fileName;
            string fileMimeType;
            // Reads the display name and size from the content resolver. If the query returns no
            // cursor, the name comes from the URI's last path segment, the MIME type is guessed
            // from that name, and the size stays 0.
            ICursor cursor = _currentActivity.ContentResolver.Query(fileUri, null, null, null, null);
            var fileSize = 0;
            if (cursor != null)
            {
                int nameColumnIndex = cursor.GetColumnIndex(MediaStore.MediaColumns.DisplayName);
                int sizeColumnIndex = cursor.GetColumnIndex(MediaStore.MediaColumns.Size);

                // Moves to the first row before the columns are read.
                cursor.MoveToFirst();

                fileName = cursor.GetString(nameColumnIndex);
                fileSize = cursor.GetInt(sizeColumnIndex);
                fileMimeType = _currentActivity.ContentResolver.GetType(fileUri);
                cursor.Close();
            }
            else
            {
                fileName = fileUri.LastPathSegment;
                fileMimeType = MimeTypeMap.GetMimeTypeFromFileName(fileName);
            }

            string fileExtension = Path.GetExtension(fileName);


            Type uploadActivityType;
            if (Enum.GetNames(typeof(DocumentFormat)).Any(f => fileName.ToLower().EndsWith(f.ToLower(), StringComparison.Ordinal)))
            {
                uploadActivityType = typeof(UploadTextFileActivity);
            }
            else
            {
                uploadActivityType = typeof(UploadImageActivity);
            }
            
            Intent uploadItemIntent = new Intent(_currentActivity, uploadActivityType);
            uploadItemIntent.PutExtra("FileDataUri", fileUri.ToString());
            uploadItemIntent.PutExtra("FileName", fileName);
            uploadItemIntent.PutExtra("FileSize", fileSize);
            uploadItemIntent.PutExtra("FileMimeType", fileMimeType);
            uploadItemIntent.PutExtra("FileExtension", fileExtension);
            _currentActivity.StartActivityForResult(uploadItemIntent, 1100);
        }
        
        /// <summary>
        /// Returns true only when the permission is already granted or is granted by a direct
        /// request. When a rationale has to be shown, it shows a snackbar and returns false at
        /// once, because status is only reassigned later inside the OK handler. That handler then
        /// requests the permission and, if it is granted, runs rationaleAction to retry the
        /// caller's flow.
        /// </summary>
        private async Task<bool> RequestExternalStoragePermission<TPermission>(Func<Task> rationaleAction)
            where TPermission : Xamarin.Essentials.Permissions.BasePermission, new()
        {
            var status = await Xamarin.Essentials.Permissions.CheckStatusAsync<TPermission>();

            if (status != Xamarin.Essentials.PermissionStatus.Granted)
            {
                if (Xamarin.Essentials.Permissions.ShouldShowRationale<TPermission>())
                {
                    // Attaches the snackbar to the activity's content view, or to the focused view
                    // if the content view is not found.
                    Snackbar.Make(_currentActivity.FindViewById(Android.Resource.Id.Content) ?? _currentActivity.CurrentFocus, 
                        GetRationaleMessage<TPermission>(), Snackbar.LengthLong)
                        .SetAction(_currentActivity.GetString(Resource.String.action_ok), async obj =>
                        {
                            status = await Xamarin.Essentials.Permissions.RequestAsync<TPermission>();

                            if (status == Xamarin.Essentials.PermissionStatus.Granted)
                            {
                                await rationaleAction();
                            }
                        })
                        .Show();
                }
                else
                {
                    status = await Xamarin.Essentials.Permissions.RequestAsync<TPermission>();
                }
            }

            if (status == Xamarin.Essentials.PermissionStatus.Granted)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Chooses a message by the permission type's name. Camera and Media share one message. Any
        /// other type, such as StorageRead or StorageWrite, gets the access message.
        /// </summary>
        private string GetRationaleMessage<PermissionType>()
        {
            switch (typeof(PermissionType).Name)
            {
                case (nameof(Xamarin.Essentials.Permissions.Camera)):
                    return _currentActivity.GetString(Resource.String.permission_storage_rationale);
                case (nameof(Xamarin.Essentials.Permissions.Media)):
                    return _currentActivity.GetString(Resource.String.permission_storage_rationale);
                default:
                    return _currentActivity.GetString(Resource.String.permission_storage_rationale_access);
            }
        }
    }
}
