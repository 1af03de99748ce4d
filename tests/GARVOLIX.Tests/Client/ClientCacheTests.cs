/*
 * Checks that removing a guid from ClientCache drops every key built from it, and leaves keys for
 * other guids alone.
 */
using System;
using GARVOLIX.Client.DataCaching;
using Xunit;

namespace GARVOLIX.Tests.Client
{
    public class ClientCacheTests
    {
        [Fact]
        public void RemovingAnObjectDropsEveryEntryKeptForItAndNoOther()
        {
            var cache = new ClientCache();
            var user = Guid.NewGuid();
            var other = Guid.NewGuid();
            // Both keys end in the user's guid, under different prefixes; a third key has the same
            // prefix but another guid.
            cache.Put("SecurityPerimeterSelectedScenario_" + user, "user");
            cache.Put("SecurityPerimeterSelectedScenario_IsAdmin_" + user, true);
            cache.Put("SecurityPerimeterSelectedScenario_IsAdmin_" + other, false);

            cache.Remove(user);

            string name;
            bool isAdmin;
            Assert.False(cache.Get("SecurityPerimeterSelectedScenario_" + user, out name));
            Assert.False(cache.Get("SecurityPerimeterSelectedScenario_IsAdmin_" + user, out isAdmin));
            Assert.True(cache.Get("SecurityPerimeterSelectedScenario_IsAdmin_" + other, out isAdmin));
            // The other user's entry keeps its stored false value after the removal.
            Assert.False(isAdmin);
            // That entry holds a bool, so reading it as a string fails with false instead of
            // throwing; a read must match the stored type.
            Assert.False(cache.Get("SecurityPerimeterSelectedScenario_IsAdmin_" + other, out name));
        }
    }
}
