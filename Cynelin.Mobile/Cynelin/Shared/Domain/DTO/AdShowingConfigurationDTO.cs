namespace Cynelin.Shared.Domain.DTO
{
    /// <summary>
    /// Shows if ads is enabled OR if it need to show AD for particular user.
    /// </summary>
    public class AdShowingConfigurationDTO
    {
        /// <summary>
        /// Global switch for ads, kept separate from the per-user decision below.
        /// </summary>
        public bool AdsEnabled { get; set; }

        /// <summary>
        /// Per-user decision for the current user, sent alongside the global switch.
        /// </summary>
        public bool ShowAdForCurrentUser { get; set; }

        public AdShowingConfigurationDTO() { }

        public AdShowingConfigurationDTO(bool adsEnabled, bool showAdForCurrentUser)
        {
            AdsEnabled = adsEnabled;
            ShowAdForCurrentUser = showAdForCurrentUser;
        }
    }
}
