// Stand-in for the app's backend server: credits, the store's products, purchases, subscriptions and refunds.
//
// The credit rules:
// - A new account (registered, anonymous, empty or social) starts with 10 free credits.
// - A check costs 1 credit per started 100 words of the text it checks, at least 1 credit (so 1–100 words: 1,
//   101–200: 2, …). With "ignore text in quotes" the quoted words are neither counted nor compared.
//   A document's cost covers only the pages it checks (pages of Settings.DocumentSplitSymbolsCount characters).
//   An image costs 1 credit. A check that ends without a report (an image: there is no text reader here; a URL
//   that cannot be fetched) gives its credits back.
//   A URL costs 1 credit at the start; once the page is fetched the rest of its cost is charged from what is left,
//   and when too little is left only the words paid for (the first credits × 100) are checked.
// - FileProcessingRequest.CreditsLimit caps what one check may charge: past it only the first limit × 100 words
//   are checked.
// - Credits left = CreditsAllowed (all credits granted, less refunded purchases) − CreditsUsed, never below 0.
//   Start with enough credits → Success and charged; fewer but some → NotEnoughCreditsToProcessWholeFile (the file
//   waits as PaymentRequired; ProcessJobForAvailableCredits then checks the first (credits left × 100) words);
//   none → PaymentRequired.
// - A purchase grants its package's credits, a subscription purchase the subscription's credits (each order
//   once); a refund takes the purchase's credits back; a survey's first answers grant RewardSize credits per
//   rewarded answer.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Cynelin.Shared.Domain;
using Cynelin.Shared.Domain.DTO;
using Cynelin.Shared.Domain.DTO.Responses;
using Cynelin.Shared.Domain.Subscriptions;

namespace Cynelin.Server
{
    public static class Credits
    {
        public const int FreeCredits = 10;
        public const int WordsPerCredit = 100;
        /// <summary>Credits per rewarded survey answer (GetRewardAnswerCreditsSize).</summary>
        public const int SurveyAnswerReward = 3;
        /// <summary>Credits an accepted invitation would give (GetUserInvitationsInfo.RewardSize).</summary>
        public const int InvitationReward = 5;

        public static int ForWords(int words) => Math.Max(1, (words + WordsPerCredit - 1) / WordsPerCredit);

        public static Grant Grant(Account a, BillingPackageType type, int credits, string productId, string name, string orderId)
        {
            var grant = new Grant
            {
                Package = new BillingPackageDTO
                {
                    Id = Guid.NewGuid(), Type = type, Status = BillingPackageStatus.Active, CreditsAllowed = credits,
                    ProductId = productId, PackageName = name
                },
                OrderId = orderId,
                Date = DateTime.UtcNow
            };
            a.Grants.Add(grant);
            if (type == BillingPackageType.Purchase) a.LastPurchase = grant.Date;
            return grant;
        }

        public static void Map(Api api)
        {
            var s = api.S;
            api.Get("/api/UserInfo/GetUserBillingInfo", true, (c, u, b) =>
                new UserBillingInfoDTO { PurchaseDate = u.LastPurchase, CreditsAllowed = u.CreditsAllowed, CreditsUsed = u.CreditsUsed });

            api.Get("/api/UserPackage/GetProductsForUser", true, (c, u, b) => new UserPackagesResponse
            {
                Products = s.Store.Packages.Select(p => new ProductInfo { ProductId = p.ProductId, PackageSize = p.Credits, Order = p.Order }).ToList()
            });

            api.Get("/api/UserSubscription/GetSubscriptionsForUser", true, (c, u, b) => new UserSubscriptionsResponse
            {
                Products = s.Store.Subscriptions.Select(p => new SubscriptionProductInfo
                {
                    ProductId = p.ProductId, PackageSize = p.Credits, Order = p.Order, HasTrial = p.TrialPeriod != null, IsAlternative = p.IsAlternative
                }).ToList()
            });

            // Unknown product → JSON null, which the client reads as "not credited".
            api.Post<PurchaseProductInfo>("/api/UserInfo/PurchaseProductWithPackageInfo", true, (c, u, p) =>
            {
                var product = s.Store.Packages.FirstOrDefault(x => x.ProductId == p?.ProductId);
                if (product == null) return null;
                var known = string.IsNullOrEmpty(p.OrderId) ? null : u.Grants.FirstOrDefault(g => g.OrderId == p.OrderId);
                return (known ?? Grant(u, BillingPackageType.Purchase, product.Credits, product.ProductId, p.PackageName, p.OrderId)).Package;
            });

            api.Post<PurchaseProductInfo>("/api/UserInfo/RefundPurchase", true, (c, u, p) =>
            {
                var grant = u.Grants.FirstOrDefault(g => g.Package.Status == BillingPackageStatus.Active && g.Package.Type == BillingPackageType.Purchase
                    && (string.IsNullOrEmpty(p?.OrderId) ? g.Package.ProductId == p?.ProductId : g.OrderId == p.OrderId));
                if (grant == null) return false;
                grant.Package.Status = BillingPackageStatus.Refunded;
                return true;
            });

            api.Post<PurchaseSubscriptionInfo>("/api/Subscriptions/PurchaseSubscription", true, (c, u, p) =>
            {
                var product = s.Store.Subscriptions.FirstOrDefault(x => x.ProductId == p?.ProductId);
                if (product == null) return false;
                if (!string.IsNullOrEmpty(p.OrderId) && u.Subscriptions.Any(x => x.OrderId == p.OrderId)) return true;
                var start = p.PurchaseTime == default ? DateTime.UtcNow : p.PurchaseTime;
                u.Subscriptions.Add(new SubscriptionInfoDTO
                {
                    OrderId = p.OrderId, SubscriptionId = product.ProductId, PurchaseDate = start,
                    ExpirationDate = p.ExpirationDate > start ? p.ExpirationDate : AddPeriod(start, product.Period),
                    CreditsInTrialStatus = product.Credits, CreditsInPromotionStatus = product.Credits, CreditsInActiveStatus = product.Credits,
                    IsInTrial = p.IsInTrial, IsInIntroductoryOffer = p.IsInIntroOfferPeriod, DeviceType = p.DeviceType, PurchaseToken = p.PurchaseToken
                });
                Grant(u, BillingPackageType.Purchase, product.Credits, product.ProductId, p.PackageName, p.OrderId);
                return true;
            });

            api.Get("/api/Subscriptions/GetAllKnownSubscriptions", true, (c, u, b) =>
                new GenericListResponse<SubscriptionInfoDTO> { Items = u.Subscriptions.ToList() });

            api.Get("/api/Subscriptions/GetUserActiveSubscription", true, (c, u, b) => new SubscriptionInfoResponse
            {
                SubscriptionInfo = u.Subscriptions.Where(x => x.ExpirationDate > DateTime.UtcNow).OrderByDescending(x => x.PurchaseDate).FirstOrDefault()
            });

            // The body is the bare order id as a JSON string.
            api.Post<string>("/api/Subscriptions/AcknowledgeSubscription", true, (c, u, orderId) =>
                u.Subscriptions.Any(x => x.OrderId == orderId) && (u.AcknowledgedOrders.Add(orderId) || true));
        }

        /// <summary>An ISO 8601 period of one unit (P7D, P1W, P1M, P1Y) after a date; anything else is a month.</summary>
        public static DateTime AddPeriod(DateTime start, string period)
        {
            var m = Regex.Match(period ?? "", @"^P(\d+)([DWMY])$");
            if (!m.Success) return start.AddMonths(1);
            int n = int.Parse(m.Groups[1].Value);
            switch (m.Groups[2].Value)
            {
                case "D": return start.AddDays(n);
                case "W": return start.AddDays(7 * n);
                case "Y": return start.AddYears(n);
                default: return start.AddMonths(n);
            }
        }
    }
}
