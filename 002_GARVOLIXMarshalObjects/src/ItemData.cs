/*
 * Gives marshalled objects a type-based equality that subclasses refine. CheckEquality treats two
 * nulls as equal and a null beside a non-null as unequal. It treats different runtime types as
 * unequal and otherwise defers to the virtual EqualsTo. EqualityComparer wraps CheckEquality and
 * GetHashCodeDict so these objects can key dictionaries and sets.
 */
using System;
using System.Collections.Generic;

namespace GARVOLIX.MarshalObjects
{
    /// <summary>
    /// <para>Universal object used in marshalling</para>
    /// <para>Use any data necessary for your entity</para>
    /// </summary>
    public abstract class ItemData : IEquatable<ItemData>
    {
        public static bool CheckEquality(ItemData n1, ItemData n2)
        {
            if (n1 == null)
                return n2 == null;

            if (n2 == null)
                return false;

            if (n1.GetType() != n2.GetType())
                return false;

            return n1.EqualsTo(n2);
        }

        public virtual bool EqualsTo(ItemData obj)
        {
            // By default any two instances of the same runtime type count as equal. A subclass
            // that overrides this must also override GetHashCodeDict so that equal objects hash
            // alike.
            return true;
        }

        public virtual int GetHashCodeDict()
        {
            return GetType().GetHashCode();
        }

        public static EqualityComparer GetComparer()
        {
            return new EqualityComparer();
        }

        bool IEquatable<ItemData>.Equals(ItemData other)
        {
            if (other == null)
                return false;

            if (GetType() != other.GetType())
                return false;

            return EqualsTo(other);
        }

        public class EqualityComparer : IEqualityComparer<ItemData>
        {
            public bool Equals(ItemData x, ItemData y)
            {
                return CheckEquality(x, y);
            }

            public int GetHashCode(ItemData obj)
            {
                return obj.GetHashCodeDict();
            }
        }
    }
}
