/*
 * Checks the order of calls the upload and download orchestrators make on a local SyncProvider and
 * a remote ISyncProviderProxy. Both are fakes that append to one shared list. The tests also cover
 * progress and state events, rollback after a failure, and serializing a row patch. Upload begins
 * the remote session first, reads each table locally, applies it remotely in collection order, and
 * ends the remote session first. Download moves data the other way and ends the local session
 * first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using GARVOLIX.Synchronization;
using GARVOLIX.Synchronization.Enums;
using GARVOLIX.Synchronization.Logger;
using GARVOLIX.Synchronization.Patches;
using GARVOLIX.Synchronization.SyncOrchestrators;
using Xunit;

namespace GARVOLIX.Tests.Synchronization
{
    public class SyncOrchestratorTests
    {
        /// <summary>
        /// One list per test, since xUnit makes a new instance per test; both fakes write to it, so
        /// the interleaving of the two sides is recorded.
        /// </summary>
        private readonly List<string> _calls = new List<string>();

        [Fact]
        public void UploadSendsTablesInCollectionOrderAndCommitsRemoteFirst()
        {
            var local = new FakeProvider(_calls, "local");
            var remote = new FakeProxy(_calls);
            var orchestrator = new UploadSyncOrchestrator(local, remote, Tables("USERS", "ROLES", "USER_ROLE_LINK"), new NoLogger());
            var progress = new List<string>();
            orchestrator.SessionProgress += (s, e) => progress.Add(e.TableName + " " + e.CurentTableIndex + "/" + e.TableCount);

            var statistics = orchestrator.Synchronize();

            // The full upload ends the remote session with restart=True, while the one-object
            // download passes False.
            Assert.Equal(new[] { "remote begin objects=False", "local begin objects=False",
                "local get USERS", "remote apply USERS", "local get ROLES", "remote apply ROLES",
                "local get USER_ROLE_LINK", "remote apply USER_ROLE_LINK",
                "remote end rollback=False restart=True", "local end rollback=False" }, _calls);
            // Progress gives a 1-based table index, so USERS is 1 of 3.
            Assert.Equal(new[] { "USERS 1/3", "ROLES 2/3", "USER_ROLE_LINK 3/3" }, progress);
            // Each remote apply reports one insert, so three tables total 3.
            Assert.Equal(3, statistics.UploadChangesApplied);
        }

        [Fact]
        public void DownloadOfOneObjectAsksForItAndRestartsNothing()
        {
            var local = new FakeProvider(_calls, "local");
            var remote = new FakeProxy(_calls);
            var objectGuid = Guid.NewGuid();

            // With an object Guid, both sessions begin with IsObjects true, and the request handed
            // to the proxy carries that Guid.
            new DownloadSyncOrchestrator(local, remote, Tables("USERS"), new NoLogger()).Synchronize("USERS", objectGuid);

            Assert.Equal(objectGuid, remote.Requested.ObjectGuid);
            Assert.Equal(new[] { "remote begin objects=True", "local begin objects=True",
                "remote get USERS", "local apply USERS",
                "local end rollback=False", "remote end rollback=False restart=False" }, _calls);
        }

        [Fact]
        public void FailedTableRollsBothSidesBackAndReportsError()
        {
            var local = new FakeProvider(_calls, "local");
            // The proxy throws when ROLES, the second table, is applied.
            var remote = new FakeProxy(_calls) { FailOn = "ROLES" };
            var orchestrator = new UploadSyncOrchestrator(local, remote, Tables("USERS", "ROLES", "CHANNEL"), new NoLogger());
            var states = new List<SyncStagedProgress>();
            orchestrator.StateChanged += (s, e) => states.Add(e.SyncStagedProgress);

            Assert.Throws<InvalidOperationException>(() => orchestrator.Synchronize());

            // CHANNEL is never read: the table loop stops at the failure.
            Assert.DoesNotContain("local get CHANNEL", _calls);
            // Both sessions end with rollback, and the exception still reaches the caller.
            Assert.Contains("remote end rollback=True restart=False", _calls);
            Assert.Contains("local end rollback=True", _calls);
            // StateChanged reports Started, then Error, with nothing in between or after.
            Assert.Equal(new[] { SyncStagedProgress.Started, SyncStagedProgress.Error }, states.ToArray());
        }

        [Fact]
        public void RowPatchCrossesTheWireWithItsParents()
        {
            var parent = new ChangeTableRowBatch(Table("USERS", "u-1"), new ChangeTableRowBatch[0]);
            var patch = new ChangeTableRowBatch(Table("USER_ROLE_LINK", "l-1"), new[] { parent });
            // NetDataContractSerializer writes .NET type information, so the copy comes back as
            // ChangeTableRowBatch even though it is read as ChangeBatch.
            var serializer = new NetDataContractSerializer();
            var stream = new MemoryStream();
            serializer.Serialize(stream, patch);
            stream.Position = 0;

            var copy = (ChangeBatch)serializer.Deserialize(stream);

            var rowBatch = Assert.IsType<ChangeTableRowBatch>(copy);
            Assert.Equal("USER_ROLE_LINK", rowBatch.TableName);
            // The parent row's GUID arrives intact inside ForeignKeyRows.
            Assert.Equal("u-1", rowBatch.ForeignKeyRows.Single().Rows.Single()["GUID"]);
        }

        private static SyncTableCollection Tables(params string[] names)
        {
            var tables = new SyncTableCollection();
            foreach (var name in names)
                tables.Add(new SyncTable(name));
            return tables;
        }

        private static DataTable Table(string name, string guid)
        {
            var table = new DataTable(name);
            table.Columns.Add("GUID", typeof(string));
            table.Rows.Add(guid);
            return table;
        }

        /// <summary>
        /// Local side that records each call under the given name and returns one-row tables.
        /// </summary>
        private class FakeProvider : SyncProvider
        {
            private readonly List<string> _calls;
            private readonly string _name;
            public FakeProvider(List<string> calls, string name) { _calls = calls; _name = name; }
            public override void BeginSession(SyncSessionContext c) { _calls.Add(_name + " begin objects=" + c.IsObjects); }
            public override ChangeBatch GetChanges(string tableName, Guid? objectGuid = null)
            {
                _calls.Add(_name + " get " + tableName);
                // Each read returns a one-row table named after the request, with a fresh random
                // GUID.
                return new ChangeTableBatch(Table(tableName, Guid.NewGuid().ToString()));
            }
            public override ApplyChangesStatistics ApplyChanges(ChangeBatch changeBatch)
            {
                _calls.Add(_name + " apply " + changeBatch.TableName);
                return new ApplyChangesStatistics { Inserted = 1 };
            }
            public override void EndSession(bool isRollback) { _calls.Add(_name + " end rollback=" + isRollback); }
        }

        /// <summary>
        /// Remote side that records calls, keeps the last request and can be made to fail for one
        /// table.
        /// </summary>
        private class FakeProxy : ISyncProviderProxy
        {
            private readonly List<string> _calls;
            public FakeProxy(List<string> calls) { _calls = calls; }
            public string FailOn { get; set; }
            public RequestChangeBatch Requested { get; private set; }
            /// <summary>
            /// Returns a new session Guid, which this fake ignores in later calls.
            /// </summary>
            public Guid BeginSession(SyncSessionContext c) { _calls.Add("remote begin objects=" + c.IsObjects); return Guid.NewGuid(); }
            public ChangeBatch GetChanges(Guid syncGuid, RequestChangeBatch request)
            {
                Requested = request;
                _calls.Add("remote get " + request.TableName);
                return new ChangeTableBatch(Table(request.TableName, request.ObjectGuid.ToString()));
            }
            public ApplyChangesStatistics ApplyChanges(Guid syncGuid, ChangeBatch changeBatch)
            {
                // It throws before recording, so a failed apply never appears in the call list.
                if (changeBatch.TableName == FailOn)
                    throw new InvalidOperationException("apply failed");
                _calls.Add("remote apply " + changeBatch.TableName);
                return new ApplyChangesStatistics { Inserted = 1 };
            }
            public void EndSession(Guid syncGuid, bool isRollback, bool isRestart) { _calls.Add("remote end rollback=" + isRollback + " restart=" + isRestart); }
        }

        private class NoLogger : ISyncLogger
        {
            public void Error(string message, params object[] pars) { }
            public void Debug(string message, params object[] pars) { }
        }
    }
}
