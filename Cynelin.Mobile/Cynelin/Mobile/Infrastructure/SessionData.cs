/*
 * Process-wide nullable flags for showing ads; null means not yet set.
 */
namespace Cynelin.Mobile.Infrastructure
{
    public static class SessionData
    {
        public static bool? ShouldShowAdd { get; set; }
        public static bool? AdsEnabled { get; set; }
    }
}
