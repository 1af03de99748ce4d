/*
 * Checks that ToObservableCollection copies a list into an observable collection holding the same
 * objects by reference, in the same order.
 */
using System.Collections.Generic;
using GARVOLIX.Utils.Helpers;
using Xunit;

namespace GARVOLIX.Tests.Utils
{
    public class ToObservableCollectionHelperTests
    {
        [Fact]
        public void KeepsOrderAndReferences()
        {
            var a = new object(); var b = new object();
            var result = new List<object> { a, b }.ToObservableCollection();
            Assert.Same(a, result[0]);
            Assert.Same(b, result[1]);
        }
    }
}
