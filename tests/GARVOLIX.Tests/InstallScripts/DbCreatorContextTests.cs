using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using GARVOLIX.Data;
using GARVOLIX.InstallScripts.DbCreator;
using Xunit;

namespace GARVOLIX.Tests.InstallScripts
{
    public class DbCreatorContextTests
    {
        private static List<string> Read(IDbConnection connection, string sql)
        {
            var rows = new List<string>();
            using (var command = connection.CreateCommand())
            {
                command.CommandText = sql;
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        rows.Add(reader.GetString(0).Trim());
                    }
                }
            }
            return rows;
        }

        [Fact]
        public void UpdateDb_FillsAnEmptyDatabaseWithTheStoreModelOnce()
        {
            var folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Firebird");
            var versions = Directory.GetDirectories(folder).Select(Path.GetFileName).OrderBy(v => v, StringComparer.Ordinal).ToList();
            var files = versions.SelectMany(v => Directory.GetFiles(Path.Combine(folder, v)).Select(Path.GetFileName).OrderBy(f => f, StringComparer.Ordinal)).ToList();
            using (var database = TestDatabase.CreateEmpty())
            {
                var context = new DbCreatorContext(database.Creator);
                var run = new List<string>();
                context.OnNextScript += (sender, e) => run.Add(Path.GetFileName(e.Script));

                context.UpdateDb();
                Assert.Equal(files, run);
                context.UpdateDb();
                Assert.Equal(files.Count, run.Count);

                using (var connection = database.Creator.CreateConnection())
                {
                    connection.Open();
                    Assert.Equal(versions.Last(), Read(connection, "SELECT VERSION FROM MARKER ORDER BY ID DESC").First());
                    Assert.Equal(files.OrderBy(f => f), Read(connection, "SELECT NAME FROM SCRIPT").OrderBy(f => f));
                    // Every table and column of the store model (Model.ssdl) stands in the database.
                    var columns = Read(connection, "SELECT TRIM(RDB$RELATION_NAME) || '.' || TRIM(RDB$FIELD_NAME) FROM RDB$RELATION_FIELDS");
                    XNamespace ssdl = "http://schemas.microsoft.com/ado/2009/11/edm/ssdl";
                    using (var stream = typeof(EntityDataModelContainer).Assembly.GetManifestResourceStream("Model.ssdl"))
                    {
                        var model = XDocument.Load(stream).Root.Elements(ssdl + "EntityType")
                            .SelectMany(t => t.Elements(ssdl + "Property").Select(p => t.Attribute("Name").Value + "." + p.Attribute("Name").Value)).ToList();
                        Assert.Equal(93, model.Select(c => c.Split('.')[0]).Distinct().Count());
                        Assert.Empty(model.Except(columns));
                    }
                }
            }
        }
    }
}
