// Written for the build: the sign-in and registration request, with the fields SessionClient sends.
using System;

namespace Cynelin.Shared.Domain.DTO.Requests
{
    public class UserAuthorizationRequest
    {
        public Guid Id { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public string Name { get; set; }
        public string Token { get; set; }
        public string DeviceId { get; set; }
        public DeviceType DeviceType { get; set; }
        public string DeviceLocale { get; set; }
        public string AppVersion { get; set; }
        public byte[] ReceiptPayload { get; set; }
        public string UserPlatformId { get; set; }
    }
}
