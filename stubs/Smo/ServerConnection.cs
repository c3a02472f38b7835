// Stand-in for SMO's Microsoft.SqlServer.Management.Common.ServerConnection: holds the login for a
// MariaDB server on this machine in place of a SQL Server.
using MySqlConnector;

namespace Microsoft.SqlServer.Management.Common
{
    public class ServerConnection
    {
        private readonly string _connectionString;

        public ServerConnection(string serverInstance, string login, string password)
        {
            _connectionString = new MySqlConnectionStringBuilder
            {
                Server = serverInstance,
                UserID = login,
                Password = password
            }.ConnectionString;
        }

        /// <summary>
        /// Opens a new connection; a server that can't be reached or refuses the login throws
        /// <see cref="ConnectionFailureException"/>.
        /// </summary>
        internal MySqlConnection Open()
        {
            var connection = new MySqlConnection(_connectionString);
            try
            {
                connection.Open();
            }
            catch (MySqlException exception)
            {
                connection.Dispose();
                throw new ConnectionFailureException("Failed to connect to server: " + exception.Message, exception);
            }
            return connection;
        }
    }
}
