namespace Cynelin.Shared.Domain.DTO
{
    /// <summary>
    /// Base class for feedback (report a problem and complain for results)
    /// </summary>
    public class FeedbackDTO
    {
        /// <summary>
        /// Fields shared by the problem report and the results complaint. Subclasses set
        /// FeedbackType in their constructors.
        /// </summary>
        public string Name { get; set; }

        public string Email { get; set; }

        public string Text { get; set; }

        public FeedbackType FeedbackType { get; set; }

        /// <summary>
        /// Nullable so that feedback can be sent without a device.
        /// </summary>
        public DeviceType? DeviceType { get; set; }

        public string Version { get; set; }
    }
}
