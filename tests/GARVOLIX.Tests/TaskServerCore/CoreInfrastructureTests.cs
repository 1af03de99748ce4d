/*
 * Tests of core server infrastructure. They cover the Tx wrapper and its completion handlers, and
 * reading the memory limit from a configuration file inside a separate AppDomain. They also cover
 * the GZip WCF message encoder on compressed and plain input, and the order in which
 * MainServerStarter runs its registration steps. StatusRecorder captures the final transaction
 * status that a completion handler receives.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel.Channels;
using System.Transactions;
using GARVOLIX.TaskServer.Core;
using GARVOLIX.TaskServer.Core.NodePerimeter;
using GARVOLIX.TaskServer.Core.Starters.MainServer;
using GARVOLIX.TaskServer.Core.Tasks;
using GARVOLIX.TaskServer.Core.Trx;
using Xunit;

namespace GARVOLIX.Tests.TaskServerCore
{
    public class CoreInfrastructureTests
    {
        private class StatusRecorder : ITxCompletionHandler
        {
            /// <summary>
            /// Nullable, so null means the handler was never called.
            /// </summary>
            public TransactionStatus? Status;

            public void TxCompleted(TransactionEventArgs e)
            {
                Status = e.Transaction.TransactionInformation.Status;
            }
        }

        [Fact]
        public void TxCommitsOnReturnAndRollsBackOnThrow()
        {
            var committed = new StatusRecorder();
            // The delegate's return value is passed out of RequiredReadUncommitted.
            int result = new Tx().RequiredReadUncommitted(() =>
            {
                Assert.True(Tx.IsInTx);
                Tx.AddCompletionHandler(committed);
                return 42;
            });

            var aborted = new StatusRecorder();
            // The exception thrown inside reaches the caller with its own type.
            Assert.Throws<InvalidOperationException>(() => new Tx().RequiredReadUncommitted(() =>
            {
                Tx.AddCompletionHandler(aborted);
                throw new InvalidOperationException();
            }));

            Assert.Equal(42, result);
            // Once both calls return, no transaction is left open on this thread.
            Assert.False(Tx.IsInTx);
            Assert.Equal(TransactionStatus.Committed, committed.Status);
            Assert.Equal(TransactionStatus.Aborted, aborted.Status);
        }

        /// <summary>
        /// Static so that DoCallBack can run it in the other domain. The value comes back to the
        /// test through SetData and GetData.
        /// </summary>
        private static void ReadMemoryLimit()
        {
            ServerNodeParameters.Instance.InitializeFromConfigFile(false);
            AppDomain.CurrentDomain.SetData("limit", ServerNodeParameters.Instance.MemoryMbBeforeRestart);
        }

        [Fact]
        public void MemoryLimitOfFourGigabytesIsKeptInBytes()
        {
            var file = Path.GetTempFileName();
            File.WriteAllText(file, "<configuration><appSettings><add key=\"MemoryMbBeforeRestart\" value=\"4096\" /></appSettings></configuration>");
            // A separate domain lets ConfigurationFile take effect without changing the
            // configuration of the test domain.
            var domain = AppDomain.CreateDomain("limit", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = file });
            try
            {
                domain.DoCallBack(ReadMemoryLimit);
                // 4096 << 20 is 4,294,967,296 bytes, which is above int.MaxValue, so the limit
                // must be held as a 64-bit value. Convert.ToInt64 accepts whichever integer type
                // was stored.
                Assert.Equal(4096L << 20, Convert.ToInt64(domain.GetData("limit")));
            }
            finally
            {
                AppDomain.Unload(domain);
                File.Delete(file);
            }
        }

        [Fact]
        public void GZipEncoderCompressesAndReadsBothForms()
        {
            var factory = new GZipMessageEncodingBindingElement(new TextMessageEncodingBindingElement()).CreateMessageEncoderFactory();
            var encoder = factory.Encoder;
            var plainEncoder = new TextMessageEncodingBindingElement().CreateMessageEncoderFactory().Encoder;
            // A pool of 1 MB total with buffers of up to 1 MB, enough for both messages.
            var buffers = BufferManager.CreateBufferManager(1 << 20, 1 << 20);
            // 10000 identical characters compress well, which is why the compressed message must
            // be under a tenth of the plain one.
            string body = new string('a', 10000);

            ArraySegment<byte> compressed = encoder.WriteMessage(Message.CreateMessage(encoder.MessageVersion, "urn:test", body), 1 << 20, buffers);
            ArraySegment<byte> plain = plainEncoder.WriteMessage(Message.CreateMessage(encoder.MessageVersion, "urn:test", body), 1 << 20, buffers);

            Assert.True(GZipMessageEncoder.IsCompressed(compressed));
            Assert.True(compressed.Count < plain.Count / 10);
            Assert.Equal(body, encoder.ReadMessage(compressed, buffers, encoder.ContentType).GetBody<string>());
            // The GZip encoder also reads a message that was never compressed.
            Assert.Equal(body, encoder.ReadMessage(plain, buffers, encoder.ContentType).GetBody<string>());
        }

        /// <summary>
        /// Each overridden step only records its name; the remaining steps do nothing, so no
        /// network or database is used.
        /// </summary>
        private class RecordingStarter : MainServerStarter
        {
            public readonly List<string> Steps = new List<string>();

            protected override void RegisterTaskHandlers() { Steps.Add("tasks"); }
            protected override void RegisterMessageHandlers() { Steps.Add("messages"); }
            protected override void RegisterStreamingHandlers() { Steps.Add("streaming"); }
            protected override void InitializeNetworkServers(IExecutedTaskRepository repository) { Steps.Add("network"); }
            protected override void ConfigureNetworkEndpoints() { Steps.Add("endpoints"); }
            protected override void InitializationFinishServers(IExecutedTaskRepository repository) { }
            protected override void UpdateConfigureServers() { }
            protected override void ClearDbIfRequired() { }
            protected override void RegisterSyncManager() { }
        }

        [Fact]
        public void MainServerFillsHoldersThenNetworkServersThenOpensEndpoints()
        {
            var starter = new RecordingStarter();
            starter.OnStart(new string[0], null);

            // Handlers are registered first, network servers are made next, and endpoints are
            // opened last.
            Assert.Equal(new[] { "tasks", "messages", "streaming", "network", "endpoints" }, starter.Steps);
        }
    }
}
