/*
 * Complaint about check results. It reuses the FeedbackDTO fields and adds the file in question, a
 * percentage selection and a flag allowing the file to be viewed.
 */
using System;

namespace Cynelin.Shared.Domain.DTO
{
    public class UserResultsComplainDTO : FeedbackDTO
    {
        /// <summary>
        /// This is the only constructor, so every instance must be given all of these values. It
        /// sets FeedbackType to ComplainResults, and the file id may be null.
        /// </summary>
        public UserResultsComplainDTO(string name, string email, string text, string version, Guid? complainFileId, 
            DeviceType deviceType, string percentageSelection, bool allowCynelinViewFile)
        {
            Name = name;
            Email = email;
            Text = text;
            Version = version;
            FeedbackType = FeedbackType.ComplainResults;
            ComplainFileId = complainFileId;
            DeviceType = deviceType;
            PercentageSelection = percentageSelection;
            AllowCynelinViewFile = allowCynelinViewFile;
        }

        public Guid? ComplainFileId { get; set; }

        public string PercentageSelection { get; set; }

        public bool AllowCynelinViewFile { get; set; }
    }
}
