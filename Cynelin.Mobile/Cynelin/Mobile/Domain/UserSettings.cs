/*
 * Maps a settings record to the SQLite table UserSettings. Field initializers give each new
 * instance a fresh Guid key, English's NativeName as DefaultLanguage and
 * TargetDocumentFormat.PDFWitSentenceView as the document format. Values loaded from the database
 * replace these defaults through the setters.
 */
using SQLite;
using System;
using System.ComponentModel;
using Cynelin.Shared.Domain;
using BelneVik.Mobile.Domain;

namespace Cynelin.Mobile.Domain
{
    [Table("UserSettings")]
    public class UserSettings : IDomainEntity<Guid>
    {
        private string _defaultLanguage = DocumentLanguages.English.NativeName;
        private TargetDocumentFormat _defaultDocumentFormat = TargetDocumentFormat.PDFWitSentenceView;
        private Guid _id = Guid.NewGuid();

        [PrimaryKey]
        public Guid Id
        {
            get => _id;
            set => _id = value;
        }
        public DateTime CreatedOn { get; set; }
        public DateTime UpdatedOn { get; set; }
        public string DefaultLanguage
        {
            get => _defaultLanguage;
            set => _defaultLanguage = value;
        }

        /// <summary>
        /// Obsolete makes the compiler warn at each use, but sqlite-net still maps the property to
        /// a column, and it keeps its initialized default.
        /// </summary>
        [Obsolete]
        public TargetDocumentFormat DefaultDocumentFormat
        {
            get => _defaultDocumentFormat;
            set => _defaultDocumentFormat = value;
        }
        public bool AllowPushNotifications { get; set; }
        public bool ShowEducationInfoInReport { get; set; }
        public bool SendReportToEmail { get; set; }
        public bool SendMeNews { get; set; }
        public bool DefaultIgnoreTextInQuotes { get; set; }
        /// <summary>
        /// DefaultValueAttribute is only metadata and assigns nothing, so UserCulture on a new
        /// instance is null until it is set.
        /// </summary>
        [DefaultValue("en")]
        public string UserCulture { get; set; }
    }
}
