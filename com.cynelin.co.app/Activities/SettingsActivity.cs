/*
 * Shows and edits the signed-in user's settings: notification and report checkboxes, a
 * quote-handling option, a document language and a UI language. Each language is picked from an
 * autocomplete selector backed by a LanguagesListAdapter. Settings are fetched from IUserService
 * after every resume and copied into the controls, and the _initialized flag keeps the handlers
 * and saving idle until that load has returned settings. Picking a different UI language switches
 * the app locale and saves at once, while other edits are compared and saved when the screen
 * finishes. Account deletion goes through a confirmation and then sends the user to login.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.cynelin.co.app.AndroidServices;
using com.cynelin.co.app.CustomControls;
using com.cynelin.co.app.Adapters;
using Cynelin.Mobile.Business;
using Cynelin.Mobile.Business.Helpers;
using Cynelin.Mobile.Business.Interfaces;
using Cynelin.Mobile.Domain;
using Cynelin.Shared.Domain;
using System.Linq;
using Android.Content;
using System.Threading.Tasks;
using BelneVik.Mobile.Infrastructure;
using Cynelin.Mobile.Business.Interfaces.PlatformSpecific;
using com.cynelin.co.app.Helpers.Validation;

namespace com.cynelin.co.app.Activities
{
    [Activity(Label = "@string/navSettings", Theme = "@style/XScan.Settings", ScreenOrientation = ScreenOrientation.SensorPortrait)]
    public class SettingsActivity : BaseAppCompatActivity
    {
        private ClearableAutoCompleteTextView _spTextLanguage;
        private ClearableAutoCompleteTextView _spUILanguage;
        private CheckBox _cbReportToEmail, _cbAllowPushNotifications, _swSettingsSendMeNews, _cbIgnoreTextInQuotes;
        private LanguagesListAdapter _languagesAdapter;
        private ArrayAdapter<string> _formatsADapter;
        private Button _btnDeleteAccount;
        /// <summary>
        /// False until a load has returned settings; it gates both SaveUserSettings and the UI
        /// language click handler.
        /// </summary>
        private bool _initialized;
        /// <summary>
        /// Resolved from the container when the activity instance is constructed, before OnCreate
        /// runs.
        /// </summary>
        private IUserService _userService = GlobalContext.Container.Resolve<IUserService>();

        /// <summary>
        /// Holds the last loaded settings and is updated in place by SaveUserSettings, so Finish
        /// compares the controls against the most recently saved values.
        /// </summary>
        private UserSettings _userSettings = null;
        private List<LanguageInfo> _documentLanguages;
        private LanguagesListAdapter _uiLanguagesAdapter;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_settings);
            SetSupportToolbar();
            _cbReportToEmail = FindViewById<CheckBox>(Resource.Id.cbSettingsSendReportToEmail);
            _cbAllowPushNotifications = FindViewById<CheckBox>(Resource.Id.cbSettingsAllowPushNotifications);
            _swSettingsSendMeNews = FindViewById<CheckBox>(Resource.Id.swSettingsSendMeNews);
            _cbIgnoreTextInQuotes = FindViewById<CheckBox>(Resource.Id.etSettingsIgnoreTextInQuotes);
            _spTextLanguage = FindViewById<ClearableAutoCompleteTextView>(Resource.Id.spSettingsTextLanguage);
            _spUILanguage = FindViewById<ClearableAutoCompleteTextView>(Resource.Id.spSettingsUILanguage);

            // Document languages are sorted by English name, and this same list is what IsValid
            // checks the text language selector against.
            _documentLanguages = DocumentLanguages.SupportedLanguages.Select(l => new LanguageInfo(l.TwoSymbolKey, l.NativeName, l.EnglishName)).OrderBy(s => s.EnglishName).ToList();
            _languagesAdapter = new LanguagesListAdapter(_documentLanguages, this);

            // UI languages keep the order of SupportedUILanguages.Languages.
            _uiLanguagesAdapter = new LanguagesListAdapter(SupportedUILanguages.Languages, this);          
            _btnDeleteAccount = FindViewById<Button>(Resource.Id.btnSettingsDeleteAccount);

            _spUILanguage.Adapter = _uiLanguagesAdapter;
            _spTextLanguage.Adapter = _languagesAdapter;

            // CurrentUser is read without a null check, so a session user must exist when this
            // screen is created. Only a LoggedIn user can change the report-to-email and news
            // options.
            var userInfo = SessionService.CurrentUser;
            _cbReportToEmail.Enabled = userInfo.LoginStatus == LoginStatus.LoggedIn;
            _swSettingsSendMeNews.Enabled = userInfo.LoginStatus == LoginStatus.LoggedIn;

            // Validation runs after focus moves into or out of either language selector.
            _spTextLanguage.FocusChange += spinner_FocusChange;
            _spUILanguage.FocusChange += spinner_FocusChange;
            _btnDeleteAccount.Click += (s, args) => DeleteAccount();
            // Only an item click in the UI language dropdown triggers the immediate locale switch
            // and save.
            _spUILanguage.ItemClick += _spUILanguage_ItemSelected;
        }

        /// <summary>
        /// Runs after every resume, so settings are fetched again and the controls are overwritten
        /// each time the screen returns. Being async void, it does not hold up the resume.
        /// </summary>
        protected async override void OnPostResume()
        {
            base.OnPostResume();
            try
            {
                this.ShowLoadingMessage();

                _userSettings = await _userService.GetUserSettings();
                if (_userSettings != null)
                {
                    _cbAllowPushNotifications.Checked = _userSettings.AllowPushNotifications;
                    _cbReportToEmail.Checked = _userSettings.SendReportToEmail;
                    _cbIgnoreTextInQuotes.Checked = _userSettings.DefaultIgnoreTextInQuotes;

                    // The news box is disabled unless the user is LoggedIn, but it always shows the
                    // stored value, so closing the screen does not see a change there.
                    _swSettingsSendMeNews.Checked = _userSettings.SendMeNews;

                    // The stored culture is a two-letter code and the stored document language an
                    // English name, the same forms SaveUserSettings writes. Each is looked up in
                    // its own adapter, and the matching entry is shown.
                    var uiLanguage = _uiLanguagesAdapter.GetPosition(_userSettings.UserCulture);
                    _spUILanguage.SetSelectedLanguage(_uiLanguagesAdapter[uiLanguage]);

                    var userLanguage = _languagesAdapter.GetPosition(_userSettings.DefaultLanguage);
                    _spTextLanguage.SetSelectedLanguage(_languagesAdapter[userLanguage]);
                }
            }
            catch (Exception ex)
            {
                // A failed load is logged and leaves _userSettings as it was, so on a first visit
                // the flag stays false and closing saves nothing.
                _logger.Value.LogException(ex, true);
            }
            finally
            {
                this.HideLoadingMessage();
            }

            // Set only after a load that returned settings, so the item-click and save handlers
            // ignore events fired while the saved values are being put into the controls, and never
            // run without settings.
            _initialized = _userSettings != null;
        }

        /// <summary>
        /// Does nothing until initialized. Otherwise it copies every control into the loaded
        /// object, storing null for a selector with no chosen language, and sends the whole object,
        /// not only what changed.
        /// </summary>
        private async Task SaveUserSettings()
        {            
            if (_initialized)
            {
                _userSettings.AllowPushNotifications = _cbAllowPushNotifications.Checked;
                _userSettings.SendReportToEmail = _cbReportToEmail.Checked;
                _userSettings.SendMeNews = _swSettingsSendMeNews.Checked;
                _userSettings.DefaultIgnoreTextInQuotes = _cbIgnoreTextInQuotes.Checked;
                _userSettings.DefaultLanguage = _spTextLanguage.SelectedLanguage?.EnglishName;
                _userSettings.UserCulture = _spUILanguage.SelectedLanguage?.TwoLetterIsoName;

                await _userService.SaveUserSettings(_userSettings);
            }
        }        
        /// <summary>
        /// The activity's own intent is returned as the result, so a LanguageChanged extra set by
        /// the UI language handler reaches the caller.
        /// </summary>
        public async override void Finish()
        {
            SetResult(Result.Ok, this.Intent);

            // If the settings never loaded, there is nothing to compare with or save, and the
            // activity just closes.
            if (_userSettings == null)
            {
                base.Finish();
                return;
            }

            // Every field written by SaveUserSettings is compared here. A setting added in one
            // place needs adding in the other, or changing it will not trigger a save on close.
            if (_userSettings.AllowPushNotifications != _cbAllowPushNotifications.Checked ||
                _userSettings.SendReportToEmail != _cbReportToEmail.Checked || 
                _userSettings.SendMeNews != _swSettingsSendMeNews.Checked ||
                _userSettings.UserCulture != _spUILanguage.SelectedLanguage?.TwoLetterIsoName ||
                _userSettings.DefaultLanguage != _spTextLanguage.SelectedLanguage?.EnglishName ||
                _userSettings.DefaultIgnoreTextInQuotes != _cbIgnoreTextInQuotes.Checked)
            {
                // An unknown language in either selector blocks the whole save with a failure
                // toast, but the activity still closes.
                if (IsValid())
                {
                    try
                    {
                        this.ShowLoadingMessage();
                        await SaveUserSettings();

                        // The success toast appears only when the save did not throw.
                        _toastService.Value.ShowToastMessage(GetString(Resource.String.notify_settings_save_success), false);
                    }
                    catch (Exception ex)
                    {
                        _logger.Value.LogException(ex, true);
                    }
                    finally
                    {
                        this.HideLoadingMessage();
                    }
                }
                else
                {
                    _toastService.Value.ShowToastMessage(GetString(Resource.String.notify_settings_save_failed), false);
                }
            }
            // Reached only after the awaited save, so the screen stays open until the save
            // completes or fails.
            base.Finish();
        }        

        /// <summary>
        /// A new helper is made on each call. The UI selector is checked only if the text language
        /// selector passes.
        /// </summary>
        private bool IsValid()
        {
            var validationHelper = new UiValidationHelper(this);

            return validationHelper.ValidateLanguageSelector(_spTextLanguage, _documentLanguages) &&
                validationHelper.ValidateLanguageSelector(_spUILanguage, SupportedUILanguages.Languages);
        }

        private async void spinner_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            // Waits half a second after focus moves, then validates. The boolean is discarded, so
            // only what the helper does to the selectors remains.
            await Task.Delay(500);
            this.IsValid();
        }

        private void DeleteAccount()
        {
            // The deletion runs only inside the confirmation callback. If DeactivateUser throws,
            // the analytics tracking and the move to login are skipped and the error is logged.
            _toastService.Value.ShowDeleteAccountConfirmation(async () =>
            {
                try
                {
                    this.ShowLoadingMessage();

                    await _userService.DeactivateUser();
                    _analyticsService.TrackUserAccountDeleted();

                    Intent loginIntent = new Intent(this, typeof(LoginActivity));
                    this.StartActivity(loginIntent);
                }
                catch (Exception ex)
                {
                    _logger.Value.LogException(ex, true);
                }
                finally
                {
                    // Hidden once the deactivate call returns or throws.
                    this.HideLoadingMessage();
                }
            });
        }

        private async void _spUILanguage_ItemSelected(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Clicks made before settings have loaded are ignored.
            if (_initialized)
            {
                LanguageInfo selectedLanguage = _uiLanguagesAdapter[e.Position];
                var localeManager = ((MainApplication)Application).LocaleManager;

                // Picking the language already active in the locale manager returns early, with no
                // save.
                if (localeManager.getLanguage() == selectedLanguage.TwoLetterIsoName)
                    return;

                localeManager.setNewLocale(this, selectedLanguage.TwoLetterIsoName);

                // Compared with the stored culture before the save below overwrites it.
                if (_userSettings.UserCulture != _spUILanguage.SelectedLanguage?.TwoLetterIsoName)
                {
                    // Flag that the userSettings.UserCulture has changed
                    this.Intent.PutExtra("LanguageChanged", true);
                }

                // This save updates _userSettings.UserCulture, so Finish later sees no culture
                // difference; the intent extra is what signals the change to the caller.
                await SaveUserSettings();
            }            
        }
    }
}
