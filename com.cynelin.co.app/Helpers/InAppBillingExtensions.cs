/*
 * Extension methods that read the ISO 8601 period strings in a product's AndroidExtras. The
 * day-count methods accept only three-day and one-week periods and throw on anything else. The
 * expiration methods add the trial or subscription period to the purchase's TransactionDateUtc.
 * They first parse the period with XmlConvert and, when that throws, fall back to a fixed table
 * that also covers months and years.
 */
using System;
using System.Xml;
using Plugin.InAppBilling;

namespace com.cynelin.co.app.Helpers
{
    public static class InAppBillingExtensions
    {
        public static int GetTrialDaysLength(this InAppBillingProduct inAppBillingProduct)
        {
            var period = inAppBillingProduct.AndroidExtras.FreeTrialPeriod;
            switch (period)
            {
                // Only these two period strings are known, and P7D and P1W both mean seven days.
                case "P3D":
                    return 3;
                case "P7D":
                case "P1W":
                    return 7;
                default:
                    // Any other period, including monthly ones and null, throws.
                    throw new Exception("Cannot parse length of subscription: " + period);
            }
        }
        /// <summary>
        /// This applies the same rule as GetTrialDaysLength to the subscription period.
        /// </summary>
        public static int GetSubscriptionDaysLength(this InAppBillingProduct inAppBillingProduct)
        {
            var period = inAppBillingProduct.AndroidExtras.SubscriptionPeriod;
            switch (period)
            {
                case "P3D":
                    return 3;
                case "P7D":
                case "P1W":
                    return 7;
                default:
                    throw new Exception("Cannot parse length of subscription: " + period);
            }
        }
        public static DateTime GetTrialExpirationDate(this InAppBillingPurchase inAppBillingPurchase, InAppBillingProduct inAppBillingProduct)
        {
            var period = inAppBillingProduct.AndroidExtras.FreeTrialPeriod;
            var transactionDateUtc = inAppBillingPurchase.TransactionDateUtc;
            try
            {
                // XmlConvert parses the period as an XML Schema duration, so "P3D" gives three
                // days, which are added to the transaction time.
                var span = XmlConvert.ToTimeSpan(period);
                return transactionDateUtc.Add(span);
            }
            catch (Exception e)
            {
                // A parse failure is dropped here, and the fixed table below decides instead.
                e.ToString();                
            }
            return GetExpirationDate(period, transactionDateUtc);
        }

        /// <summary>
        /// This follows the same flow as GetTrialExpirationDate, using the subscription period.
        /// </summary>
        public static DateTime GetSubscriptionExpirationDate(this InAppBillingPurchase inAppBillingPurchase, InAppBillingProduct inAppBillingProduct)
        {
            var period = inAppBillingProduct.AndroidExtras.SubscriptionPeriod;
            var transactionDateUtc = inAppBillingPurchase.TransactionDateUtc;
            try
            {
                var span = XmlConvert.ToTimeSpan(period);
                return transactionDateUtc.Add(span);
            }
            catch (Exception e)
            {
                e.ToString();
            }
            return GetExpirationDate(period, transactionDateUtc);
        }

        /// <summary>
        /// In this fallback table, months and years use calendar arithmetic, so a P1M purchase made
        /// on 31 January expires on the last day of February. Unlisted periods throw.
        /// </summary>
        private static DateTime GetExpirationDate(string period, DateTime transactionDateUtc)
        {
            switch (period)
            {
                case "P3D":
                    return transactionDateUtc.AddDays(3);
                case "P7D":
                case "P1W":
                    return transactionDateUtc.AddDays(7);
                case "P1M":
                    return transactionDateUtc.AddMonths(1);
                case "P3M":
                    return transactionDateUtc.AddMonths(3);
                case "P6M":
                    return transactionDateUtc.AddMonths(6);
                case "P1Y":
                    return transactionDateUtc.AddYears(1);
                default:
                    throw new Exception("Cannot parse length of subscription: " + period);
            }
        }
    }

}
