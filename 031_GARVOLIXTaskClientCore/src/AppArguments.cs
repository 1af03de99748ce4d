using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace GARVOLIX.TaskClient.Core
{
    /// <summary>
    /// Command-line arguments of a client program (operator restart, player), keyed by the names
    /// of an enum's members. Each argument is one "Key=Value" token; a token without "=" is a key
    /// with an empty value. ToString gives the command line the constructor reads back.
    /// </summary>
    public class AppArguments : IEnumerable<KeyValuePair<string, string>>
    {
        private const char Separator = '=';

        private readonly Dictionary<string, string> _arguments = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public AppArguments()
        {
        }

        public AppArguments(string[] args)
        {
            foreach (var arg in args.Where(a => !string.IsNullOrEmpty(a)))
            {
                var index = arg.IndexOf(Separator);
                if (index < 0)
                    _arguments[arg] = string.Empty;
                else
                    _arguments[arg.Substring(0, index)] = arg.Substring(index + 1);
            }
        }

        /// <summary>
        /// Adds or replaces the argument; a null value is written as an empty one.
        /// </summary>
        public void Add(Enum key, object value)
        {
            _arguments[key.ToString()] = value != null ? value.ToString() : string.Empty;
        }

        public bool Has(Enum key)
        {
            return _arguments.ContainsKey(key.ToString());
        }

        /// <summary>
        /// The argument's value, or defaultValue when the argument is missing.
        /// </summary>
        public string Get(Enum key, string defaultValue)
        {
            string value;
            return _arguments.TryGetValue(key.ToString(), out value) ? value : defaultValue;
        }

        /// <summary>
        /// The argument as a number, or defaultValue when it is missing or not a number.
        /// </summary>
        public int GetInteger(Enum key, int defaultValue)
        {
            int value;
            return int.TryParse(Get(key, null), out value) ? value : defaultValue;
        }

        /// <summary>
        /// The arguments as one command line; tokens holding a space are quoted.
        /// </summary>
        public override string ToString()
        {
            return string.Join(" ", _arguments.Select(pair =>
            {
                var token = pair.Value.Length == 0 ? pair.Key : pair.Key + Separator + pair.Value;
                return token.IndexOf(' ') >= 0 ? "\"" + token + "\"" : token;
            }));
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return _arguments.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
