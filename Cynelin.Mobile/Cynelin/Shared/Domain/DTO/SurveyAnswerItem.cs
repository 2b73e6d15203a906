/*
 * One survey question with its answer and a reward flag.
 */
namespace Cynelin.Shared.Domain.DTO
{
    public class SurveyAnswerItem
    {
        public string Question { get; set; }

        public string Answer { get; set; }

        public bool Reward { get; set; }
    }
}
