/*
 * Number of credits a file costs after its pages are recalculated.
 */
using System;

namespace Cynelin.Shared.Domain.DTO.Responses
{
    public class RecalculateCreditsForPagesResponse
    {
        public Guid FileId { get; set; }

        public int CreditsCount { get; set; }
    }
}
