/*
 * Shows a dialog that lists the pairs of a dictionary as radio buttons and reports the picked pair
 * to subscribers. SetItems must run before the view is created, because OnCreateView loops over
 * the stored dictionary to build the buttons. Checking a button raises ItemSelected with the key
 * kept in the button's tag and its visible text, then closes the dialog. The cancel button closes
 * it without raising anything.
 */
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace com.cynelin.co.app.Activities.Fragments
{
    public class ComboboxPopupFragment : AndroidX.Fragment.App.DialogFragment
    {
        private Dictionary<string, string> _items;
        private RadioGroup _comboPopupRadioGroup;
        private readonly Activity _parentActivity;
        private Button _btnComboboxCancel;
        private TextView _tvComboboxTitle;
        
        private string _title;

        public event ItemSelect ItemSelected;
        public delegate void ItemSelect(string key, string title);

        public ComboboxPopupFragment(Activity actiity)
        {
            _parentActivity = actiity;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.popup_combobox, container, false);
            _btnComboboxCancel = view.FindViewById<Button>(Resource.Id.btnComboboxCancel);
            _tvComboboxTitle = view.FindViewById<TextView>(Resource.Id.tvComboboxTitle);
            _btnComboboxCancel.Click += (sender, args) =>
            {
                Dismiss();
            };
            _comboPopupRadioGroup = view.FindViewById<RadioGroup>(Resource.Id.popupComboboxGroup);
            _comboPopupRadioGroup.CheckedChange += _comboPopupRadioGroup_CheckedChange;
            // The group is emptied before filling, so it holds only one button per dictionary
            // entry, each with its value as text and its key as tag.
            _comboPopupRadioGroup.RemoveAllViews();
            foreach (var item in _items)
            {
                var radioItem = new RadioButton(Activity);
                // A generated id gives each button its own id, which is what lets the change
                // handler find the checked button from e.CheckedId.
                radioItem.Id = View.GenerateViewId();
                radioItem.Text = item.Value;
                radioItem.Tag = item.Key;
                _comboPopupRadioGroup.AddView(radioItem);
            }

            _tvComboboxTitle.Text = _title;
            return view;
        }

        private void _comboPopupRadioGroup_CheckedChange(object sender, RadioGroup.CheckedChangeEventArgs e)
        {
            // The id resolves to one of the buttons built in OnCreateView, whose Tag still holds
            // the dictionary key.
            var selectedItem = (RadioButton)_comboPopupRadioGroup.FindViewById(e.CheckedId);
            var selectedKey = selectedItem.Tag.ToString();
            var selectedTitle = selectedItem.Text;
            ItemSelected?.Invoke(selectedKey, selectedTitle);
            // Closing right after the first check allows one choice per display.
            Dismiss();
        }

        public void SetItems(string title, Dictionary<string,string> items)
        {
            _title = title;
            _items = items;
        }
    }
}
