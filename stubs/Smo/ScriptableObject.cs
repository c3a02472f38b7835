// Stand-in for what SMO's scriptable objects have in common: a name, and a Script() that asks the
// MariaDB server for the object's CREATE statement.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using MySqlConnector;

namespace Microsoft.SqlServer.Management.Smo
{
    public abstract class ScriptableObject
    {
        /// <summary>
        /// The word that SHOW CREATE takes for this kind: TABLE, VIEW, PROCEDURE or FUNCTION.
        /// </summary>
        private readonly string _kind;

        internal ScriptableObject(Database database, string kind, string name)
        {
            Database = database;
            _kind = kind;
            Name = name;
        }

        internal Database Database { get; }

        public string Name { get; }

        /// <summary>
        /// For a SchemaObject, entries 0 and 1 set the sql_mode and character_set_client that the
        /// server reports the definition was made under (the session's own where it reports none,
        /// as for tables); entry 2 is the CREATE statement that SHOW CREATE gives. An aggregate,
        /// which SQL Server holds only as a CLR object with no SET options, gets that statement alone.
        /// </summary>
        public StringCollection Script()
        {
            var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            using (var connection = Database.Connection.Open())
            {
                Read(new MySqlCommand("SELECT @@SESSION.sql_mode AS sql_mode, @@SESSION.character_set_client AS character_set_client", connection), values);
                Read(new MySqlCommand("SHOW CREATE " + _kind + " " + Quote(Database.Name) + "." + Quote(Name), connection), values);
            }
            var script = new StringCollection();
            if (this is SchemaObject)
            {
                script.Add("SET sql_mode = '" + values["sql_mode"] + "'");
                script.Add("SET character_set_client = " + values["character_set_client"]);
            }
            script.Add(values.First(value => value.Key.StartsWith("Create ", StringComparison.OrdinalIgnoreCase)).Value);
            return script;
        }

        /// <summary>
        /// Puts each column of the command's first row into values under the column's name.
        /// </summary>
        private static void Read(MySqlCommand command, Dictionary<string, string> values)
        {
            using (command)
            using (var reader = command.ExecuteReader())
            {
                reader.Read();
                for (var i = 0; i < reader.FieldCount; i++)
                {
                    values[reader.GetName(i)] = Convert.ToString(reader.GetValue(i));
                }
            }
        }

        private static string Quote(string identifier)
        {
            return "`" + identifier.Replace("`", "``") + "`";
        }
    }

    /// <summary>
    /// An object that can belong to one of MariaDB's own schemas.
    /// </summary>
    public abstract class SchemaObject : ScriptableObject
    {
        internal SchemaObject(Database database, string kind, string name)
            : base(database, kind, name)
        {
        }

        public bool IsSystemObject => Database.IsSystem;
    }
}
