using System.Collections.Generic;
using System.Data.Entity.Core.Mapping;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Infrastructure;
using GARVOLIX.Data;
using Xunit;

namespace GARVOLIX.Tests.Data
{
    public class ModelTests
    {
        [Fact]
        public void TheContextsMetadataMapsEveryEntitySetToTheDatabaseAndItsClass()
        {
            using (TestDatabase.Create())
            using (var context = new EntityDataModelContainer())
            {
                var workspace = ((IObjectContextAdapter)context).ObjectContext.MetadataWorkspace;
                var errors = new List<EdmSchemaError>();
                ((StorageMappingItemCollection)workspace.GetItemCollection(DataSpace.CSSpace)).GenerateViews(errors);
                Assert.Empty(errors);

                var sets = workspace.GetEntityContainer("EntityDataModelContainer", DataSpace.CSpace).EntitySets;
                Assert.Equal(75, sets.Count);
                workspace.LoadFromAssembly(typeof(EntityDataModelContainer).Assembly);
                Assert.All(sets, set => Assert.Equal(set.Name, workspace.GetObjectSpaceType(set.ElementType).Name));
            }
        }
    }
}
