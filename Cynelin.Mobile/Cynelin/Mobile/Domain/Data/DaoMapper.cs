/*
 * Turns Json.NET tokens from server responses into a UserInfo entity and shared DTOs. Most methods
 * use ToObject, which binds JSON properties to members by name. GetUserInfoFromJObject reads three
 * fields by hand, so other JSON properties are ignored. The array methods map each element in turn
 * and return the results in array order.
 */
using Newtonsoft.Json.Linq;
using Cynelin.Mobile.Domain.Data.Interfaces;
using Cynelin.Shared.Domain.DTO;
using Cynelin.Shared.Domain.DTO.Responses;
using System;
using System.Collections.Generic;

namespace Cynelin.Mobile.Domain.Data
{
    public class DaoMapper : IDaoMapper
    {
        public UserInfo GetUserInfoFromJObject(JToken obj)
        {
            UserInfo user = new UserInfo();
            // A missing Id gives a null string, and a missing or malformed Id makes Guid.Parse
            // throw.
            user.Id = Guid.Parse(obj.Value<string>("Id"));
            user.Email = obj.Value<string>("Email");
            user.Token = obj.Value<string>("Token");
            return user;
        }

        public UserAuthorizationResponse GetUserAuthInfoFromJObject(JToken obj)
        {
            return obj.ToObject<UserAuthorizationResponse>();
        }

        public UserRegistrationResponse GetUserRegistrationInfoFromJObject(JToken obj)
        {
            return obj.ToObject<UserRegistrationResponse>();
        }

        public UserFileDTO GetUserFileFromJObject(JToken obj)
        {
            return obj.ToObject<UserFileDTO>();
        }

        public IEnumerable<UserFileDTO> GetUserFilesFromJArray(JArray obj)
        {
            // The list is filled eagerly. An empty array yields an empty list, not null.
            IList<UserFileDTO> list = new List<UserFileDTO>();
            foreach (JToken token in obj)
            {
                var file = GetUserFileFromJObject(token);
                list.Add(file);
            }
            return list;
        }

        public IEnumerable<UserFileStatusDTO> GetUserFileStatuesFromJArray(JArray obj)
        {
            IList<UserFileStatusDTO> list = new List<UserFileStatusDTO>();
            foreach (JToken token in obj)
            {
                // Maps each element with ToObject directly, as GetUserFileFromJObject does for
                // files.
                var status = token.ToObject<UserFileStatusDTO>();
                list.Add(status);
            }
            return list;
        }
    }
}
