/*
 * Exposes the protected SetValue and GetValue of the two generic holders through small subclasses.
 * It checks lookup, missing keys and the read-only rule.
 */
using System;
using GARVOLIX.Utils.Generics;
using Xunit;

namespace GARVOLIX.Tests.Utils
{
    public class HolderTests
    {
        /// <summary>
        /// Public wrappers only; all the behaviour under test lives in the base holders.
        /// </summary>
        private class Simple : GenericSimpleHolder<string, string>
        {
            public Simple(bool readOnly) : base(readOnly) { }
            public void Set(string key, string value) { SetValue(key, value); }
            public string Get(string key) { return GetValue(key); }
        }

        /// <summary>
        /// Complex stores each value under a pair of key and type.
        /// </summary>
        private class Complex : GenericComplexHolder<string, Type, string>
        {
            public Complex(bool readOnly) : base(readOnly) { }
            public void Set(string key, Type type, string value) { SetValue(key, type, value); }
            public string Get(string key, Type type) { return GetValue(key, type); }
        }

        [Fact]
        public void SimpleFindsRegisteredAndGivesNullForMissing()
        {
            var holder = new Simple(false);
            holder.Set("a", "1");
            // A writable holder lets a key be set again, and the last value wins.
            holder.Set("a", "2");

            Assert.Equal("2", holder.Get("a"));
            // A missing key returns null and does not throw.
            Assert.Null(holder.Get("b"));
        }

        [Fact]
        public void ReadOnlyHoldersRefuseReplacing()
        {
            var simple = new Simple(true);
            simple.Set("a", "1");
            Assert.Throws<InvalidOperationException>(() => simple.Set("a", "2"));

            var complex = new Complex(true);
            complex.Set("a", typeof(int), "1");
            // The same key with another type is a separate entry, so read-only mode allows it.
            complex.Set("a", typeof(string), "2");
            // Only replacing an existing pair throws.
            Assert.Throws<InvalidOperationException>(() => complex.Set("a", typeof(int), "3"));
            Assert.Equal("2", complex.Get("a", typeof(string)));
            // A matching key with an unregistered type is still a miss.
            Assert.Null(complex.Get("a", typeof(long)));
            Assert.Null(complex.Get("b", typeof(int)));
        }
    }
}
