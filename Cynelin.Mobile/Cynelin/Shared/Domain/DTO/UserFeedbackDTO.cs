/*
 * Feedback that reports a problem; the full constructor fills the FeedbackDTO fields plus an extra
 * Subject.
 */
using System;

namespace Cynelin.Shared.Domain.DTO
{
    public class UserFeedbackDTO : FeedbackDTO
    {
        public UserFeedbackDTO()
        {
        }

        public UserFeedbackDTO(string name, string email, string subject, string text, string version, DeviceType deviceType)
        {
            Name = name;
            Email = email;
            Text = text;
            Subject = subject;
            Version = version;
            // The full constructor fixes this to ReportProblem, while the parameterless one leaves
            // it at the enum default.
            FeedbackType = FeedbackType.ReportProblem;
            DeviceType = deviceType;
        }

        public string Subject { get; set; }
    }
}
