// Stand-ins for SMO's Table, View, StoredProcedure, UserDefinedFunction and UserDefinedAggregate,
// each one MariaDB object of that kind.
namespace Microsoft.SqlServer.Management.Smo
{
    public class Table : SchemaObject
    {
        /// <summary>
        /// SMO's Table has a public constructor, but here only Database creates objects.
        /// </summary>
        internal Table(Database database, string name) : base(database, "TABLE", name) { }
    }

    public class View : SchemaObject
    {
        internal View(Database database, string name) : base(database, "VIEW", name) { }
    }

    public class StoredProcedure : SchemaObject
    {
        internal StoredProcedure(Database database, string name) : base(database, "PROCEDURE", name) { }
    }

    public class UserDefinedFunction : SchemaObject
    {
        internal UserDefinedFunction(Database database, string name) : base(database, "FUNCTION", name) { }
    }

    public class UserDefinedAggregate : ScriptableObject
    {
        internal UserDefinedAggregate(Database database, string name) : base(database, "FUNCTION", name) { }
    }
}
