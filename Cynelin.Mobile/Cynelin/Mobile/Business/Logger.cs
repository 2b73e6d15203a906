/*
 * Reports errors three ways: console output, a generic error toast, and SaveError. SaveError
 * stores a local log item and then posts the error to the server's Error/LogError endpoint. The
 * server base address is fixed at construction from the test-environment flag. Failures while
 * saving are swallowed, and the server post blocks the calling thread until it completes.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using BelneVik.Mobile.Domain.Data.Interfaces;
using BelneVik.Mobile.Infrastructure;
using Cynelin.Mobile.Business.Interfaces;
using Cynelin.Mobile.Business.Interfaces.PlatformSpecific;
using Cynelin.Mobile.Domain;
using Cynelin.Mobile.Domain.Data.Interfaces;
using Cynelin.Mobile.Infrastructure;
using Cynelin.Shared.Domain;

namespace Cynelin.Mobile.Business
{
    public class Logger : ILogger
    {
        private readonly string _serverApiPath;
        private IToastService _toastService = GlobalContext.Container.Resolve<IToastService>();
        private ILogItemRepository _logItemRepository = GlobalContext.Container.Resolve<ILogItemRepository>();
        protected readonly IDeviceFeatureProvider _deviceFeatureProvider =
            GlobalContext.Container.Resolve<IDeviceFeatureProvider>();
        /// <summary>
        /// Types are matched exactly, so exceptions derived from TaskCanceledException are still
        /// logged.
        /// </summary>
        private readonly IList<Type> _exceptionsToIgnore = new List<Type> {typeof(TaskCanceledException)};

        public Logger()
        {
            _serverApiPath = Settings.GetServerApiUrl(_deviceFeatureProvider.GetIsTestEnvironment());
        }

        public void LogFailedRequestResponse(HttpResponseMessage result)
        {
            // Bad gateway, service unavailable and not found responses are dropped with no console
            // output, toast or saved record.
            if (result.StatusCode == System.Net.HttpStatusCode.BadGateway
                || result.StatusCode == System.Net.HttpStatusCode.ServiceUnavailable
                || result.StatusCode == System.Net.HttpStatusCode.NotFound)
            {
                return;
            }
    
            var phrase = result.ReasonPhrase;
            System.Console.WriteLine(phrase);
            // Reads the body synchronously, blocking until it arrives. The body is then saved in
            // the stack trace field.
            var message = result.Content.ReadAsStringAsync().Result;
    
    
            ShowErrorMessageToUser(phrase);
            SaveError(phrase, message);
        }

        public void LogException(Exception exception, bool showErrorToUser = true)
        {
            if (_exceptionsToIgnore.Contains(exception.GetType()))
            {
                return;
            }

            System.Console.WriteLine(exception.ToString());

            if (showErrorToUser)
            {
                ShowErrorMessageToUser(exception.ToString());
            }

            // Only the message and stack trace are saved, while the full ToString text goes to the
            // console.
            SaveError(exception.Message, exception.StackTrace);
        }

        public void LogError(string errorString, bool showErrorToUser = true)
        {
            System.Console.WriteLine(errorString);
            if (showErrorToUser)
            {
                ShowErrorMessageToUser(errorString);
            }
            SaveError(errorString, null);
        }

        private void ShowErrorMessageToUser(string error)
        {
            // The error text is not used here, and the user always sees the same generic toast.
            _toastService.ShowGenericErrorMessage();
        }

        /// <summary>
        /// The local save and the server post sit in separate try blocks, so a failure to store
        /// locally still lets the post go out. The local LogItem keeps the error and device info
        /// but not the stack trace.
        /// </summary>
        private void SaveError(string error, string stackTrace = null)
        {
            string additionalInfo = GetAdditionalInfo();

            try
            {
                LogItem logItem = new LogItem(error, additionalInfo);
                // Saved synchronously, so the item is stored before the log call returns.
                _logItemRepository.InsertOrReplace(logItem);
            }
            catch
            {
                // ignored
            }

            try
            {
                IDeviceFeatureProvider deviceFeatureProvider =
                    GlobalContext.Container.Resolve<IDeviceFeatureProvider>();
                string action = "Error/LogError";

                HttpClient httpClient = new HttpClient();

                IDictionary<string, string> parameters = new Dictionary<string, string>
                {
                    {"Content-type", "application/json"},
                    {"Accept", "application/json"},
                    {"error", error},
                    {"stackTrace", stackTrace},
                    {"additionalInfo", additionalInfo}
                };

                parameters.Add("deviceType", deviceFeatureProvider.GetCurrentDeviceType().ToString());

                string url = string.Format("{0}/{1}", _serverApiPath, action);
                FormUrlEncodedContent formUrlEncodedContent = new FormUrlEncodedContent(parameters);

                // Blocks on Result until the server answers and its body has been read.
                string resultContent = httpClient.PostAsync(url, formUrlEncodedContent).Result.Content
                    .ReadAsStringAsync().Result;
            }
            catch (Exception)
            {
                // ignored
            }
        }

        private string GetAdditionalInfo()
        {
            try
            {
                IDeviceFeatureProvider deviceFeatureProvider =
                    GlobalContext.Container.Resolve<IDeviceFeatureProvider>();

                DeviceType deviceType = deviceFeatureProvider.GetCurrentDeviceType();
                string deviceId = deviceFeatureProvider.GetUniqueDeviceId();
                string appVersion = deviceFeatureProvider.GetApplicationVersion();

                // For example, version 2.1 gives "Version: 2.1. " followed by the device type
                // name, a colon and the device id. Any failure yields an empty string instead.
                return $"Version: {appVersion}. {deviceType}: {deviceId}";
            }
            catch
            {
                return string.Empty;
            }
        }
    }
}
