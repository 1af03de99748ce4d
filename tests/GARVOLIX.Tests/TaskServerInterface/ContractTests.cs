/*
 * Checks that every WCF service contract interface in the interface assembly has operation names
 * WCF can describe. It also checks that DataStreamResult disposes its stream and accepts a second
 * Dispose.
 */
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Description;
using GARVOLIX.TaskServer.Interface;
using GARVOLIX.TaskServer.Interface.DataStreaming;
using Xunit;

namespace GARVOLIX.Tests.TaskServerInterface
{
    public class ContractTests
    {
        [Fact]
        public void EveryServiceContractDescribesWithDistinctOperationNames()
        {
            // Contracts are found by reflection, so a new one is covered without editing this
            // test; open generic interfaces are skipped because they can't be described.
            var contracts = typeof(IProcessDispatcher).Assembly.GetTypes()
                .Where(t => t.IsInterface && !t.IsGenericTypeDefinition && t.IsDefined(typeof(ServiceContractAttribute), false))
                .ToList();
            Assert.NotEmpty(contracts);

            foreach (var contract in contracts)
            {
                // WCF refuses a contract where two operations (overloads or inherited) share a name
                var description = ContractDescription.GetContract(contract);
                var names = description.Operations.Select(o => o.Name).ToList();
                // The distinct count equals the full count only when no name repeats.
                Assert.Equal(names.Count, names.Distinct().Count());
            }
        }

        [Fact]
        public void StreamResultReleasesItsStreamOnce()
        {
            var data = new MemoryStream(new byte[] { 1, 2, 3 });
            var result = new DataStreamResult { Data = data };

            result.Dispose();
            // A second Dispose must not throw, even though Data is already null.
            result.Dispose();

            Assert.Null(result.Data);
            // CanRead being false shows the MemoryStream itself was disposed, not just dropped
            // from the result.
            Assert.False(data.CanRead);
        }
    }
}
