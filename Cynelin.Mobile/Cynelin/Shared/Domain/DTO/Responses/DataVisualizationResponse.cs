/*
 * Chart series of daily rows, limited to DailyPerformanceDTO types so that every item carries a
 * Date.
 */
using Cynelin.Shared.Domain.DTO.Statistics;
using System.Collections.Generic;

namespace Cynelin.Shared.Domain.DTO.Responses
{
    public class DataVisualizationResponse<T> where T : DailyPerformanceDTO
    {
        public IList<T> Items { get; set; }
    }
}
