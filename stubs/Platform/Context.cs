// Stand-in for the platform's app context SDK: the app-wide bundle that the launcher, the login
// page and the game parts share.
using System.Collections.Generic;

namespace Context
{
    public class ApplicationContext
    {
        readonly Bundle _bundle = new Bundle();

        public static ApplicationContext Instance { get; } = new ApplicationContext();

        public Bundle GetBundle()
        {
            return _bundle;
        }
    }

    public class Bundle
    {
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public void PutValue(string key, object value)
        {
            _values[key] = value;
        }

        /// <summary>
        /// A missing key, or a value of another type, reads as default(T).
        /// </summary>
        public T GetValue<T>(string key)
        {
            return _values.TryGetValue(key, out var value) && value is T t ? t : default(T);
        }
    }
}
