// Stand-in for SMO's Microsoft.SqlServer.Management.Smo.Server and its Databases collection: the
// databases (schemas) of the MariaDB server that the ServerConnection logs in to.
using Microsoft.SqlServer.Management.Common;
using MySqlConnector;

namespace Microsoft.SqlServer.Management.Smo
{
    public class Server
    {
        public Server(ServerConnection connection)
        {
            Databases = new DatabaseCollection(connection);
        }

        public DatabaseCollection Databases { get; }
    }

    public class DatabaseCollection
    {
        private readonly ServerConnection _connection;

        internal DatabaseCollection(ServerConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// The database of that name, or null when the server has none.
        /// </summary>
        public Database this[string name]
        {
            get
            {
                using (var connection = _connection.Open())
                using (var command = new MySqlCommand(
                    "SELECT SCHEMA_NAME FROM information_schema.SCHEMATA WHERE SCHEMA_NAME = @name", connection))
                {
                    command.Parameters.AddWithValue("@name", name);
                    var found = command.ExecuteScalar() as string;
                    return found == null ? null : new Database(_connection, found);
                }
            }
        }
    }
}
