// Written for the build: the messages and dialogs its callers show; the app's ToastService implements it.
using System;

namespace Cynelin.Mobile.Business.Interfaces.PlatformSpecific
{
    /// <summary>
    /// User-facing messages and dialogs; answers come back through the Action arguments rather than
    /// return values.
    /// </summary>
    public interface IToastService
    {
        void ShowToastMessage(string message, bool longToast = false);

        void ShowToastMessage(string message, Action action);

        void ShowErrorMessage(string message);

        /// <summary>
        /// HideLoadingMessage takes an anchor of the same kind, so a caller hides a loading message
        /// by passing the object it was shown for.
        /// </summary>
        void ShowLoadingMessage(object anchor, string message = null, Action onCancel = null);

        void HideLoadingMessage(object anchor);

        void ShowWarningMessage(string message);

        void ShowGenericErrorMessage();

        void ShowConnectionErrorMessage();

        void ShowNoUserWithSuchEmailError();

        void ShowRetryFailByOverdueMessage();

        void ShowRetryOverdueSuccessMessage();

        /// <summary>
        /// Everything after onYes is optional; the details screen passes only a message and an
        /// onYes that deletes the file.
        /// </summary>
        void ShowPromptDialog(string message, Action onYes, Action onNo = null, string yesCaption = null, string noCaption = null, string title = "", bool preferredOkButton = false);

        void ShowFileContentLimitDialog(int filesCount, Action onYes, Action onNo, Action onLimit);

        void ShowSuchEmailAlreadyExists();

        /// <summary>
        /// Takes both credit counts and two continuations: one to go on with what the available
        /// credits cover, one to cancel.
        /// </summary>
        void ShowNotEnoughCreditsToProcessWholeFileMessage(int requiredCredits, int availableCredits, Action onGoProcessForWhichEnough, Action onCancel);

        void ShowFileUploadErrorMessage();

        void ShowDeleteAccountConfirmation(Action action);

        void ShowEmailNotConfirmedMessage();
    }
}
