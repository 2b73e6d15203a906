/*
 * Declares conversions from Json.NET tokens and arrays into the shared user, authorization,
 * registration, file and file-status DTOs.
 */
using Newtonsoft.Json.Linq;
using Cynelin.Shared.Domain.DTO;
using Cynelin.Shared.Domain.DTO.Responses;
using System.Collections.Generic;

namespace Cynelin.Mobile.Domain.Data.Interfaces
{
    public interface IDaoMapper
    {
        /// <summary>
        /// Single-result methods accept any JToken, not only a JObject.
        /// </summary>
        UserInfo GetUserInfoFromJObject(JToken obj);
        UserAuthorizationResponse GetUserAuthInfoFromJObject(JToken obj);
        UserRegistrationResponse GetUserRegistrationInfoFromJObject(JToken obj);

        UserFileDTO GetUserFileFromJObject(JToken result);

        IEnumerable<UserFileDTO> GetUserFilesFromJArray(JArray obj);
        IEnumerable<UserFileStatusDTO> GetUserFileStatuesFromJArray(JArray obj);
    }
}
