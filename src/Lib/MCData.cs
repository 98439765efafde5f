using System.Collections.Generic;

namespace ElviMex.MagicCard.Lib
{
    /// <summary>
    /// Request fields, kept sorted by key; setting a key again replaces its value.
    /// </summary>
    public class MCData
    {
        private readonly SortedDictionary<string, object> _values = new SortedDictionary<string, object>();

        public void SetValue(string key, object value)
        {
            _values[key] = value;
        }

        public SortedDictionary<string, object> GetValues()
        {
            return _values;
        }
    }
}
