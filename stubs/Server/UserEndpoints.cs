// Stand-in for the app's backend server: the account's own data (api/UserInfo/*: settings, profile, avatar,
// deactivation, surveys, invitations, feedback and complaints), the configuration the app asks for
// (api/Configuration/*) and the error log (Error/LogError, a form post from the app's Logger).
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Cynelin.Shared.Domain;
using Cynelin.Shared.Domain.DTO;
using Cynelin.Shared.Domain.DTO.Requests;
using Cynelin.Shared.Domain.DTO.Responses;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace Cynelin.Server
{
    public static class UserEndpoints
    {
        /// <summary>Clients older than this must update (GetMinimumVersion).</summary>
        public const string MinimumVersion = "1.0";

        public static void Map(Api api)
        {
            var s = api.S;
            api.Get("/api/UserInfo/GetUserSettings", true, (c, u, b) => u.Settings);
            api.Post<UserSettingsDTO>("/api/UserInfo/SaveUserSettings", true, (c, u, settings) =>
            {
                if (settings == null) return false;
                u.Settings = settings;
                return true;
            });

            api.Post<UserSaveProfileDTO>("/api/UserInfo/SaveUserProfile", true, (c, u, p) =>
            {
                if (p == null) return new UserProfileUpdateResponse { Status = ResponseStatus.Error, Message = "No profile was sent" };
                string email = string.IsNullOrWhiteSpace(p.Email) ? null : p.Email.Trim();
                var other = s.ByEmail(email);
                if (other != null && other != u)
                    return new UserProfileUpdateResponse { Result = UpdateProfileResult.EmailAlreadyExist, Status = ResponseStatus.Error, Message = "This e-mail belongs to another account" };
                u.Name = p.Name;
                u.Title = p.Title;
                u.TitleKind = p.TitleKind;
                u.USN = p.USN;
                u.InstitutionName = p.InstitutionName;
                u.ShowEducationInfoInReport = p.ShowEducationInfoInReport ?? u.ShowEducationInfoInReport;
                u.Email = email ?? u.Email;
                if (!string.IsNullOrEmpty(p.Password)) u.PasswordHash = Account.Hash(p.Password);
                return new UserProfileUpdateResponse { Result = UpdateProfileResult.Success, Status = ResponseStatus.Success };
            });

            // Avatar: an upload slot (PUT the bytes to UploadUrl), then ChangeAvatar makes it the account's photo.
            api.Post<CreateAvatarChangeRequest>("/api/UserAvatar/CreateAvatarChangeRequest", true, (c, u, r) =>
            {
                string extension = Path.GetExtension(r?.FileName ?? "");
                if (!Regex.IsMatch(extension, @"^\.[A-Za-z0-9]{1,5}$")) extension = ".jpg";
                var avatar = new Avatar { OwnerId = u.Id, RelativePath = $"avatars/{u.Id:N}/{Guid.NewGuid():N}{extension.ToLowerInvariant()}", MimeType = r?.MimeType };
                s.Avatars.Add(avatar);
                return new AvatarChangeResponse { UploadUrl = $"{Api.BaseUrl(c)}/{avatar.RelativePath}", RelativePath = avatar.RelativePath };
            });
            api.App.MapPut("/avatars/{owner}/{name}", async (HttpContext c) =>
            {
                var bytes = await ReadAll(c);
                lock (s.Gate)
                {
                    var avatar = s.Avatars.FirstOrDefault(a => a.RelativePath == c.Request.Path.Value.TrimStart('/'));
                    if (avatar == null) return Results.NotFound();
                    avatar.Bytes = bytes;
                    return Results.Ok();
                }
            });
            api.App.MapGet("/avatars/{owner}/{name}", (HttpContext c) =>
            {
                lock (s.Gate)
                {
                    var avatar = s.Avatars.FirstOrDefault(a => a.RelativePath == c.Request.Path.Value.TrimStart('/') && a.Bytes != null);
                    return avatar == null ? Results.NotFound()
                        : Results.Bytes(avatar.Bytes, avatar.MimeType ?? MimeTypeMap.GetMimeTypeFromFileName(avatar.RelativePath));
                }
            });
            api.Post<AvatarChangeRequest>("/api/UserAvatar/ChangeAvatar", true, (c, u, r) =>
            {
                var avatar = s.Avatars.FirstOrDefault(a => a.OwnerId == u.Id && a.RelativePath == r?.RelativePath && a.Bytes != null);
                if (avatar == null) return Results.BadRequest();
                u.PhotoUrl = $"{Api.BaseUrl(c)}/{avatar.RelativePath}";
                return u.PhotoUrl;
            });

            api.Post<JToken>("/api/UserInfo/DeactivateUser", true, (c, u, b) =>
            {
                u.Deactivated = true;
                foreach (var token in s.Tokens.Where(t => t.Value == u).Select(t => t.Key).ToList()) s.Tokens.Remove(token);
                return true;
            });

            // Each survey is offered until the account has answered it.
            api.Post<SurveysPermitRequest>("/api/UserInfo/PermitSurveys", true, (c, u, r) => new SurveysPermitResponse
            {
                AllowedSurveys = (r?.AvailableSurveys ?? Enum.GetValues<SurveyType>()).Where(t => !u.SurveyAnswers.ContainsKey(t)).Distinct().ToList()
            });
            api.Post<SaveSurveysAnswerRequest>("/api/UserInfo/SaveSurveysAnswer", true, (c, u, r) =>
            {
                if (r == null) return Results.BadRequest();
                if (u.SurveyAnswers.ContainsKey(r.SurveyType))
                    return new SaveSurveysAnswerResponse { SurveyType = r.SurveyType, RewardStatus = RewardResponseStatus.AlreadySet, Result = false };
                var answers = r.Answers ?? new SurveyAnswerItem[0];
                u.SurveyAnswers[r.SurveyType] = answers;
                int reward = Credits.SurveyAnswerReward * answers.Count(a => a.Reward);
                if (reward > 0) Credits.Grant(u, BillingPackageType.Reward, reward, null, $"Survey {r.SurveyType}", null);
                return new SaveSurveysAnswerResponse { SurveyType = r.SurveyType, RewardStatus = RewardResponseStatus.Saved, Result = true };
            });

            api.Get("/api/UserInfo/GetUserInvitationsInfo", true, (c, u, b) =>
                new UserInvitationsInfo { InvitationsAccepted = u.InvitationsAccepted, RewardSize = Credits.InvitationReward });

            api.Post<UserFeedbackDTO>("/api/UserInfo/SendFeedback", true, (c, u, f) => Keep(s, u, f));
            api.Post<UserResultsComplainDTO>("/api/UserInfo/SendComplain", true, (c, u, f) => Keep(s, u, f));

            api.Get("/api/Configuration/GetMinimumVersion", false, (c, u, b) =>
            {
                var sent = Regex.Match(Api.Query(c, "deviceVersionString") ?? "", @"^\d+(\.\d+){0,3}");
                bool old = sent.Success && new Version(sent.Value.Contains('.') ? sent.Value : sent.Value + ".0") < new Version(MinimumVersion);
                return new MinimumVersionInfoResponse { NeedsUpdate = old, MinimumRequiredVersion = MinimumVersion };
            });
            api.Get("/api/Configuration/GetAdShowingConfiguration", false, (c, u, b) => new AdShowingConfigurationDTO(false, false));
            api.Get("/api/Configuration/GetInviteFriendUrl", true, (c, u, b) =>
                $"https://play.google.com/store/apps/details?id=com.cynelin.co.app&referrer=invited_by%3D{u.Id:N}");
            api.Get("/api/Configuration/GetRewardAnswerCreditsSize", false, (c, u, b) => Credits.SurveyAnswerReward);

            api.App.MapPost("/Error/LogError", async (HttpContext c) =>
            {
                var form = c.Request.HasFormContentType ? await c.Request.ReadFormAsync() : null;
                string Field(string key) => form == null ? null : form[key].ToString();
                lock (s.Gate)
                {
                    s.ErrorLog.Add(new ErrorSubmitRequest
                    {
                        Error = Field("error"), StackTrace = Field("stackTrace"), AdditionalInfo = Field("additionalInfo"),
                        DeviceType = Enum.TryParse(Field("deviceType"), out DeviceType type) ? type : (DeviceType?)null
                    });
                }
                return Api.Json(true);
            });
        }

        private static bool Keep(ServerState s, Account u, FeedbackDTO item)
        {
            if (item == null) return false;
            s.Feedback.Add(new KeptFeedback { AccountId = u.Id, Date = DateTime.UtcNow, Item = item });
            return true;
        }

        public static async Task<byte[]> ReadAll(HttpContext c)
        {
            var memory = new MemoryStream();
            await c.Request.Body.CopyToAsync(memory);
            return memory.ToArray();
        }
    }
}
