// Stand-in for SMO's Microsoft.SqlServer.Management.Smo.Database: one schema of the MariaDB server,
// its objects listed from information_schema.
using System;
using System.Collections.Generic;
using Microsoft.SqlServer.Management.Common;
using MySqlConnector;

namespace Microsoft.SqlServer.Management.Smo
{
    public class Database
    {
        /// <summary>
        /// MariaDB's own schemas; every object in them is a system object.
        /// </summary>
        private static readonly string[] SystemSchemas = { "mysql", "sys", "information_schema", "performance_schema" };

        /// <summary>
        /// Functions, with mysql.proc's aggregate column still to be compared with 'GROUP'.
        /// </summary>
        private const string FunctionsSql =
            "SELECT r.ROUTINE_NAME FROM information_schema.ROUTINES r JOIN mysql.proc p " +
            "ON p.db = r.ROUTINE_SCHEMA AND p.name = r.ROUTINE_NAME AND p.type = r.ROUTINE_TYPE " +
            "WHERE r.ROUTINE_SCHEMA = @db AND r.ROUTINE_TYPE = 'FUNCTION' AND p.aggregate ";

        internal Database(ServerConnection connection, string name)
        {
            Connection = connection;
            Name = name;
        }

        internal ServerConnection Connection { get; }

        /// <summary>
        /// This is internal here, whereas SMO's Database.Name is public.
        /// </summary>
        internal string Name { get; }

        /// <summary>
        /// SMO exposes this as the public IsSystemObject. Here it is internal and judged by the
        /// schema name alone.
        /// </summary>
        internal bool IsSystem => Array.IndexOf(SystemSchemas, Name.ToLowerInvariant()) != -1;

        /// <summary>
        /// Each read runs a new query and returns a plain list, whereas SMO returns a
        /// TableCollection that can also be indexed by name.
        /// </summary>
        public IEnumerable<Table> Tables => Load(
            "SELECT TABLE_NAME FROM information_schema.TABLES WHERE TABLE_SCHEMA = @db AND TABLE_TYPE = 'BASE TABLE'",
            name => new Table(this, name));

        public IEnumerable<View> Views => Load(
            "SELECT TABLE_NAME FROM information_schema.VIEWS WHERE TABLE_SCHEMA = @db",
            name => new View(this, name));

        public IEnumerable<StoredProcedure> StoredProcedures => Load(
            "SELECT ROUTINE_NAME FROM information_schema.ROUTINES WHERE ROUTINE_SCHEMA = @db AND ROUTINE_TYPE = 'PROCEDURE'",
            name => new StoredProcedure(this, name));

        public IEnumerable<UserDefinedFunction> UserDefinedFunctions => Load(
            FunctionsSql + "<> 'GROUP'", name => new UserDefinedFunction(this, name));

        public IEnumerable<UserDefinedAggregate> UserDefinedAggregates => Load(
            FunctionsSql + "= 'GROUP'", name => new UserDefinedAggregate(this, name));

        private List<T> Load<T>(string sql, Func<string, T> create)
        {
            var objects = new List<T>();
            using (var connection = Connection.Open())
            using (var command = new MySqlCommand(sql, connection))
            {
                command.Parameters.AddWithValue("@db", Name);
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        objects.Add(create(reader.GetString(0)));
                    }
                }
            }
            return objects;
        }
    }
}
