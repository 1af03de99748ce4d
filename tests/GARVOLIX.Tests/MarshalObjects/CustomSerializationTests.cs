/*
 * Round-trip tests for CustomBinaryWriter and CustomBinaryReader, and for TaskSerializer on tasks
 * and events. Each test writes to a MemoryStream, takes its bytes once the writer is disposed, and
 * reads them back from a new stream. The reads follow the exact order of the writes, with the
 * reader method matching each writer call. The last test feeds a bad version mark to a
 * deserialization constructor and expects it to be refused.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Runtime.Serialization;
using GARVOLIX.Exceptions;
using GARVOLIX.MarshalObjects.CustomSerialization;
using GARVOLIX.MarshalObjects.Tasks;
using GARVOLIX.MarshalObjects.Tasks.Events;
using GARVOLIX.MarshalObjects.Tasks.Events.ClientServer;
using GARVOLIX.MarshalObjects.Tasks.Synchronization;
using GARVOLIX.TaskClient.Tasks.Events;
using Xunit;

namespace GARVOLIX.Tests.MarshalObjects
{
    public class CustomSerializationTests
    {
        [Fact]
        public void WhatTheWriterWritesReadsBackEqual()
        {
            var guid = Guid.NewGuid();
            var date = new DateTime(2024, 5, 6, 7, 8, 9, DateTimeKind.Utc);
            var list = new List<string> { "a", "b" };

            // The bytes are taken only after the using block disposes the writer. They are then
            // read from a fresh MemoryStream over the copy.
            var ms = new MemoryStream();
            using (var bw = new CustomBinaryWriter(ms))
            {
                bw.Write("text");
                // A null string reads back as null, not as an empty string.
                bw.Write((string)null);
                bw.Write(guid);
                bw.Write(date);
                bw.Write(TimeSpan.FromMinutes(90));
                // Nullable values are checked both as null and as set values, each read with its
                // own typed reader.
                bw.WriteNullable((int?)null);
                bw.WriteNullable((int?)42);
                bw.WriteNullable((bool?)true);
                bw.WriteNullable((Guid?)guid);
                // WriteObject(null) reads back as null, and the list reads back equal through the
                // generic ReadObject.
                bw.WriteObject(null);
                bw.WriteObject(list);
                bw.Write(12.5m);
            }

            using (var br = new CustomBinaryReader(new MemoryStream(ms.ToArray())))
            {
                Assert.Equal("text", br.ReadString());
                Assert.Null(br.ReadString());
                Assert.Equal(guid, br.ReadGuid());
                Assert.Equal(date, br.ReadDateTime());
                Assert.Equal(TimeSpan.FromMinutes(90), br.ReadTimeSpan());
                Assert.Null(br.ReadNullableInt32());
                Assert.Equal(42, br.ReadNullableInt32());
                Assert.Equal(true, br.ReadNullableBoolean());
                Assert.Equal(guid, br.ReadNullableGuid());
                Assert.Null(br.ReadObject());
                Assert.Equal(list, br.ReadObject<List<string>>());
                Assert.Equal(12.5m, br.ReadDecimal());
            }
        }

        [Fact]
        public void DataTableKeepsValuesNullsAndRowStates()
        {
            // Row 0 is accepted and then edited, so it is Modified with the original value "one".
            // Row 1 is accepted with a DBNull Name, so it is Unchanged. Row 2 is added after
            // AcceptChanges, so it is Added.
            var table = new DataTable("T");
            table.Columns.Add("Id", typeof(int));
            table.Columns.Add("Name", typeof(string));
            table.Rows.Add(1, "one");
            table.Rows.Add(2, DBNull.Value);
            table.AcceptChanges();
            table.Rows[0]["Name"] = "uno";
            table.Rows.Add(3, "three");

            var set = new DataSet("S");
            // The copy is taken after the edits, so the set's row 0 also reads "uno".
            set.Tables.Add(table.Copy());

            var ms = new MemoryStream();
            using (var bw = new CustomBinaryWriter(ms))
            {
                bw.Write(table);
                bw.WriteObject(set);
            }

            DataTable read;
            DataSet readSet;
            using (var br = new CustomBinaryReader(new MemoryStream(ms.ToArray())))
            {
                read = br.ReadDataTable();
                readSet = br.ReadObject<DataSet>();
            }

            Assert.Equal("S", readSet.DataSetName);
            Assert.Equal("uno", readSet.Tables["T"].Rows[0]["Name"]);

            Assert.Equal("T", read.TableName);
            Assert.Equal(3, read.Rows.Count);
            Assert.Equal(DataRowState.Modified, read.Rows[0].RowState);
            // The Original version must survive the round trip next to the Current value "uno", or
            // the Modified state would lose its old value.
            Assert.Equal("one", read.Rows[0]["Name", DataRowVersion.Original]);
            Assert.Equal("uno", read.Rows[0]["Name"]);
            Assert.Equal(DBNull.Value, read.Rows[1]["Name"]);
            Assert.Equal(DataRowState.Unchanged, read.Rows[1].RowState);
            Assert.Equal(DataRowState.Added, read.Rows[2].RowState);
        }

        [Fact]
        public void TaskCrossesTheWireWithItsStateAndFields()
        {
            // The status and the failed result are set so the copy can show that they cross the
            // wire with the task.
            var task = new SynchronizationTask("server-1", new List<string> { "s2", "s3" });
            task.Status = BpStatus.Running;
            task.Result.SetFailed(new InvalidOperationException("boom"));

            var copy = (SynchronizationTask)TaskSerializer.GetTaskFromByteArray(TaskSerializer.GetByteArrayFromTask(task));

            Assert.Equal(task.Id, copy.Id);
            Assert.Equal(SynchronizationTask.ID, copy.TaskTypeId);
            Assert.Equal(BpStatus.Running, copy.Status);
            // TrackMode, PopulateExceptions and SendOnServer are not set in this test, so the
            // expected values come from the task as it was constructed.
            Assert.Equal(BpTrackMode.Track, copy.TrackMode);
            Assert.True(copy.PopulateExceptions);
            Assert.True(copy.SendOnServer);
            Assert.Equal(new List<string> { "s2", "s3" }, copy.ServerIds);
            Assert.True(copy.Result.IsFailed);
            Assert.Equal("boom", copy.Result.FatalException.Message);
        }

        [Fact]
        public void EventReadBackCanBeSentAgainAsASubEvent()
        {
            // The inner event is itself a read-back copy. The test checks that such a copy can be
            // serialized again inside another event's SubEvents and come back as the same type.
            EventTypeHolder.Instance.RegisterEventType(OpenSettingsWindowEvent.ID, typeof(OpenSettingsWindowEvent));
            var received = TaskSerializer.GetObjectFromByteArray<OpenSettingsWindowEvent>(
                TaskSerializer.GetByteArrayFromObject(new OpenSettingsWindowEvent()));
            var outer = new ArchiveSettingsChanged("server-1");
            outer.SubEvents.Add(received);

            var copy = TaskSerializer.GetObjectFromByteArray<ArchiveSettingsChanged>(TaskSerializer.GetByteArrayFromObject(outer));

            Assert.Equal(ArchiveSettingsChanged.ID, copy.EventTypeId);
            Assert.IsType<OpenSettingsWindowEvent>(Assert.Single(copy.SubEvents));
        }

        [Fact]
        public void UnknownVersionMarkIsRefused()
        {
            // The only content is the string "V9". It is stored under the key "_" of a
            // SerializationInfo, and the BpProgressData deserialization constructor must refuse it
            // with DeserializeVersionException.
            var ms = new MemoryStream();
            using (var bw = new CustomBinaryWriter(ms))
            {
                bw.Write("V9");
            }

            var info = new SerializationInfo(typeof(BpProgressData), new FormatterConverter());
            info.AddValue("_", ms.ToArray());

            Assert.Throws<DeserializeVersionException>(() => new BpProgressData(info, new StreamingContext()));
        }
    }
}
