/*
 * Wraps an integer session id that defaults to -1, compares equal only when both values are
 * non-negative and match, and converts implicitly to int.
 */
using System;

namespace GARVOLIX.Plugin2.HikVision.SessionAutorization
{
    internal class HikSessionId : IEquatable<HikSessionId>
    {
        private readonly int _value;

        public HikSessionId()
        {
            _value = -1;
        }

        public HikSessionId(int id)
        {
            _value = id;
        }

        #region IEquatable

        public bool Equals(HikSessionId other)
        {
            // A negative id, such as the default -1, is unequal even to itself, though its hash is
            // still its value.
            return
                other != null &&
                _value >= 0 &&
                other._value >= 0 &&
                 _value == other._value;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as HikSessionId);
        }

        public override int GetHashCode()
        {
            return _value;
        }

        #endregion
        
        public override string ToString()
        {
            return _value.ToString();
        }
        /// <summary>
        /// A null id throws here because its field is read.
        /// </summary>
        public static implicit operator int(HikSessionId id)
        {
            return id._value;
        }
    }
}
