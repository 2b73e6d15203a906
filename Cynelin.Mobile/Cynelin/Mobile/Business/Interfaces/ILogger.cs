// Written for the build: the logger its callers use; Logger implements it.
using System;
using System.Net.Http;

namespace Cynelin.Mobile.Business.Interfaces
{
    public interface ILogger
    {
        void LogFailedRequestResponse(HttpResponseMessage result);

        void LogException(Exception exception, bool showErrorToUser = true);

        void LogError(string errorString, bool showErrorToUser = true);
    }
}
