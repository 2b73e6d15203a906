/*
 * String constants pairing the topic paths for completed and failed jobs with matching readable
 * message texts.
 */
namespace Cynelin.Shared.Domain.DTO
{
    public class CommunicationTopics
    {
        public const string JobCompleted = "/topics/JobCompleted";

        public const string JobFailed = "/topics/JobFailed";
    }

    public class CommunicationMessages
    {
        public const string JobCompleted = "Job Completed";

        public const string JobFailed = "Job Failed";
    }
}
