/*
 * Maps one file record to the SQLite table UserFile through sqlite-net attributes, keyed by a Guid
 * Id. Implementing IDomainEntity<Guid> gives it the shared key and timestamp members. It holds
 * data only, with no behavior of its own.
 */
using System;
using System.Collections.Generic;
using BelneVik.Mobile.Domain;
using SQLite;
using SQLiteNetExtensions.Attributes;
using Cynelin.Shared.Domain;

namespace Cynelin.Mobile.Domain
{
    [Table("UserFile")]
    public class UserFile : IDomainEntity<Guid>
    {
        [PrimaryKey]
        public Guid Id { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime UpdatedOn { get; set; }
        public string Name { get; set; }
        public FileType Type { get; set; }
        public string Extension { get; set; }
        public DateTime UploadDate { get; set; }
        public int? PlagiarismLevel { get; set; }
        public Guid OwnerId { get; set; }
        public string FileTextContent { get; set; }
        public bool IsUnread { get; set; }
        public FileStatus Status { get; set; }
        public Guid JobId { get; set; }
        public string PlagiarismResults { get; set; }
        public int CreditsUsed { get; set; }
        public string Url { get; set; }
        public DateTime DeletedOn { get; set; }
        public bool IsBeingDeleted { get; set; }
        /// <summary>
        /// SQLiteNetExtensions' TextBlob keeps the page-number collection as serialized text,
        /// because a plain sqlite-net column cannot hold an IEnumerable&lt;int&gt;.
        /// </summary>
        [TextBlob("selectedPages")]
        public IEnumerable<int> SelectedPages { get; set; }
        public bool IsDummyFile { get; set; }
        public double? AIGeneratedProbability { get; set; }
    }
}
