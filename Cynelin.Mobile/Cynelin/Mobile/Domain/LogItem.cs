// Written for the build: one logged error, kept in the local database by Logger.
using System;
using BelneVik.Mobile.Domain;
using SQLite;

namespace Cynelin.Mobile.Domain
{
    [Table("LogItem")]
    public class LogItem : IDomainEntity<long>
    {
        public LogItem()
        {
        }

        /// <summary>
        /// Logger saves with InsertOrReplace, which writes the key as it is, so each new item gets its
        /// own key from the clock instead of 0.
        /// </summary>
        public LogItem(string message, string additionalInfo)
        {
            Id = DateTime.UtcNow.Ticks;
            Message = message;
            AdditionalInfo = additionalInfo;
        }

        [PrimaryKey, AutoIncrement]
        public long Id { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime UpdatedOn { get; set; }
        public string Message { get; set; }
        public string AdditionalInfo { get; set; }
    }
}
