/*
 * Turns a UserFile into a history row. It copies the file's fields and converts the upload time to
 * local time. It also derives a progress value and plagiarism text from the status. The adapter
 * reads Progress, PlagiarismLevel and PlagiarismColor to choose and fill a row layout.
 */
using Android.Graphics;
using Cynelin.Mobile.Domain;
using Cynelin.Shared.Domain;
using System;

namespace com.cynelin.co.app.Adapters.FileAdapters.History
{
    public class HistoryTableItem : TableItem
    {
        private int? _plagiarismLevelValue;

        public HistoryTableItem(UserFile file) : base(TableItemType.Item)
        {
            Id = file.Id;
            Name = file.Name;
            Extension = file.Extension;
            // Local time, so the adapter groups rows by the user's local day.
            UploadDate = file.UploadDate.ToLocalTime();
            _plagiarismLevelValue = file.PlagiarismLevel;
            Status = file.Status;
            Type = file.Type;
            IsUnread = file.IsUnread;
            IsDummyFile = file.IsDummyFile;

            // Statuses not listed, such as Error or UploadFailed, keep Progress at 0 and
            // PlagiarismLevel null.
            switch(file.Status)
            {
                case FileStatus.Uploaded:
                    Progress = 0;
                    break;
                case FileStatus.Pending:
                    Progress = 25;
                    break;
                case FileStatus.Sending:
                    Progress = 55;
                    break;
                case FileStatus.Processing:
                    Progress = 75;
                    break;
                case FileStatus.Complete:
                    Progress = 100;
                    // A level of 37 becomes "37%"; a Complete file with no level gets null, which
                    // the adapter treats like NoReport's empty string.
                    PlagiarismLevel = _plagiarismLevelValue.HasValue ? $"{_plagiarismLevelValue}%" : null;
                    break;
                case FileStatus.NoReport:
                    Progress = 100;
                    PlagiarismLevel = string.Empty;
                    break;

            }
        }

        public Guid Id { get; set; }

        public string RelativePath { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Hides TableItem.Type: code holding a TableItem reads the row kind, and code holding a
        /// HistoryTableItem reads the file type.
        /// </summary>
        public FileType Type { get; set; }

        public string Extension { get; set; }

        public override DateTime UploadDate { get; }

        public string PlagiarismLevel { get; set; }

        public FileStatus Status { get; set; }

        public int Progress { get; set; }

        public bool IsUnread { get; set; }

        public bool IsDummyFile { get; set; }

        public Color PlagiarismColor
        {
            get
            {
                // Black unless Complete; a Complete file with no level also gets black from the
                // helper.
                return Status == FileStatus.Complete ? PlagiarismColorHelper.GetBlendedColor(_plagiarismLevelValue) : Color.Black;
            }
        }
    }
}
