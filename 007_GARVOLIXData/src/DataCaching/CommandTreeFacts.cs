using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;

namespace GARVOLIX.Data.DataCaching
{
    /// <summary>
    /// What the caching command needs to know about the store command tree it was made from: is it
    /// a query, which entity sets (tables) it reads or writes, and whether its result can change
    /// without any table changing (current date, new guid).
    /// </summary>
    internal class CommandTreeFacts
    {
        /// <summary>
        /// Canonical functions whose value differs from one call to the next.
        /// </summary>
        private static readonly HashSet<string> NonDeterministicFunctions = new HashSet<string>
            {
                "Edm.CurrentDateTime",
                "Edm.CurrentUtcDateTime",
                "Edm.CurrentDateTimeOffset",
                "Edm.NewGuid"
            };

        public CommandTreeFacts(DbCommandTree commandTree)
        {
            MetadataWorkspace = commandTree.MetadataWorkspace;
            IsQuery = commandTree is DbQueryCommandTree;

            var visitor = new EntitySetAndFunctionVisitor();
            visitor.VisitCommandTree(commandTree);

            AffectedEntitySets = new ReadOnlyCollection<EntitySetBase>(visitor.EntitySets);
            UsesNonDeterministicFunctions = visitor.UsesNonDeterministicFunctions;
        }

        public bool IsQuery { get; private set; }

        public ReadOnlyCollection<EntitySetBase> AffectedEntitySets { get; private set; }

        public bool UsesNonDeterministicFunctions { get; private set; }

        public MetadataWorkspace MetadataWorkspace { get; private set; }

        private class EntitySetAndFunctionVisitor : BasicCommandTreeVisitor
        {
            public readonly List<EntitySetBase> EntitySets = new List<EntitySetBase>();

            public bool UsesNonDeterministicFunctions;

            public override void Visit(DbScanExpression expression)
            {
                if (!EntitySets.Contains(expression.Target))
                {
                    EntitySets.Add(expression.Target);
                }

                base.Visit(expression);
            }

            public override void Visit(DbFunctionExpression expression)
            {
                if (NonDeterministicFunctions.Contains(expression.Function.FullName))
                {
                    UsesNonDeterministicFunctions = true;
                }

                base.Visit(expression);
            }
        }
    }
}
