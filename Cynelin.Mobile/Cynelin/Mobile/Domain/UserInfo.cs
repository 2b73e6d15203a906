/*
 * Maps one user record to the SQLite table UserInfo, keyed by a Guid Id. It carries account,
 * institution, login-status and title fields, with no logic beyond property access.
 */
using System;
using BelneVik.Mobile.Domain;
using SQLite;
using Cynelin.Shared.Domain;

namespace Cynelin.Mobile.Domain
{
    [Table("UserInfo")]
    public class UserInfo : IDomainEntity<Guid>
    {
        [PrimaryKey]
        public Guid Id { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime UpdatedOn { get; set; }
        public string Email { get; set; }
        public string Token { get; set; }
        public bool IsMe { get; set; }
        public string USN { get; set; }
        public string InstitutionName { get; set; }
        public LoginStatus LoginStatus { get; set; }
        public string Name { get; set; }
        public string Title { get; set; }

        /// <summary>
        /// Plain backing field for PhotoUrl. Its accessors read and write it with no checks, so
        /// null or any string passes straight through.
        /// </summary>
        private string _photoUrl;
        public string PhotoUrl
        {
            get => _photoUrl;
            set => _photoUrl = value;
        }
        public Guid SettingsId { get; set; }
        public int ChecksLeft { get; set; }
        public TitleKind TitleKind { get; set; }
        public bool ShowEducationInfoInReport { get; set; }
    }
}
