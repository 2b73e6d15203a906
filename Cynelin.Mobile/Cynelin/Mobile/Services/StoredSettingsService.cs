/*
 * Persists whether onboarding has been shown, using the cross-platform settings store under one
 * key. It reads false until set.
 */
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace Cynelin.Mobile.Services
{
    public static class StoredSettingsService
    {
        /// <summary>
        /// Resolved on every access rather than cached in a field.
        /// </summary>
        private static ISettings AppSettings => CrossSettings.Current;

        private const string OnBoardingDisplayedName = "OnBoardingDisplayed";
        private static readonly bool OnBoardingDisplayedDefault = false;

        public static bool OnBoardingDisplayed
        {
            get => AppSettings.GetValueOrDefault(OnBoardingDisplayedName, OnBoardingDisplayedDefault);
            set => AppSettings.AddOrUpdateValue(OnBoardingDisplayedName, value);
        }
    }
}
