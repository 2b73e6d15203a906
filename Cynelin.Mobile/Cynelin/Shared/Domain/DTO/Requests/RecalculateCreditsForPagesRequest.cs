/*
 * Carries a file id, a list of its page numbers and a quoted-text flag; PageNumbers starts null.
 */
using System;
using System.Collections.Generic;

namespace Cynelin.Shared.Domain.DTO.Requests
{
    public class RecalculateCreditsForPagesRequest
    {
        public Guid FileId { get; set; }
        public IList<int> PageNumbers { get; set; }
        public bool IgnoreTextInQuotes { get; set; }
    }
}
