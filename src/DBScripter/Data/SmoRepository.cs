/*
 * Connects to SQL Server through SMO with a login and password, and looks up one database once, in
 * the constructor. On request it turns every object of a chosen kind into a statement that holds
 * the object's name and one string from its script. Each GetStatements call scripts all objects of
 * that kind at once through ToList, so the server work happens during the call and not when the
 * result is later enumerated.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using DBScripter.Domain;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;

namespace DBScripter.Data {
    /// <summary>
    /// Reads the database's statements through SMO, leaving out system objects as ScriptHelper
    /// does (aggregates have no such check).
    /// </summary>
    public class SmoRepository: IRepository {
        private readonly Database _database;

        public SmoRepository(ScripterConfig config) {
            var server = new Server(new ServerConnection(config.Server, config.Login, config.Password));
            _database = server.Databases[config.Database];
            // A null from the collection lookup is taken as a missing database, so a wrong name
            // fails here at construction and not at the first GetStatements call.
            if (_database == null) {
                throw new ArgumentException("Database '" + config.Database + "' was not found on server '" + config.Server + "'.");
            }
        }

        public IEnumerable<IStatement> GetStatements(ExportObjectFlag objectType) {
            // Only these five exact values are handled, and any other value, including one that
            // combines several of them, reaches the default and throws.
            switch (objectType) {
                case ExportObjectFlag.StoredProcedure:
                    return _database.StoredProcedures.Cast<StoredProcedure>()
                        .Where(o => !o.IsSystemObject).Select(o => ToStatement(o.Name, o.Script())).ToList();
                case ExportObjectFlag.Table:
                    return _database.Tables.Cast<Table>()
                        .Where(o => !o.IsSystemObject).Select(o => ToStatement(o.Name, o.Script())).ToList();
                case ExportObjectFlag.UserDefinedFunction:
                    return _database.UserDefinedFunctions.Cast<UserDefinedFunction>()
                        .Where(o => !o.IsSystemObject).Select(o => ToStatement(o.Name, o.Script())).ToList();
                case ExportObjectFlag.UserDefinedAggregate:
                    return _database.UserDefinedAggregates.Cast<UserDefinedAggregate>()
                        .Select(o => ToStatement(o.Name, o.Script())).ToList();
                case ExportObjectFlag.View:
                    return _database.Views.Cast<View>()
                        .Where(o => !o.IsSystemObject).Select(o => ToStatement(o.Name, o.Script())).ToList();
                default:
                    throw new ArgumentOutOfRangeException(nameof(objectType), objectType, "One kind of object at a time.");
            }
        }

        /// <summary>
        /// The index script.Count - 1 picks the last string: for a script of three strings it takes
        /// index 2, and for a script of one it takes index 0.
        /// </summary>
        private static IStatement ToStatement(string name, StringCollection script) {
            // The CREATE statement comes last, after the SET statements that an aggregate lacks.
            return new Statement { Name = name, Text = script[script.Count - 1] };
        }
    }
}
