/*
 * Buyer statistics for charts. Each BuyerInfo pairs a user's id, email and name with a count, and
 * a separate total counts the buyers with more than one.
 */
using Cynelin.Shared.Domain.DTO.Statistics;
using System;
using System.Collections.Generic;

namespace Cynelin.Shared.Domain.DTO.Responses
{
    public class DataVisualizationBuyersStatisticsResponse
    {
        public IEnumerable<BuyerInfo> Items { get; set; }

        public int TotalBuyersWithMoreThanOne { get; set; }
    }

    public class BuyerInfo
    {
        public System.Guid Id { get; set; }
        public string Email { get; set; }

        public string Name { get; set; }

        public int Count { get; set; }
    }
}
