// Written for the build: the app's interface language, kept in its shared preferences.
using Android.Content;
using Android.Content.Res;
using Java.Util;

namespace com.cynelin.co.app.AndroidServices
{
    public class LocaleManager
    {
        private const string PreferencesName = "locale_settings";
        private const string LanguageKey = "language";

        private readonly ISharedPreferences _preferences;

        public LocaleManager(Context context)
        {
            _preferences = context.GetSharedPreferences(PreferencesName, FileCreationMode.Private);
        }

        /// <summary>
        /// Returns a context whose configuration carries the saved language.
        /// </summary>
        public Context setLocale(Context context)
        {
            return UpdateResources(context, getLanguage());
        }

        public Context setNewLocale(Context context, string language)
        {
            _preferences.Edit().PutString(LanguageKey, language).Commit();
            return UpdateResources(context, language);
        }

        /// <summary>
        /// The saved language, or the device language while none was saved.
        /// </summary>
        public string getLanguage()
        {
            return _preferences.GetString(LanguageKey, Locale.Default.Language);
        }

        public Locale GetLocale()
        {
            return new Locale(getLanguage());
        }

        private static Context UpdateResources(Context context, string language)
        {
            var locale = new Locale(language);
            Locale.Default = locale;

            var configuration = new Configuration(context.Resources.Configuration);
            configuration.SetLocale(locale);
            return context.CreateConfigurationContext(configuration);
        }
    }
}
