// Written for the build: the upload screen that UserFileService.PreUploadNewFile fills.
using System;

namespace Cynelin.Mobile.Business.Interfaces.Presenters
{
    public interface IDocumentUploadPresenter
    {
        void InitFileValues(Guid fileId, int wordsCount, int? pagesCount, int fileSize, int creditsWillBeUsed);
    }
}
