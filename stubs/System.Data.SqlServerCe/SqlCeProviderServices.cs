// Stand-in for SQL Server Compact 4.0's Entity Framework provider (registered for "System.Data.SqlServerCe.4.0"):
// Entity Framework's SQL Server provider services write the SQL from the command trees; the commands then run on
// the SqlCeConnection with that SQL turned into SQLite's (SqlCeDialect).
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.SqlServer;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeProviderServices : DbProviderServices
    {
        public static readonly SqlCeProviderServices Instance = new SqlCeProviderServices();

        private const string SqlServerManifestToken = "2008";

        private SqlCeProviderServices()
        {
        }

        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            return "4.0";
        }

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            // The token is ignored and SQL Server 2008's manifest supplies the store types, unlike
            // SQL Server Compact's own provider, whose manifest has the Compact type set.
            return SqlProviderServices.Instance.GetProviderManifest(SqlServerManifestToken);
        }

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            DbCommandDefinition sqlDefinition = SqlProviderServices.Instance.CreateCommandDefinition(providerManifest, commandTree);
            return new SqlCeCommandDefinition(sqlDefinition, ResultTypes(commandTree));
        }

        /// <summary>The CLR types of the columns a command tree returns; null for a tree that returns no rows.</summary>
        private static Type[] ResultTypes(DbCommandTree commandTree)
        {
            TypeUsage resultType = null;
            if (commandTree is DbQueryCommandTree)
                resultType = ((DbQueryCommandTree)commandTree).Query.ResultType;
            else if (commandTree is DbInsertCommandTree && ((DbInsertCommandTree)commandTree).Returning != null)
                resultType = ((DbInsertCommandTree)commandTree).Returning.ResultType;
            else if (commandTree is DbUpdateCommandTree && ((DbUpdateCommandTree)commandTree).Returning != null)
                resultType = ((DbUpdateCommandTree)commandTree).Returning.ResultType;
            if (resultType == null)
                return null;
            EdmType edmType = resultType.EdmType;
            if (edmType is CollectionType)
                edmType = ((CollectionType)edmType).TypeUsage.EdmType;
            var rowType = edmType as RowType;
            if (rowType == null)
                return null;
            var types = new List<Type>();
            foreach (EdmProperty property in rowType.Properties)
            {
                var primitive = property.TypeUsage.EdmType as PrimitiveType;
                types.Add(primitive != null ? primitive.ClrEquivalentType : null);
            }
            return types.ToArray();
        }

        private sealed class SqlCeCommandDefinition : DbCommandDefinition
        {
            private readonly DbCommandDefinition _sqlDefinition;
            private readonly Type[] _resultTypes;

            internal SqlCeCommandDefinition(DbCommandDefinition sqlDefinition, Type[] resultTypes)
            {
                _sqlDefinition = sqlDefinition;
                _resultTypes = resultTypes;
            }

            public override DbCommand CreateCommand()
            {
                DbCommand sqlCommand = _sqlDefinition.CreateCommand();
                var command = new SqlCeCommand(sqlCommand.CommandText);
                command.CommandType = sqlCommand.CommandType;
                command.ResultTypes = _resultTypes;
                // Only the name, direction, nullability and value reach each new parameter, not
                // the type, size, precision or scale set by the SQL Server definition, unlike the
                // Compact provider's commands, whose parameters keep them.
                foreach (DbParameter sqlParameter in sqlCommand.Parameters)
                {
                    DbParameter parameter = command.CreateParameter();
                    parameter.ParameterName = sqlParameter.ParameterName;
                    parameter.Direction = sqlParameter.Direction;
                    parameter.IsNullable = sqlParameter.IsNullable;
                    parameter.Value = sqlParameter.Value;
                    command.Parameters.Add(parameter);
                }
                return command;
            }
        }
    }
}
