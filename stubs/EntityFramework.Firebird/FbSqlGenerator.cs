// Stand-in for EF6's Firebird provider (see FbProviderServices.cs): Firebird 3 SQL from EF6's store
// command trees, for the node kinds that 024's repositories produce. Every value goes to the server
// as a parameter; a node kind no query of the project produces throws NotSupportedException.

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Linq;

namespace EntityFramework.Firebird
{
    internal sealed class FbSqlGenerator
    {
        public const char LikeEscape = '~';

        internal sealed class Parameter
        {
            public string Name;
            public DbType DbType;
            public object Value;
        }

        internal sealed class Statement
        {
            public string Sql;
            public List<Parameter> Parameters;
        }

        /// <summary>
        /// What a variable of the tree stands for: a column (its SQL) or a row of named members
        /// (a table's columns, the two sides of a join, a projected row).
        /// </summary>
        private sealed class Sym
        {
            public readonly string Sql;
            public readonly Dictionary<string, Sym> Members;

            public Sym(string sql) { Sql = sql; }
            public Sym(Dictionary<string, Sym> members) { Members = members; }
        }

        /// <summary>
        /// A SELECT being built. Row is what the input's variable stands for; once Columns are set,
        /// Shape names the output columns. An operation that can't join this level wraps it as a
        /// derived table first.
        /// </summary>
        private sealed class Select
        {
            public string From;
            public bool Joined;
            public Sym Row;
            public readonly List<string> Where = new List<string>();
            public List<string> GroupBy;
            public List<string> OrderBy;
            public string Skip;
            public string Fetch;
            public bool Distinct;
            public List<string> Columns;
            public Sym Shape;

            /// <summary>A WHERE or ORDER BY still applies to the input rows.</summary>
            public bool Open
            {
                get { return Columns == null && GroupBy == null && !Distinct && Skip == null && Fetch == null; }
            }

            public bool IsTable
            {
                get { return Open && Where.Count == 0 && OrderBy == null; }
            }
        }

        private readonly List<Parameter> _parameters = new List<Parameter>();
        private readonly Dictionary<string, Sym> _scope = new Dictionary<string, Sym>();
        private int _aliases;

        public static Statement Generate(DbCommandTree tree)
        {
            var generator = new FbSqlGenerator();
            string sql;
            if (tree is DbQueryCommandTree)
            {
                foreach (var p in tree.Parameters)
                {
                    generator._parameters.Add(new Parameter { Name = p.Key, DbType = DbTypeOf(p.Value) });
                }
                var select = generator.Relation(((DbQueryCommandTree)tree).Query);
                generator.EnsureColumns(select);
                sql = ToSql(select);
            }
            else if (tree is DbInsertCommandTree)
            {
                sql = generator.Insert((DbInsertCommandTree)tree);
            }
            else if (tree is DbUpdateCommandTree)
            {
                sql = generator.Update((DbUpdateCommandTree)tree);
            }
            else if (tree is DbDeleteCommandTree)
            {
                var delete = (DbDeleteCommandTree)tree;
                sql = "DELETE FROM " + generator.Target(delete.Target) + " WHERE " + generator.Scalar(delete.Predicate);
            }
            else
            {
                throw new NotSupportedException(tree.GetType().Name);
            }
            return new Statement { Sql = sql, Parameters = generator._parameters };
        }

        #region Modifications

        private string Insert(DbInsertCommandTree tree)
        {
            var table = Target(tree.Target);
            return "INSERT INTO " + table + " (" + string.Join(", ", tree.SetClauses.Cast<DbSetClause>().Select(c => Scalar(c.Property))) +
                   ") VALUES (" + string.Join(", ", tree.SetClauses.Cast<DbSetClause>().Select(c => Operand(c.Value))) + ")" + Returning(tree.Returning);
        }

        private string Update(DbUpdateCommandTree tree)
        {
            if (tree.SetClauses.Count == 0)
            {
                throw new NotSupportedException("DbUpdateCommandTree without set clauses");
            }
            var table = Target(tree.Target);
            return "UPDATE " + table + " SET " +
                   string.Join(", ", tree.SetClauses.Cast<DbSetClause>().Select(c => Scalar(c.Property) + " = " + Operand(c.Value))) +
                   " WHERE " + Scalar(tree.Predicate) + Returning(tree.Returning);
        }

        /// <summary>
        /// The modified table; its variable stands for its bare column names.
        /// </summary>
        private string Target(DbExpressionBinding target)
        {
            var set = ((DbScanExpression)target.Expression).Target;
            _scope[target.VariableName] = TableRow(null, set.ElementType);
            return TableName(set);
        }

        /// <summary>
        /// Store-generated values (the ids the triggers fill) come back by RETURNING, named as the
        /// properties EF reads them into.
        /// </summary>
        private string Returning(DbExpression returning)
        {
            if (returning == null)
            {
                return string.Empty;
            }
            var row = Value(returning);
            return " RETURNING " + string.Join(", ", row.Members.Values.Select(m => m.Sql));
        }

        #endregion

        #region Relations

        private Select Relation(DbExpression e)
        {
            switch (e.ExpressionKind)
            {
                case DbExpressionKind.Scan:
                {
                    var set = ((DbScanExpression)e).Target;
                    var alias = NewAlias();
                    return new Select { From = TableName(set) + " " + alias, Row = TableRow(alias, set.ElementType) };
                }
                case DbExpressionKind.Filter:
                {
                    var filter = (DbFilterExpression)e;
                    var s = Relation(filter.Input.Expression);
                    if (!s.Open) s = Wrap(s);
                    s.Where.Add(In(filter.Input.VariableName, s.Row, () => Scalar(filter.Predicate)));
                    return s;
                }
                case DbExpressionKind.Project:
                {
                    var project = (DbProjectExpression)e;
                    var s = Relation(project.Input.Expression);
                    if (s.Columns != null) s = Wrap(s);
                    SetColumns(s, In(project.Input.VariableName, s.Row, () => Value(project.Projection)));
                    return s;
                }
                case DbExpressionKind.Sort:
                {
                    var sort = (DbSortExpression)e;
                    var s = Relation(sort.Input.Expression);
                    if (!s.Open) s = Wrap(s);
                    s.OrderBy = In(sort.Input.VariableName, s.Row, () => OrderBy(sort.SortOrder));
                    return s;
                }
                case DbExpressionKind.Skip:
                {
                    var skip = (DbSkipExpression)e;
                    var s = Relation(skip.Input.Expression);
                    if (!s.Open) s = Wrap(s);
                    s.OrderBy = In(skip.Input.VariableName, s.Row, () => OrderBy(skip.SortOrder));
                    s.Skip = Operand(skip.Count);
                    return s;
                }
                case DbExpressionKind.Limit:
                {
                    var limit = (DbLimitExpression)e;
                    if (limit.WithTies)
                    {
                        throw new NotSupportedException("DbLimitExpression WithTies");
                    }
                    var s = Relation(limit.Argument);
                    if (s.Fetch != null) s = Wrap(s);
                    s.Fetch = Operand(limit.Limit);
                    return s;
                }
                case DbExpressionKind.Distinct:
                {
                    var s = Relation(((DbDistinctExpression)e).Argument);
                    if (s.Distinct || s.Skip != null || s.Fetch != null || s.OrderBy != null) s = Wrap(s);
                    EnsureColumns(s);
                    s.Distinct = true;
                    return s;
                }
                case DbExpressionKind.GroupBy:
                    return GroupBy((DbGroupByExpression)e);
                case DbExpressionKind.InnerJoin:
                case DbExpressionKind.LeftOuterJoin:
                    return Join((DbJoinExpression)e);
                case DbExpressionKind.NewInstance:
                {
                    // A one-row collection (EF's single-row table under a scalar query).
                    var rows = ((DbNewInstanceExpression)e).Arguments;
                    if (rows.Count != 1)
                    {
                        throw new NotSupportedException("DbNewInstanceExpression of " + rows.Count + " rows");
                    }
                    return new Select { From = "RDB$DATABASE " + NewAlias(), Row = Value(rows[0]) };
                }
                default:
                    // Kinds such as UnionAll, CrossJoin and FullOuterJoin throw
                    // NotSupportedException in this stub, whereas EF6's Firebird provider
                    // translates them to SQL.
                    throw NotSupported(e);
            }
        }

        private Select GroupBy(DbGroupByExpression group)
        {
            var s = Relation(group.Input.Expression);
            if (!s.Open || s.OrderBy != null) s = Wrap(s);
            var names = ((RowType)((CollectionType)group.ResultType.EdmType).TypeUsage.EdmType).Properties.Select(p => p.Name).ToList();
            var values = In(group.Input.VariableName, s.Row, () => In(group.Input.GroupVariableName, s.Row, () =>
                group.Keys.Select(Scalar).ToList().Concat(group.Aggregates.Select(Aggregate)).ToList()));
            if (group.Keys.Count > 0)
            {
                s.GroupBy = values.Take(group.Keys.Count).ToList();
            }
            var shape = new Dictionary<string, Sym>();
            for (var i = 0; i < names.Count; i++)
            {
                shape.Add(names[i], new Sym(values[i]));
            }
            SetColumns(s, new Sym(shape));
            return s;
        }

        private string Aggregate(DbAggregate aggregate)
        {
            var function = aggregate as DbFunctionAggregate;
            if (function == null)
            {
                throw new NotSupportedException(aggregate.GetType().Name);
            }
            var name = function.Function.Name;
            var distinct = function.Distinct ? "DISTINCT " : string.Empty;
            switch (name)
            {
                case "Count":
                case "BigCount":
                {
                    var argument = function.Arguments[0] is DbConstantExpression ? "*" : distinct + Scalar(function.Arguments[0]);
                    // Firebird counts in BIGINT; EF reads Count as Int32.
                    return name == "Count" ? "CAST(COUNT(" + argument + ") AS INTEGER)" : "COUNT(" + argument + ")";
                }
                case "Max":
                case "Min":
                    return name.ToUpperInvariant() + "(" + distinct + Scalar(function.Arguments[0]) + ")";
                default:
                    // Sum and Avg throw here in this stub, whereas EF6's Firebird provider
                    // translates them to SUM and AVG.
                    throw new NotSupportedException("Aggregate " + function.Function.FullName);
            }
        }

        /// <summary>
        /// Include and navigation properties: a table (or, on the left, a join) stays in the FROM
        /// clause, anything else becomes a derived table. The joined row holds each side under its
        /// variable's name.
        /// </summary>
        private Select Join(DbJoinExpression join)
        {
            var left = Relation(join.Left.Expression);
            if (!left.IsTable) left = Wrap(left);
            var right = Relation(join.Right.Expression);
            if (!right.IsTable || right.Joined) right = Wrap(right);
            var row = new Sym(new Dictionary<string, Sym> { { join.Left.VariableName, left.Row }, { join.Right.VariableName, right.Row } });
            var keyword = join.ExpressionKind == DbExpressionKind.InnerJoin ? " INNER JOIN " : " LEFT OUTER JOIN ";
            var on = In(join.Left.VariableName, left.Row, () => In(join.Right.VariableName, right.Row, () => Scalar(join.JoinCondition)));
            return new Select { From = left.From + keyword + right.From + " ON " + on, Joined = true, Row = row };
        }

        private List<string> OrderBy(IList<DbSortClause> clauses)
        {
            return clauses.Select(c => Scalar(c.Expression) + (c.Ascending ? " ASC" : " DESC")).ToList();
        }

        private Select Wrap(Select s)
        {
            EnsureColumns(s);
            var alias = NewAlias();
            return new Select { From = "(" + ToSql(s) + ") " + alias, Row = Rebase(s.Shape, alias) };
        }

        private void EnsureColumns(Select s)
        {
            if (s.Columns == null)
            {
                SetColumns(s, s.Row);
            }
        }

        /// <summary>
        /// Projects the row: a member column keeps its member's name, the columns of nested rows
        /// get numbered names.
        /// </summary>
        private static void SetColumns(Select s, Sym row)
        {
            s.Columns = new List<string>();
            s.Shape = Flatten(row, s.Columns, row.Members == null ? "C" : null, true);
        }

        private static Sym Flatten(Sym sym, List<string> columns, string name, bool top)
        {
            if (sym.Members == null)
            {
                var column = Quote(name ?? "_" + (columns.Count + 1));
                columns.Add(sym.Sql + " AS " + column);
                return new Sym(column);
            }
            var members = new Dictionary<string, Sym>();
            foreach (var member in sym.Members)
            {
                members.Add(member.Key, Flatten(member.Value, columns, top && member.Value.Members == null ? member.Key : null, false));
            }
            return new Sym(members);
        }

        private static Sym Rebase(Sym shape, string alias)
        {
            return shape.Members == null
                ? new Sym(alias + "." + shape.Sql)
                : new Sym(shape.Members.ToDictionary(m => m.Key, m => Rebase(m.Value, alias)));
        }

        private static string ToSql(Select s)
        {
            var sql = "SELECT " + (s.Distinct ? "DISTINCT " : string.Empty) + string.Join(", ", s.Columns) + " FROM " + s.From;
            if (s.Where.Count > 0) sql += " WHERE " + string.Join(" AND ", s.Where.Select(w => "(" + w + ")"));
            if (s.GroupBy != null) sql += " GROUP BY " + string.Join(", ", s.GroupBy);
            if (s.OrderBy != null) sql += " ORDER BY " + string.Join(", ", s.OrderBy);
            if (s.Skip != null) sql += " OFFSET " + s.Skip + " ROWS";
            if (s.Fetch != null) sql += " FETCH NEXT " + s.Fetch + " ROWS ONLY";
            return sql;
        }

        private static Sym TableRow(string alias, EntityTypeBase type)
        {
            var prefix = alias == null ? string.Empty : alias + ".";
            return new Sym(type.Members.OfType<EdmProperty>().ToDictionary(p => p.Name, p => new Sym(prefix + Quote(p.Name))));
        }

        private static string TableName(EntitySetBase set)
        {
            var entitySet = set as EntitySet;
            return Quote(entitySet != null && !string.IsNullOrEmpty(entitySet.Table) ? entitySet.Table : set.Name);
        }

        private string NewAlias()
        {
            return "A" + ++_aliases;
        }

        #endregion

        #region Scalars

        /// <summary>
        /// A projected value: a row (new instance, a variable, a member holding a row) or a column.
        /// </summary>
        private Sym Value(DbExpression e)
        {
            var instance = e as DbNewInstanceExpression;
            if (instance != null && instance.ResultType.EdmType is RowType)
            {
                var members = new Dictionary<string, Sym>();
                var properties = ((RowType)instance.ResultType.EdmType).Properties;
                for (var i = 0; i < properties.Count; i++)
                {
                    members.Add(properties[i].Name, Value(instance.Arguments[i]));
                }
                return new Sym(members);
            }
            return Resolve(e) ?? new Sym(Scalar(e));
        }

        private Sym Resolve(DbExpression e)
        {
            var variable = e as DbVariableReferenceExpression;
            if (variable != null)
            {
                Sym sym;
                if (!_scope.TryGetValue(variable.VariableName, out sym))
                {
                    throw new NotSupportedException("Unbound variable " + variable.VariableName);
                }
                return sym;
            }
            var property = e as DbPropertyExpression;
            if (property != null)
            {
                var instance = Resolve(property.Instance);
                if (instance == null || instance.Members == null)
                {
                    throw NotSupported(e);
                }
                return instance.Members[property.Property.Name];
            }
            return null;
        }

        private string Scalar(DbExpression e)
        {
            switch (e.ExpressionKind)
            {
                case DbExpressionKind.Constant:
                    return Constant((DbConstantExpression)e, true);
                case DbExpressionKind.Null:
                    return "CAST(NULL AS " + SqlType(e.ResultType, null) + ")";
                case DbExpressionKind.ParameterReference:
                    return "CAST(@" + ((DbParameterReferenceExpression)e).ParameterName + " AS " + SqlType(e.ResultType, null) + ")";
                case DbExpressionKind.Property:
                case DbExpressionKind.VariableReference:
                {
                    var sym = Resolve(e);
                    if (sym.Members != null)
                    {
                        throw new NotSupportedException(e.ExpressionKind + " of a row in a scalar position");
                    }
                    return sym.Sql;
                }
                case DbExpressionKind.Equals:
                    return Compare((DbComparisonExpression)e, " = ");
                case DbExpressionKind.NotEquals:
                    return Compare((DbComparisonExpression)e, " <> ");
                case DbExpressionKind.LessThan:
                    return Compare((DbComparisonExpression)e, " < ");
                case DbExpressionKind.LessThanOrEquals:
                    return Compare((DbComparisonExpression)e, " <= ");
                case DbExpressionKind.GreaterThan:
                    return Compare((DbComparisonExpression)e, " > ");
                case DbExpressionKind.GreaterThanOrEquals:
                    return Compare((DbComparisonExpression)e, " >= ");
                case DbExpressionKind.And:
                    return "(" + Scalar(((DbAndExpression)e).Left) + " AND " + Scalar(((DbAndExpression)e).Right) + ")";
                case DbExpressionKind.Or:
                    return "(" + Scalar(((DbOrExpression)e).Left) + " OR " + Scalar(((DbOrExpression)e).Right) + ")";
                case DbExpressionKind.Not:
                    return "NOT (" + Scalar(((DbNotExpression)e).Argument) + ")";
                case DbExpressionKind.IsNull:
                    return "(" + Scalar(((DbIsNullExpression)e).Argument) + " IS NULL)";
                case DbExpressionKind.Like:
                {
                    var like = (DbLikeExpression)e;
                    var escape = like.Escape.ExpressionKind == DbExpressionKind.Null ? string.Empty : " ESCAPE " + Operand(like.Escape);
                    return "(" + Scalar(like.Argument) + " LIKE " + Operand(like.Pattern) + escape + ")";
                }
                case DbExpressionKind.In:
                {
                    var @in = (DbInExpression)e;
                    return "(" + Scalar(@in.Item) + " IN (" + string.Join(", ", @in.List.Select(Operand)) + "))";
                }
                case DbExpressionKind.IsEmpty:
                    return "NOT EXISTS (" + Subquery(((DbIsEmptyExpression)e).Argument) + ")";
                case DbExpressionKind.Element:
                {
                    var s = Relation(((DbElementExpression)e).Argument);
                    EnsureColumns(s);
                    return "(" + ToSql(s) + ")";
                }
                case DbExpressionKind.Case:
                {
                    var @case = (DbCaseExpression)e;
                    var sql = "CASE";
                    for (var i = 0; i < @case.When.Count; i++)
                    {
                        sql += " WHEN " + Scalar(@case.When[i]) + " THEN " + Scalar(@case.Then[i]);
                    }
                    return sql + " ELSE " + Scalar(@case.Else) + " END";
                }
                case DbExpressionKind.Cast:
                    return "CAST(" + Scalar(((DbCastExpression)e).Argument) + " AS " + SqlType(e.ResultType, null) + ")";
                case DbExpressionKind.Function:
                    return Function((DbFunctionExpression)e);
                default:
                    // Arithmetic kinds such as Plus, Minus and Multiply throw in this stub,
                    // whereas EF6's Firebird provider writes them as SQL operators.
                    throw NotSupported(e);
            }
        }

        /// <summary>
        /// Any() and navigation collections reach here as IsEmpty, under Not when asked for rows.
        /// </summary>
        private string Subquery(DbExpression e)
        {
            var s = Relation(e);
            if (s.Columns == null)
            {
                s.Columns = new List<string> { "1" };
            }
            return ToSql(s);
        }

        /// <summary>
        /// A value compared with a column takes the column's type; two values are cast.
        /// </summary>
        private string Compare(DbComparisonExpression e, string op)
        {
            var leftValue = IsValue(e.Left);
            var rightValue = IsValue(e.Right);
            var left = leftValue && !rightValue ? Operand(e.Left) : Scalar(e.Left);
            var right = rightValue && !leftValue ? Operand(e.Right) : Scalar(e.Right);
            return "(" + left + op + right + ")";
        }

        private static bool IsValue(DbExpression e)
        {
            return e.ExpressionKind == DbExpressionKind.Constant || e.ExpressionKind == DbExpressionKind.ParameterReference;
        }

        /// <summary>
        /// A value where the server gives it the type of its place (a column, LIKE, IN, OFFSET).
        /// </summary>
        private string Operand(DbExpression e)
        {
            switch (e.ExpressionKind)
            {
                case DbExpressionKind.Constant:
                    return Constant((DbConstantExpression)e, false);
                case DbExpressionKind.ParameterReference:
                    return "@" + ((DbParameterReferenceExpression)e).ParameterName;
                case DbExpressionKind.Null:
                    return "NULL";
                default:
                    return Scalar(e);
            }
        }

        private string Constant(DbConstantExpression e, bool typed)
        {
            if (e.Value is bool)
            {
                return (bool)e.Value ? "TRUE" : "FALSE";
            }
            var name = "v_" + _parameters.Count;
            _parameters.Add(new Parameter { Name = name, DbType = DbTypeOf(e.ResultType), Value = e.Value });
            var s = e.Value as string;
            return typed ? "CAST(@" + name + " AS " + SqlType(e.ResultType, s == null ? (int?)null : Math.Max(1, s.Length)) + ")" : "@" + name;
        }

        private static readonly Dictionary<string, string> Functions = new Dictionary<string, string>
        {
            { "ToUpper", "UPPER({0})" },
            { "ToLower", "LOWER({0})" },
            { "Trim", "TRIM({0})" },
        };

        private string Function(DbFunctionExpression e)
        {
            string format;
            if (e.Function.NamespaceName != "Edm" || !Functions.TryGetValue(e.Function.Name, out format))
            {
                // Only the Edm functions ToUpper, ToLower and Trim translate in this stub. EF6's
                // Firebird provider also translates other canonical functions, such as Length and
                // Substring.
                throw new NotSupportedException("Function " + e.Function.FullName);
            }
            return string.Format(format, e.Arguments.Select(Scalar).Cast<object>().ToArray());
        }

        #endregion

        private T In<T>(string variable, Sym sym, Func<T> translate)
        {
            Sym previous;
            var had = _scope.TryGetValue(variable, out previous);
            _scope[variable] = sym;
            try
            {
                return translate();
            }
            finally
            {
                if (had) _scope[variable] = previous;
                else _scope.Remove(variable);
            }
        }

        private static string SqlType(TypeUsage type, int? length)
        {
            var primitive = type.EdmType as PrimitiveType;
            if (primitive == null)
            {
                throw new NotSupportedException("Type " + type.EdmType.Name);
            }
            switch (primitive.PrimitiveTypeKind)
            {
                case PrimitiveTypeKind.Boolean: return "BOOLEAN";
                case PrimitiveTypeKind.Int16: return "SMALLINT";
                case PrimitiveTypeKind.Int32: return "INTEGER";
                case PrimitiveTypeKind.Int64: return "BIGINT";
                case PrimitiveTypeKind.Single: return "FLOAT";
                case PrimitiveTypeKind.Double: return "DOUBLE PRECISION";
                case PrimitiveTypeKind.DateTime: return "TIMESTAMP";
                case PrimitiveTypeKind.Binary: return "BLOB SUB_TYPE 0";
                case PrimitiveTypeKind.Guid: return "VARCHAR(36)";
                case PrimitiveTypeKind.String:
                    if (primitive.Name == "clob") return "BLOB SUB_TYPE TEXT";
                    Facet max;
                    if (length == null && type.Facets.TryGetValue("MaxLength", false, out max) && max.Value != null && !max.IsUnbounded && (int)max.Value <= 8191)
                    {
                        length = (int)max.Value;
                    }
                    return "VARCHAR(" + (length ?? 8191) + ")";
                default:
                    throw new NotSupportedException("Type " + primitive.PrimitiveTypeKind);
            }
        }

        private static DbType DbTypeOf(TypeUsage type)
        {
            var primitive = type.EdmType as PrimitiveType;
            switch (primitive == null ? (PrimitiveTypeKind?)null : primitive.PrimitiveTypeKind)
            {
                case PrimitiveTypeKind.Boolean: return DbType.Boolean;
                case PrimitiveTypeKind.Int16: return DbType.Int16;
                case PrimitiveTypeKind.Int32: return DbType.Int32;
                case PrimitiveTypeKind.Int64: return DbType.Int64;
                case PrimitiveTypeKind.Single: return DbType.Single;
                case PrimitiveTypeKind.Double: return DbType.Double;
                case PrimitiveTypeKind.DateTime: return DbType.DateTime;
                case PrimitiveTypeKind.Binary: return DbType.Binary;
                case PrimitiveTypeKind.String: return DbType.String;
                // A Guid reaches the tree only as guid.ToString() (a cast to string): its text.
                case PrimitiveTypeKind.Guid: return DbType.String;
                default: throw new NotSupportedException("Parameter type " + type.EdmType.Name);
            }
        }

        private static string Quote(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }

        private static NotSupportedException NotSupported(DbExpression e)
        {
            return new NotSupportedException("Firebird SQL for " + e.GetType().Name + " (" + e.ExpressionKind + ")");
        }
    }
}
