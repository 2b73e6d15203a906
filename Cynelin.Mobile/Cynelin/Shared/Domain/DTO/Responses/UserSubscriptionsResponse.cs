using Cynelin.Shared.Domain.Subscriptions;
using System;
using System.Collections.Generic;

namespace Cynelin.Shared.Domain.DTO.Responses
{
    /// <summary>
    /// Subscription products with the same experiment fields as the package response.
    /// </summary>
    public class UserSubscriptionsResponse
    {
        public IEnumerable<SubscriptionProductInfo> Products { get; set; }
      
        /// <summary>
        /// Version of purchase experiment (if user is in experiment).  
        /// Null if user is not in experiment.
        /// Only available if user has been selected as participant for this experiment
        /// </summary>
        public int? ExperimentVersion { get; set; }

        /// <summary>
        /// Description of purchase experiment (if user is in experiment).  
        /// Null if user is not in experiment.
        /// Description available on European languages only. 
        /// Also it available only of user is in experiment
        /// </summary>
        public string ExperimentTitle { get; set; }
    }
}
