// Stand-in for EF6's Firebird provider (EntityFramework.Firebird), which no registry here serves.
// Written from its callers: the server's App.config registers FbProviderServices for the invariant
// name FirebirdSql.Data.FirebirdClient, 024's repositories query and save through it, and 007's
// CachingProviderServices wraps it. Connections, commands and readers are the served
// FirebirdSql.Data.FirebirdClient's; this assembly only gives EF6 the provider manifest (Firebird
// store types) and turns EF6's command trees into Firebird 3 SQL (FbSqlGenerator).

using System;
using System.Data;
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Infrastructure.DependencyResolution;
using System.IO;
using System.Text;
using System.Xml;
using FirebirdSql.Data.FirebirdClient;

namespace EntityFramework.Firebird
{
    /// <summary>
    /// EF6 provider services for FirebirdSql.Data.FirebirdClient.
    /// </summary>
    public sealed class FbProviderServices : DbProviderServices
    {
        public const string ProviderInvariantName = "FirebirdSql.Data.FirebirdClient";

        /// <summary>
        /// The instance EF6 looks for on a provider type named in the config file.
        /// </summary>
        public static readonly FbProviderServices Instance = new FbProviderServices();

        private FbProviderServices()
        {
            // The ADO.NET factory is not registered in machine.config under Mono: resolve it here,
            // both ways (invariant name -> factory, factory -> invariant name).
            AddDependencyResolver(new SingletonDependencyResolver<DbProviderFactory>(FirebirdClientFactory.Instance, ProviderInvariantName));
            AddDependencyResolver(new SingletonDependencyResolver<IProviderInvariantName>(new InvariantName(), FirebirdClientFactory.Instance));
        }

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            return new FbCommandDefinition(FbSqlGenerator.Generate(commandTree));
        }

        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            return FbProviderManifest.Token;
        }

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            return new FbProviderManifest();
        }

        protected override void SetDbParameterValue(DbParameter parameter, TypeUsage parameterType, object value)
        {
            parameter.Value = value ?? DBNull.Value;
        }

        /// <summary>
        /// EF's default database initializer asks this before the first query: the database exists
        /// when a connection to it opens.
        /// </summary>
        protected override bool DbDatabaseExists(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
        {
            if (connection.State == ConnectionState.Open)
            {
                return true;
            }
            try
            {
                using (var probe = new FbConnection(connection.ConnectionString))
                {
                    probe.Open();
                    return true;
                }
            }
            catch (FbException)
            {
                return false;
            }
        }

        private sealed class InvariantName : IProviderInvariantName
        {
            public string Name { get { return ProviderInvariantName; } }
        }
    }

    /// <summary>
    /// A generated statement: its SQL text and the parameters each new command gets.
    /// </summary>
    internal sealed class FbCommandDefinition : DbCommandDefinition
    {
        private readonly FbSqlGenerator.Statement _statement;

        public FbCommandDefinition(FbSqlGenerator.Statement statement)
        {
            _statement = statement;
        }

        public override DbCommand CreateCommand()
        {
            var command = new FbCommand(_statement.Sql);
            foreach (var p in _statement.Parameters)
            {
                command.Parameters.Add(new FbParameter { ParameterName = p.Name, DbType = p.DbType, Value = p.Value });
            }
            return command;
        }
    }

    /// <summary>
    /// The store types of the model's SSDL (manifest token "3", Firebird 3) and their EDM types.
    /// </summary>
    internal sealed class FbProviderManifest : DbXmlEnabledProviderManifest
    {
        public const string Token = "3";

        /// <summary>
        /// Firebird types as the SSDL names them: smallint, int, bigint, float, double, timestamp,
        /// varchar(n) (UTF8), clob (BLOB SUB_TYPE TEXT), blob (BLOB SUB_TYPE 0), and boolean for
        /// the values of predicates.
        /// </summary>
        private const string ManifestXml =
            "<ProviderManifest Namespace=\"Firebird\" xmlns=\"http://schemas.microsoft.com/ado/2006/04/edm/providermanifest\"><Types>" +
            "<Type Name=\"smallint\" PrimitiveTypeKind=\"Int16\"/>" +
            "<Type Name=\"int\" PrimitiveTypeKind=\"Int32\"/>" +
            "<Type Name=\"bigint\" PrimitiveTypeKind=\"Int64\"/>" +
            "<Type Name=\"float\" PrimitiveTypeKind=\"Single\"/>" +
            "<Type Name=\"double\" PrimitiveTypeKind=\"Double\"/>" +
            "<Type Name=\"boolean\" PrimitiveTypeKind=\"Boolean\"/>" +
            "<Type Name=\"timestamp\" PrimitiveTypeKind=\"DateTime\"><FacetDescriptions><Precision DefaultValue=\"4\" Constant=\"true\"/></FacetDescriptions></Type>" +
            "<Type Name=\"varchar\" PrimitiveTypeKind=\"String\"><FacetDescriptions><MaxLength Minimum=\"1\" Maximum=\"8191\" DefaultValue=\"8191\" Constant=\"false\"/>" +
            "<Unicode DefaultValue=\"true\" Constant=\"true\"/><FixedLength DefaultValue=\"false\" Constant=\"true\"/></FacetDescriptions></Type>" +
            "<Type Name=\"clob\" PrimitiveTypeKind=\"String\"><FacetDescriptions><MaxLength DefaultValue=\"2147483647\" Constant=\"true\"/>" +
            "<Unicode DefaultValue=\"true\" Constant=\"true\"/><FixedLength DefaultValue=\"false\" Constant=\"true\"/></FacetDescriptions></Type>" +
            "<Type Name=\"blob\" PrimitiveTypeKind=\"Binary\"><FacetDescriptions><MaxLength DefaultValue=\"2147483647\" Constant=\"true\"/>" +
            "<FixedLength DefaultValue=\"false\" Constant=\"true\"/></FacetDescriptions></Type>" +
            "</Types><Functions/></ProviderManifest>";

        public FbProviderManifest()
            : base(XmlReader.Create(new StringReader(ManifestXml)))
        {
        }

        public override TypeUsage GetEdmType(TypeUsage storeType)
        {
            var edm = PrimitiveType.GetEdmPrimitiveType(((PrimitiveType)storeType.EdmType).PrimitiveTypeKind);
            switch (storeType.EdmType.Name)
            {
                case "varchar":
                    Facet max;
                    return storeType.Facets.TryGetValue("MaxLength", false, out max) && max.Value != null && !max.IsUnbounded
                        ? TypeUsage.CreateStringTypeUsage(edm, true, false, (int)max.Value)
                        : TypeUsage.CreateStringTypeUsage(edm, true, false);
                case "clob":
                    return TypeUsage.CreateStringTypeUsage(edm, true, false);
                case "blob":
                    return TypeUsage.CreateBinaryTypeUsage(edm, false);
                case "timestamp":
                    return TypeUsage.CreateDateTimeTypeUsage(edm, null);
                default:
                    return TypeUsage.CreateDefaultTypeUsage(edm);
            }
        }

        public override TypeUsage GetStoreType(TypeUsage edmType)
        {
            var primitive = edmType.EdmType as PrimitiveType;
            if (primitive == null)
            {
                throw new NotSupportedException("Store type for " + edmType.EdmType.Name);
            }
            string name;
            switch (primitive.PrimitiveTypeKind)
            {
                case PrimitiveTypeKind.Int16: name = "smallint"; break;
                case PrimitiveTypeKind.Int32: name = "int"; break;
                case PrimitiveTypeKind.Int64: name = "bigint"; break;
                case PrimitiveTypeKind.Single: name = "float"; break;
                case PrimitiveTypeKind.Double: name = "double"; break;
                case PrimitiveTypeKind.Boolean: name = "boolean"; break;
                case PrimitiveTypeKind.DateTime: name = "timestamp"; break;
                case PrimitiveTypeKind.Binary: name = "blob"; break;
                case PrimitiveTypeKind.String:
                    Facet max;
                    var bounded = edmType.Facets.TryGetValue("MaxLength", false, out max) && max.Value != null && !max.IsUnbounded && (int)max.Value <= 8191;
                    return bounded
                        ? TypeUsage.CreateStringTypeUsage(StoreTypeNameToStorePrimitiveType["varchar"], true, false, (int)max.Value)
                        : TypeUsage.CreateStringTypeUsage(StoreTypeNameToStorePrimitiveType["clob"], true, false);
                default:
                    throw new NotSupportedException("Store type for " + primitive.PrimitiveTypeKind);
            }
            return TypeUsage.CreateDefaultTypeUsage(StoreTypeNameToStorePrimitiveType[name]);
        }

        protected override XmlReader GetDbInformation(string informationType)
        {
            throw new NotSupportedException(informationType);
        }

        public override bool SupportsEscapingLikeArgument(out char escapeCharacter)
        {
            escapeCharacter = FbSqlGenerator.LikeEscape;
            return true;
        }

        public override string EscapeLikeArgument(string argument)
        {
            var sb = new StringBuilder(argument.Length);
            foreach (var c in argument)
            {
                if (c == '%' || c == '_' || c == FbSqlGenerator.LikeEscape)
                {
                    sb.Append(FbSqlGenerator.LikeEscape);
                }
                sb.Append(c);
            }
            return sb.ToString();
        }

        public override bool SupportsInExpression()
        {
            return true;
        }
    }
}
