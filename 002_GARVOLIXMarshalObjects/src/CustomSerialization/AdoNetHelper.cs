/*
 * Turns a DataSet or a single DataTable into a byte array and fills one back from it, through a
 * SerializationWriter and a SerializationReader over a MemoryStream. A set is written as its name
 * and table count, followed by one table record per table. A lone table buffer is just one table
 * record, so the two kinds of buffer cannot be swapped. WriteTable and ReadTableBody must stay in
 * step field for field: table name, then columns with type and nullability, then rows with their
 * state and one or two value sets. The typed variants only forward to the plain ones.
 */
using System;
using System.Data;
using System.IO;

namespace GARVOLIX.MarshalObjects.CustomSerialization
{
    /// <summary>
    /// Packs DataSet and DataTable contents (tables, columns, rows with their row state) into a
    /// compact byte array with <see cref="SerializationWriter"/>, and fills a DataSet or DataTable
    /// back from it. Typed sets and tables are filled in place: tables and columns they already
    /// have are used, missing ones are added.
    /// </summary>
    public static class AdoNetHelper
    {
        /// <summary>
        /// Tables are written in collection order. Relations and constraints are not written to the
        /// buffer.
        /// </summary>
        public static byte[] SerializeDataSet(DataSet ds)
        {
            using (var ms = new MemoryStream())
            {
                using (var writer = new SerializationWriter(ms))
                {
                    // DeserializeDataSet reads this name back first and keeps the target's own
                    // name when it comes back empty.
                    writer.Write(ds.DataSetName);
                    writer.Write(ds.Tables.Count);
                    foreach (DataTable table in ds.Tables)
                    {
                        WriteTable(writer, table);
                    }
                }

                // Read after the writer's using block, so anything the writer still held is
                // flushed. MemoryStream.ToArray still returns the bytes even if disposing the
                // writer closed the stream.
                return ms.ToArray();
            }
        }

        public static byte[] SerializeDataTable(DataTable dt)
        {
            using (var ms = new MemoryStream())
            {
                using (var writer = new SerializationWriter(ms))
                {
                    WriteTable(writer, dt);
                }

                return ms.ToArray();
            }
        }

        /// <summary>
        /// Same buffer layout as a plain set, because a typed set goes through the same table and
        /// column loop.
        /// </summary>
        public static byte[] SerializeTypedDataSet(DataSet ds)
        {
            return SerializeDataSet(ds);
        }

        public static byte[] SerializeTypedDataTable(DataTable dt)
        {
            return SerializeDataTable(dt);
        }

        /// <summary>
        /// Fills the given set in place and returns the same instance. Rows are appended to any
        /// rows the tables already hold.
        /// </summary>
        public static DataSet DeserializeDataSet(DataSet ds, byte[] buffer)
        {
            using (var reader = new SerializationReader(new MemoryStream(buffer)))
            {
                var name = reader.ReadString();
                if (!string.IsNullOrEmpty(name))
                {
                    ds.DataSetName = name;
                }

                var count = reader.ReadInt32();
                for (var i = 0; i < count; i++)
                {
                    var tableName = reader.ReadString();
                    // A table the set already has, matched by name (typed tables included), is
                    // reused. Otherwise a plain table of that name is added.
                    var table = ds.Tables.Contains(tableName) ? ds.Tables[tableName] : ds.Tables.Add(tableName);
                    ReadTableBody(reader, table);
                }
            }

            return ds;
        }

        public static DataTable DeserializeDataTable(DataTable dt, byte[] buffer)
        {
            using (var reader = new SerializationReader(new MemoryStream(buffer)))
            {
                var tableName = reader.ReadString();
                // The stored name is always read, so the reader ends up at the column list. It is
                // applied only when the target table has no name, so a typed table keeps its own.
                if (string.IsNullOrEmpty(dt.TableName))
                {
                    dt.TableName = tableName;
                }

                ReadTableBody(reader, dt);
            }

            return dt;
        }

        public static DataSet DeserializeTypedDataSet(DataSet ds, byte[] buffer)
        {
            return DeserializeDataSet(ds, buffer);
        }

        public static DataTable DeserializeTypedDataTable(DataTable dt, byte[] buffer)
        {
            return DeserializeDataTable(dt, buffer);
        }

        /// <summary>
        /// Layout: name and column count, then per column its name, assembly-qualified type name
        /// and AllowDBNull, then row count, then per row the state as an int followed by its
        /// values.
        /// </summary>
        static void WriteTable(SerializationWriter writer, DataTable table)
        {
            writer.Write(table.TableName);

            writer.Write(table.Columns.Count);
            foreach (DataColumn column in table.Columns)
            {
                writer.Write(column.ColumnName);
                // An assembly-qualified name lets Type.GetType on the reading side find types
                // outside the core library, as long as that assembly can be loaded there.
                writer.Write(column.DataType.AssemblyQualifiedName);
                writer.Write(column.AllowDBNull);
            }

            writer.Write(table.Rows.Count);
            foreach (DataRow row in table.Rows)
            {
                writer.Write((int)row.RowState);
                // A deleted row has no Current version, so only Original is written. A modified
                // row writes Original then Current, so both versions come back. Added and
                // Unchanged rows write Current only.
                switch (row.RowState)
                {
                    case DataRowState.Deleted:
                        WriteValues(writer, row, DataRowVersion.Original);
                        break;
                    case DataRowState.Modified:
                        WriteValues(writer, row, DataRowVersion.Original);
                        WriteValues(writer, row, DataRowVersion.Current);
                        break;
                    default:
                        WriteValues(writer, row, DataRowVersion.Current);
                        break;
                }
            }
        }

        static void WriteValues(SerializationWriter writer, DataRow row, DataRowVersion version)
        {
            for (var i = 0; i < row.Table.Columns.Count; i++)
            {
                // Values go out in the table's column order. The reader maps them through the
                // buffer's column list, not by position in the target.
                writer.WriteObject(row[i, version]);
            }
        }

        static void ReadTableBody(SerializationReader reader, DataTable table)
        {
            // columns[i] is the target column for the buffer's i-th column. A target whose columns
            // are in another order still gets each value in the right place, and its extra columns
            // keep their defaults.
            var columnCount = reader.ReadInt32();
            var columns = new DataColumn[columnCount];
            for (var i = 0; i < columnCount; i++)
            {
                var columnName = reader.ReadString();
                // Throws when the type name cannot be resolved, which stops the load before any
                // row is added.
                var dataType = Type.GetType(reader.ReadString(), true);
                var allowDbNull = reader.ReadBoolean();

                // An existing column is kept as it is, with its own type and AllowDBNull. The
                // buffer's type and nullability apply only to columns added here.
                if (table.Columns.Contains(columnName))
                {
                    columns[i] = table.Columns[columnName];
                }
                else
                {
                    columns[i] = table.Columns.Add(columnName, dataType);
                    columns[i].AllowDBNull = allowDbNull;
                }
            }

            var rowCount = reader.ReadInt32();
            // BeginLoadData pauses notifications, index upkeep and constraint checks for the bulk
            // add. The finally makes EndLoadData run even when a read throws, and EndLoadData is
            // where constraints are checked again.
            table.BeginLoadData();
            try
            {
                for (var r = 0; r < rowCount; r++)
                {
                    // The int uses the DataRowState enum's own numbers, as WriteTable wrote them.
                    var state = (DataRowState)reader.ReadInt32();
                    var row = table.NewRow();
                    ReadValues(reader, row, columns);
                    // Every row enters the table as Added, and the cases below move it to its
                    // stored state. Example: a Modified row stored as Original 10 and Current 12
                    // is added with 10, AcceptChanges makes 10 its original, and the second read
                    // sets 12, leaving it Modified with both versions.
                    table.Rows.Add(row);

                    // A row stored as Added matches no case and stays Added.
                    switch (state)
                    {
                        case DataRowState.Unchanged:
                            row.AcceptChanges();
                            break;
                        case DataRowState.Deleted:
                            // Accepting first makes the values the original version, so Delete
                            // marks the row Deleted instead of removing an Added row from the
                            // table outright.
                            row.AcceptChanges();
                            row.Delete();
                            break;
                        case DataRowState.Modified:
                            row.AcceptChanges();
                            ReadValues(reader, row, columns);
                            break;
                    }
                }
            }
            finally
            {
                table.EndLoadData();
            }
        }

        static void ReadValues(SerializationReader reader, DataRow row, DataColumn[] columns)
        {
            foreach (var column in columns)
            {
                // A Null code from the reader is stored as DBNull.Value, so null and DBNull both
                // end up as DBNull in the row.
                row[column] = reader.ReadObject() ?? DBNull.Value;
            }
        }
    }
}
