/*
 * Shows a feedback survey that rewards answers with credits and sends them to the user service.
 * OnCreate binds the views, fills the subtitle with the reward size from the configuration
 * service, and wires the title picker and the story field. OnPostCreate adds five radio buttons to
 * each rating group from numbered string resources, and OnCreateOptionsMenu takes the credits menu
 * item. Every change to the title, a rating or the story ends in RefreshCreditsInfo, which
 * recomputes the shown credits and enables the submit button. Submitting saves the user title,
 * builds one answer item per filled part, and closes the screen on a Saved or AlreadySet result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using com.cynelin.co.app.Activities.Fragments;
using com.cynelin.co.app.AndroidServices;
using BelneVik.Mobile.Infrastructure;
using Cynelin.Mobile;
using Cynelin.Mobile.Business.Interfaces;
using Cynelin.Mobile.Business.Interfaces.PlatformSpecific;
using Cynelin.Mobile.Domain;
using Cynelin.Shared.Domain;
using Cynelin.Shared.Domain.DTO;

namespace com.cynelin.co.app.Activities
{
    [Activity(Label = "@string/SurveyCaption", Theme = "@style/XScan.Survey",
        ScreenOrientation = ScreenOrientation.Portrait, ParentActivity = typeof(MainActivity))]
    public class SurveyActivity : BaseAppCompatActivity
    {
        /// <summary>
        /// Holds the resource key of the checked satisfaction button, for example
        /// Survey_Satisfied_3 for the third one. It stays null until a button is checked, and
        /// credit counting and validation test exactly that.
        /// </summary>
        private string _selectedSatisfiedValue;
        private string _selectedWillPurchaseValue;
        /// <summary>
        /// Serves both to look up the button captions as string resource names (Survey_Satisfied_1
        /// to Survey_Satisfied_5) and to build the answer value that is sent.
        /// </summary>
        private readonly string KeySatisfactionFormat = "Survey_Satisfied_{0}";
        private readonly string KeyWillPurchaseMoreFormat = "Survey_WillPurchaseMore_{0}";
        /// <summary>
        /// A story of at least 100 characters earns credits and makes the page valid on its own.
        /// 500 only appears in the counter text; this code does not check it.
        /// </summary>
        private const int MinStoryLength = 100;
        private const int StoryLengthLimit = 500;
        private RadioGroup _surveyListSatisfied;
        private RadioGroup _surveyListWillPurchase;
        private EditText _txtSurveyTitle;
        private EditText _surveyTxtWhatYouAdd;
        private IMenuItem _surveyMenuCredits;
        private ComboboxPopupFragment _comboboxPopupFragment;
        /// <summary>
        /// Null until the picker returns a choice; SelectedKind exposes it read-only.
        /// </summary>
        private TitleKind? _selectedTitleKind;
           
        private TextView _tvSurveySubCaption;
        private TextView _tvWhatYouAddSymbolsCount;

        /// <summary>
        /// Each kind maps to its enum name. That name serves as the key handed to the picker, as
        /// the string resource name of the localized caption, and as the lookup key when a choice
        /// comes back.
        /// </summary>
        private readonly Dictionary<TitleKind, string> _titleKindsMapping = new Dictionary<TitleKind, string>
        {
            {TitleKind.None, TitleKind.None.ToString()},
            {TitleKind.Student, TitleKind.Student.ToString()},
            {TitleKind.Psychologist, TitleKind.Psychologist.ToString()},
            {TitleKind.Teacher, TitleKind.Teacher.ToString()},
            {TitleKind.Cop, TitleKind.Cop.ToString()},
            {TitleKind.Criminalist, TitleKind.Criminalist.ToString()},
            {TitleKind.Manager, TitleKind.Manager.ToString()},
            {TitleKind.Investigator, TitleKind.Investigator.ToString()},
            {TitleKind.Judge, TitleKind.Judge.ToString()},
            {TitleKind.Expert, TitleKind.Expert.ToString()},
            {TitleKind.Other, TitleKind.Other.ToString()},
        };

        public TitleKind? SelectedKind { get { return _selectedTitleKind; } }

        private Button _surveyBtnSubmit;

        private readonly IUserService _userService = GlobalContext.Container.Resolve<IUserService>();

        private readonly IConfigurationService _configurationService =
            GlobalContext.Container.Resolve<IConfigurationService>();
        private readonly Lazy<IAnalyticsService> _analyticsService = new Lazy<IAnalyticsService>(() =>
            GlobalContext.Container.Resolve<IAnalyticsService>());
        private EditText _txtSurveyTitleCustom;

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.SurveyActivity);

            SetSupportToolbar();
            SupportActionBar.SetHomeAsUpIndicator(Android.Resource.Drawable.IcMenuCloseClearCancel);

            _surveyListSatisfied = FindViewById<RadioGroup>(Resource.Id.surveyListSatisfied);
            _surveyListWillPurchase = FindViewById<RadioGroup>(Resource.Id.surveyListWillPurchase);

            _txtSurveyTitle = FindViewById<EditText>(Resource.Id.txtSurveyTitle);
            _txtSurveyTitleCustom = FindViewById<EditText>(Resource.Id.txtSurveyTitleCustom);
            _tvWhatYouAddSymbolsCount = FindViewById<TextView>(Resource.Id.tvWhatYouAddSymbolsCount);
            _surveyBtnSubmit = FindViewById<Button>(Resource.Id.surveyBtnSubmit);
            
            // The title field opens the picker both on tap and when it gains focus.
            _txtSurveyTitle.Click += (sender, args) =>
            {
                ShowSelectTitleCombobox();
            };
            _txtSurveyTitle.FocusChange += (sender, args) =>
            {
                if(args.HasFocus)
                    ShowSelectTitleCombobox();
            };
            _surveyTxtWhatYouAdd = FindViewById<EditText>(Resource.Id.surveyTxtWhatYouAdd);
            _tvSurveySubCaption = FindViewById<TextView>(Resource.Id.tvSurveySubCaption);
            var subCaptionTemplate = GetString(Resource.String.SurveySubTitle);
            // The await lets OnCreate return before the subtitle is set. The story and submit
            // handlers below are attached only once the reward size arrives.
            var creditsCount = await _configurationService.GetRewardAnswerCreditsSize(SurveyType.UserFeedback);
            _tvSurveySubCaption.Text = subCaptionTemplate.Replace("{credits_count}", creditsCount.ToString());
            _surveyTxtWhatYouAdd.TextChanged += (sender, args) =>
            {
                RefreshCharsCount();
            };

            _surveyBtnSubmit.Click += SurveyBtnSubmitOnClick;
        }        
        
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.SurveyMenu, menu);
            if (menu != null)
            {
                // RefreshCreditsInfo writes to this item, so it is assigned before the refresh
                // calls below.
                _surveyMenuCredits = menu.FindItem(Resource.Id.surveyMenuCredits);
            }

            // RefreshCharsCount ends by calling RefreshCreditsInfo as well, so the credits title
            // is written twice here.
            RefreshCharsCount();
            RefreshCreditsInfo();

            return base.OnCreateOptionsMenu(menu);
        }

        protected override void OnPostCreate(Bundle savedInstanceState)
        {
            base.OnPostCreate(savedInstanceState);

            // Buttons are added in order 1 to 5, so a button's child index plus one equals the
            // number in its resource key, which GetCheckedPosition relies on. Example: i = 2 looks
            // up the string resource named Survey_Satisfied_2.
            for (var i = 1; i <= 5; i++)
            {
                var rb = new RadioButton(this);
                // Generated ids keep the buttons distinct, so the RadioGroup can track the checked
                // one and CheckedChange reports an id that can be found again.
                rb.Id = View.GenerateViewId();
                var key = String.Format(KeySatisfactionFormat, i);
                var identifier = Resources.GetIdentifier(key, "string", PackageName);
                rb.Text = GetString(identifier);
                _surveyListSatisfied.AddView(rb);
            }
            for (var i = 1; i <= 5; i++)
            {
                var rb = new RadioButton(this);
                rb.Id = View.GenerateViewId();
                var key = String.Format(KeyWillPurchaseMoreFormat, i);
                var identifier = Resources.GetIdentifier(key, "string", PackageName);
                rb.Text = GetString(identifier);
                _surveyListWillPurchase.AddView(rb);
            }

            _surveyListSatisfied.CheckedChange += (sender, args) =>
            {
                // The stored value is the same key used for the caption. Example: checking the
                // fourth satisfaction button stores Survey_Satisfied_4.
                _selectedSatisfiedValue = String.Format(KeySatisfactionFormat,
                    GetCheckedPosition(_surveyListSatisfied, args.CheckedId));
                RefreshCreditsInfo();
            };
            
            _surveyListWillPurchase.CheckedChange += (sender, args) =>
            {
                _selectedWillPurchaseValue = String.Format(KeyWillPurchaseMoreFormat,
                    GetCheckedPosition(_surveyListWillPurchase, args.CheckedId));
                RefreshCreditsInfo();
            };
        }

        /// <summary>
        /// Turns a checked view id back into a 1-based position: the IndexOfChild result plus one,
        /// so the first button (index 0) gives 1. An id that is not in the group makes IndexOfChild
        /// return -1, which gives 0.
        /// </summary>
        private static int GetCheckedPosition(RadioGroup group, int checkedId)
        {
            return group.IndexOfChild(group.FindViewById(checkedId)) + 1;
        }

        /// <summary>
        /// Recomputes both the credit count in the menu and whether submit is enabled, which is why
        /// every input handler calls it after updating its field.
        /// </summary>
        private void RefreshCreditsInfo()
        {
            var creditsCount = GetEarnedCreditsCount();
            _surveyMenuCredits.SetTitle(string.Format(GetString(Resource.String.SurveyCreditsLabel), creditsCount));
            _surveyBtnSubmit.Enabled = IsPageValid();
        }

        private int GetEarnedCreditsCount()
        {
            // Each of four answered parts adds 3, so the result ranges from 0 to 12. Example: a
            // picked title, one rating and a 120-character story give 9, while a 60-character
            // story adds nothing.
            var creditsCount = 0;
            // A title counts if a kind other than None is chosen or the title field has text.
            // Picking None fills that field with its caption, so it still counts whenever that
            // caption is non-empty.
            if ((SelectedKind ?? TitleKind.None) != TitleKind.None ||
                !string.IsNullOrEmpty(_txtSurveyTitle.Text))
            {
                creditsCount += 3;
            }

            if (!string.IsNullOrEmpty(_selectedSatisfiedValue))
            {
                creditsCount += 3;
            }

            if (!string.IsNullOrEmpty(_selectedWillPurchaseValue))
            {
                creditsCount += 3;
            }

            if (!string.IsNullOrEmpty(_surveyTxtWhatYouAdd.Text) && _surveyTxtWhatYouAdd.Text.Length >= MinStoryLength)
            {
                creditsCount += 3;
            }

            return creditsCount;
        }

        private void ShowSelectTitleCombobox()
        {
            var transaction = SupportFragmentManager.BeginTransaction();
            var prev = SupportFragmentManager.FindFragmentByTag(nameof(ComboboxPopupFragment));
            if (prev != null)
            {
                transaction.Remove(prev);
            }
            
            transaction.AddToBackStack(null);

            _comboboxPopupFragment = new ComboboxPopupFragment(this);
            // Items are keyed by enum name and show the localized caption, so the key passed to
            // ItemSelected can be matched back through _titleKindsMapping.
            _comboboxPopupFragment.SetItems(GetString(Resource.String.SurveySelectTitle),
                _titleKindsMapping.Select(m => new KeyValuePair<string, string>(m.Value, GetLocalizedValue(m))).ToDictionary(m => m.Key, m => m.Value));
            // Every call creates a new fragment and a new subscription, so each popup instance
            // reports its selection to this activity once.
            _comboboxPopupFragment.ItemSelected +=
                _comboboxPopupFragment_ItemSelected;
            _comboboxPopupFragment.Show(transaction, nameof(ComboboxPopupFragment));
        }

        private void _comboboxPopupFragment_ItemSelected(string key, string title)
        {
            // The mapping values are unique, so at most one entry matches; an unknown key yields
            // the default TitleKind value rather than null. A non-null kind is stored even for
            // None, so IsPageValid treats choosing None as an answer.
            _selectedTitleKind = _titleKindsMapping.SingleOrDefault(t => t.Value == key).Key;
            _txtSurveyTitle.Text = title;
            // The custom title box appears only when None is chosen, and its text is what
            // UpdateUserTitle receives on submit.
            _txtSurveyTitleCustom.Visibility = _selectedTitleKind == TitleKind.None ? ViewStates.Visible : ViewStates.Gone;
            RefreshCreditsInfo();
        }

        private void RefreshCharsCount()
        {
            var symbolsCount = _surveyTxtWhatYouAdd.Text.Length;
            // The counter reads count/minimum (limit), for example 42/100 (500). Red marks a story
            // that is started but still under 100 characters; an empty or long enough story stays
            // black.
            _tvWhatYouAddSymbolsCount.Text = $"{symbolsCount}/{MinStoryLength} ({StoryLengthLimit})";
            if ((symbolsCount > 0 && symbolsCount < MinStoryLength))
            {
                _tvWhatYouAddSymbolsCount.SetTextColor(Color.Red);
            }
            else
            {
                _tvWhatYouAddSymbolsCount.SetTextColor(Color.Black);
            }
            RefreshCreditsInfo();
        }

        private string GetLocalizedValue(KeyValuePair<TitleKind, string> m)
        {
            // The enum name doubles as a string resource name; GetIdentifier returns 0 when no
            // such resource exists.
            return GetString(this.Resources.GetIdentifier(m.Value, "string", PackageName));
        }

        private bool IsPageValid()
        {
            // Any one answered part is enough to submit. Unlike credit counting, only a chosen
            // kind counts for the title here (None included), not the title field's text.
            if (SelectedKind.HasValue || _surveyTxtWhatYouAdd.Text.Length >= MinStoryLength ||
                !String.IsNullOrEmpty(_selectedSatisfiedValue) || !String.IsNullOrEmpty(_selectedWillPurchaseValue))
            {
                return true;
            }

            return false;
        }
        
        private async void SurveyBtnSubmitOnClick(object sender, EventArgs e)
        {
            // Validated again because the button's enabled state is only refreshed by the input
            // handlers.
            if(!IsPageValid())
                return;
            
            try
            {
                this.ShowLoadingMessage();
                var customTitle = _txtSurveyTitleCustom.Text;
                // The title is saved before the answers. If this throws, no answers are sent and
                // the exception goes to the catch below.
                await _userService.UpdateUserTitle(customTitle, SelectedKind ?? TitleKind.None);
                var descriptionValue = _surveyTxtWhatYouAdd.Text;
                var items = new List<SurveyAnswerItem>();
                if (SelectedKind.HasValue || !string.IsNullOrEmpty(customTitle))
                {
                    // The enum name takes precedence over custom text, which is sent only when no
                    // kind was chosen. Example: picking None and typing a custom title still sends
                    // None.
                    var titleAnswerValue = (SelectedKind?.ToString()) ?? customTitle;
                    items.Add(new SurveyAnswerItem() { Question = "TITLE_KIND", Answer = titleAnswerValue, Reward = true });
                }
                if (!string.IsNullOrEmpty(_selectedSatisfiedValue))
                {
                    items.Add(new SurveyAnswerItem()
                        { Question = "SURVEY_HOWSATISFIED", Answer = _selectedSatisfiedValue, Reward = true });
                }

                if (!String.IsNullOrEmpty(_selectedWillPurchaseValue))
                {
                    items.Add(new SurveyAnswerItem()
                        { Question = "SURVEY_HOWLIKELYYOUPURCHASE", Answer = _selectedWillPurchaseValue, Reward = true });
                }

                // Any non-empty story is sent; it is marked for reward from MinStoryLength
                // characters, as the credit display counts it.
                if (descriptionValue.Length > 0)
                {
                    items.Add(new SurveyAnswerItem()
                    {
                        Question = "SURVEY_WHATWOULDYOUADD",
                        Answer = descriptionValue,
                        Reward = _surveyTxtWhatYouAdd.Text.Length >= MinStoryLength
                    });
                }

                // Only Saved and AlreadySet close the screen; any other status leaves it open with
                // the answers still filled in.
                var status = await _userService.SaveSurveyAnswer(SurveyType.UserFeedback, items);
                switch (status)
                {
                    case RewardResponseStatus.Saved:
                        var message = this.GetString(Resource.String.SubmitSurveySuccessMessage);
                        // The credits in the toast are recomputed from the current fields, not
                        // taken from the server's response.
                        var creditsCount = GetEarnedCreditsCount();
                        if(SelectedKind != null)
                            _analyticsService.Value.SetUserTitle(SelectedKind.ToString());
                        Finish();
                        _toastService.Value.ShowToastMessage(message.Replace("{credits_count}", creditsCount.ToString()), false);
                        break;
                    case RewardResponseStatus.AlreadySet:
                        Finish();
                        break;
                }
            }
            catch (Exception exception)
            {
                // Failures are only logged. The screen stays open, and the finally block still
                // hides the loading message.
                _logger.Value.LogException(exception);
            }
            finally
            {
                this.HideLoadingMessage();
            }
        }
    }
}
