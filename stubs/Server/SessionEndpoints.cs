// Stand-in for the app's backend server: sign-in and registration (api/SessionApi/*, called by SessionClient)
// and the device's push token (Communication/RegisterGCMToken). Every sign-in issues a new random token.
// A registration whose Id names this device's account without e-mail (empty or anonymous) upgrades that account,
// so its credits and files stay.
using System;
using System.Collections.Generic;
using System.Linq;
using Cynelin.Shared.Domain;
using Cynelin.Shared.Domain.DTO.Requests;
using Cynelin.Shared.Domain.DTO.Responses;
using Newtonsoft.Json.Linq;

namespace Cynelin.Server
{
    public static class SessionEndpoints
    {
        public static void Map(Api api)
        {
            var s = api.S;
            api.Post<JToken>("/api/SessionApi/HeatUp", false, (c, u, b) => true);

            api.Post<UserAuthorizationRequest>("/api/SessionApi/RegisterUser", false, (c, u, r) =>
            {
                if (r == null || string.IsNullOrWhiteSpace(r.Email) || !r.Email.Contains('@') || string.IsNullOrEmpty(r.Password)
                    || s.ByEmail(r.Email) != null)
                    return new UserRegistrationResponse { Result = RegistrationResult.Error, Email = r?.Email };
                var a = s.WithoutEmail(r.Id) ?? s.NewAccount();
                a.Email = r.Email.Trim();
                a.PasswordHash = Account.Hash(r.Password);
                a.Name = string.IsNullOrWhiteSpace(r.Name) ? a.Name : r.Name.Trim();
                return Registered(s, a, r);
            });

            api.Post<UserSocialNetworkAuthorizationRequest>("/api/SessionApi/RegisterUserUsingSocialProvider", false, (c, u, r) =>
            {
                if (r == null || string.IsNullOrWhiteSpace(r.Email) || !r.Email.Contains('@'))
                    return new UserRegistrationResponse { Result = RegistrationResult.Error, Email = r?.Email };
                var a = s.ByEmail(r.Email) ?? s.WithoutEmail(r.Id) ?? s.NewAccount();
                a.Email ??= r.Email.Trim();
                a.Name = string.IsNullOrWhiteSpace(a.Name) ? r.Name : a.Name;
                a.PhotoUrl = string.IsNullOrWhiteSpace(a.PhotoUrl) ? r.PhotoUrl : a.PhotoUrl;
                a.Title = string.IsNullOrWhiteSpace(a.Title) ? r.Title : a.Title;
                a.Provider = r.LoginProvider;
                a.ProviderUid = r.UId;
                return Registered(s, a, r);
            });

            api.Post<UserAuthorizationRequest>("/api/SessionApi/AuthorizeUser", false, (c, u, r) =>
            {
                var a = s.ByEmail(r?.Email);
                if (a == null || a.PasswordHash == null || a.PasswordHash != Account.Hash(r.Password))
                    return new UserAuthorizationResponse { Result = AuthorizationResult.IncorrectCredentials, Email = r?.Email };
                return Authorized(s, a, r, s.IssueToken(a));
            });

            // An unknown token is an answer here, not a 401: the app then marks its user signed out.
            api.Post<UserAuthorizationRequest>("/api/SessionApi/AuthorizeUserByToken", false, (c, u, r) =>
                u == null
                    ? new UserAuthorizationResponse { Result = AuthorizationResult.InvalidTokenCredentials }
                    : Authorized(s, u, r, Api.TokenOf(c, r?.Token)),
                r => r.Token);

            api.Post<UserAuthorizationRequest>("/api/SessionApi/AuthorizeUserAsAnonymous", false, (c, u, r) =>
            {
                var a = s.WithoutEmail(r?.Id ?? Guid.Empty) ?? s.NewAccount();
                a.Anonymous = true;
                return Authorized(s, a, r, s.IssueToken(a));
            });

            api.Post<UserAuthorizationRequest>("/api/SessionApi/RegisterEmptyAccount", false, (c, u, r) =>
                Registered(s, s.WithoutEmail(r?.Id ?? Guid.Empty) ?? s.NewAccount(), r));

            // Signs in the registered account last seen with this platform id (the Android id).
            api.Post<UserAuthorizationRequest>("/api/SessionApi/DetectUserByPlatformId", false, (c, u, r) =>
            {
                string platformId = r?.UserPlatformId;
                var a = string.IsNullOrEmpty(platformId) ? null : s.Accounts
                    .Where(x => !x.Deactivated && x.Email != null && x.PlatformIds.ContainsKey(platformId))
                    .OrderByDescending(x => x.PlatformIds[platformId]).FirstOrDefault();
                return a == null
                    ? new UserAuthorizationResponse { Result = AuthorizationResult.IncorrectCredentials }
                    : Authorized(s, a, r, s.IssueToken(a));
            });

            // The body is the bare e-mail as a JSON string.
            api.Post<string>("/api/SessionApi/RequestPasswordRecovery", false, (c, u, email) =>
            {
                var a = s.ByEmail(email);
                if (a == null) return new PasswordRecoveryResponse { Email = email, Result = RenewTokenResult.NonExistingUser };
                s.PasswordRecoveryRequests.Add(a.Email);
                return new PasswordRecoveryResponse { Email = a.Email, Result = RenewTokenResult.PasswordRequestSubmitted };
            });

            // The body is a dictionary: deviceType, deviceToken, appVersion, token (and junk header names).
            api.Post<Dictionary<string, string>>("/Communication/RegisterGCMToken", true, (c, u, d) =>
            {
                string deviceToken = Value(d, "deviceToken");
                if (string.IsNullOrEmpty(deviceToken)) return false;
                u.DeviceTokens.RemoveAll(t => t.DeviceToken == deviceToken);
                u.DeviceTokens.Add(new UserDeviceTokenRequest
                {
                    DeviceToken = deviceToken,
                    DeviceType = Enum.TryParse(Value(d, "deviceType"), out DeviceType type) ? type : DeviceType.Android,
                    AppVersion = Value(d, "appVersion")
                });
                return true;
            }, d => Value(d, "token"));
        }

        private static string Value(Dictionary<string, string> d, string key) =>
            d?.FirstOrDefault(p => string.Equals(p.Key, key, StringComparison.OrdinalIgnoreCase)).Value;

        private static void Seen(Account a, UserAuthorizationRequest r)
        {
            if (!string.IsNullOrEmpty(r?.UserPlatformId)) a.PlatformIds[r.UserPlatformId] = DateTime.UtcNow;
        }

        private static UserRegistrationResponse Registered(ServerState s, Account a, UserAuthorizationRequest r)
        {
            Seen(a, r);
            return new UserRegistrationResponse
            {
                Id = a.Id, Email = a.Email, Token = s.IssueToken(a), Result = RegistrationResult.OperationCompleted,
                Name = a.Name, PhotoUrl = a.PhotoUrl, Title = a.Title, TitleKind = a.TitleKind
            };
        }

        private static UserAuthorizationResponse Authorized(ServerState s, Account a, UserAuthorizationRequest r, string token)
        {
            Seen(a, r);
            return new UserAuthorizationResponse
            {
                Id = a.Id, Email = a.Email, Token = token, Result = AuthorizationResult.AuthorizedSuccessfully,
                UserInfo = a.Profile(), UserLoginStatus = a.LoginStatus
            };
        }
    }
}
