/*
 * Base row for daily statistics, holding the date the row describes.
 */
using System;

namespace Cynelin.Shared.Domain.DTO.Statistics
{
    public class DailyPerformanceDTO
    {
        public DateTime Date { get; set; }
    }
}
