/*
 * Query item that repeats one key for every element of a sequence, giving text that
 * BaseApiClient's list-based GetQueryString joins with other items.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BelneVik.Mobile.WebClient.QueryObjects
{
    public class QueryArrayItem<T> : IQueryItem
    {
        private IEnumerable<T> _arrayValue;
        private string _key;

        public QueryArrayItem(string key, IEnumerable<T> arrayValue)
        {
            _arrayValue = arrayValue;
            _key = key;
        }

        public virtual string Key
        {
            get => _key;
            set => _key = value;
        }

        public virtual IEnumerable<T> Value
        {
            get => _arrayValue;
            set => _arrayValue = value;
        }

        public string ToQueryString()
        {
            return ToString();
        }

        public override string ToString()
        {
            var key = Uri.EscapeDataString(_key);
            // Key "ids" with [1, 2] gives "ids=1&ids=2"; an empty sequence gives an empty string.
            return string.Join("&", _arrayValue.Select(i => $"{key}={Uri.EscapeDataString(i.ToString())}"));
        }
    }
}
