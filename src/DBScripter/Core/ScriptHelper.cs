/*
 * Connects to a SQL Server database through SMO using positional command-line arguments and writes
 * the CREATE script of each selected object kind into its own subfolder of an output root. Script
 * runs the enabled kinds in a fixed order. Each kind's method points the one shared ScriptWriter
 * at its subfolder and label, clears the writer's buffered list, loads one script per object into
 * it, then writes. Keep that clear-load-write sequence together, because the writer's list and
 * settings carry over from one kind to the next.
 */
using System;

using Microsoft.SqlServer.Management.Smo;
using Microsoft.SqlServer.Management.Common;

namespace DBScripter.Core
{
    /// <summary>
    /// Class <see cref="ScriptHelper"/>.
    /// Provides methods (delegates) to script database objects to files.
    /// </summary>
    public class ScriptHelper
    {
        /// <summary>
        /// <seealso cref="ProgressReporter"/>
        /// </summary>
        public ProgressReporter TheProgressReporterDelegate
        {
            // Only a setter exists. It passes the same delegate to the writer so that per-file
            // lines and section headings reach one sink. If it is never set, both sides keep their
            // do-nothing defaults.
            set
            {
                _theProgressReporterDelegate = value;
                _theScriptWriter.TheProgressReporterDelegate = value;
            }
        }

        private readonly DateTime _lastUpdate = DateTime.MinValue;
        /// <summary>
        /// Index into the collection returned by the Script call of each object but aggregates;
        /// every exported file holds just this one entry.
        /// </summary>
        private readonly int SQL_SCRIPT_INDEX = 2;

        /// <summary>
        /// These five flags start true, so when no selection argument is given, every kind is
        /// scripted.
        /// </summary>
        private bool _isScriptStoredProcedure = true;

        private bool _isScriptTable = true;

        private bool _isScriptUserDefinedAggregate = true;

        private bool _isScriptUserDefinedFunction = true;

        private bool _isScriptView = true;

        private string _outputRootFolder;

        /// <summary>
        /// This one instance is reused for every kind, so its subfolder, label and list are
        /// overwritten by each Script method in turn.
        /// </summary>
        private ScriptWriter _theScriptWriter = new ScriptWriter();

        // default progress reporter does nothing
        private ProgressReporter _theProgressReporterDelegate = (message) => { };

        private Database _theDatabase;

        private Server _theServer;

        private readonly string[] _commandLineArguments;

        /// <summary>
        /// Initializes <see cref="ScriptHelper"/> with command line arguments.
        /// </summary>
        /// <param name="commandLineArguments"></param>
        public ScriptHelper(string[] commandLineArguments)
        {
            // Arguments 0 to 4 are required. With fewer than five, this indexing throws before any
            // connection is attempted. The root folder is stored first and handed to the writer
            // only after the connection and selection succeed.
            _commandLineArguments = commandLineArguments;
            _outputRootFolder = _commandLineArguments[4];
            SetDatabaseConnection();
            SetScriptingType();
            _theScriptWriter.RootFolder = _outputRootFolder;
        }

        private void SetDatabaseConnection()
        {
            var theServerName = _commandLineArguments[0];
            var theUserID = _commandLineArguments[1];
            var thePassword = _commandLineArguments[2];
            var theDBName = _commandLineArguments[3];

            var theServerConnection = new ServerConnection(theServerName, theUserID, thePassword);

            _theServer = new Server(theServerConnection);
            // The indexer yields null when no database of that name exists, which is reported
            // here rather than when scripting first reads a collection.
            _theDatabase = _theServer.Databases[theDBName];
            if (_theDatabase == null)
            {
                throw new ArgumentException("Database '" + theDBName + "' was not found on server '" + theServerName + "'.");
            }
        }

        private void SetScriptingType()
        {
            // The sixth argument is optional; without it the defaults above stay in force.
            if (_commandLineArguments.Length < 6)
            {
                return;
            }

            // Matching is case-insensitive and any other characters are ignored. For example, "tv"
            // becomes "TV", which turns on tables and views and turns off procedures, functions
            // and aggregates. An empty string turns off all five, so Script writes nothing.
            var theChars = _commandLineArguments[5].ToUpper().ToCharArray();
            _isScriptTable = (Array.IndexOf(theChars, 'T') != -1);
            _isScriptView = (Array.IndexOf(theChars, 'V') != -1);
            _isScriptStoredProcedure = (Array.IndexOf(theChars, 'S') != -1);
            _isScriptUserDefinedFunction = (Array.IndexOf(theChars, 'F') != -1);
            _isScriptUserDefinedAggregate = (Array.IndexOf(theChars, 'A') != -1);
        }

        /// <summary>
        /// Scripts Stored Procedures in the database
        /// </summary>
        public void ScriptStoredProcedures()
        {
            _theProgressReporterDelegate("Scripting Stored Procedures ...");

            _theScriptWriter.TypeSubfolder = "StoredProcedures";
            _theScriptWriter.ObjectType = "Stored Procedure";

            // Clearing first stops the previous kind's entries from being written into this kind's
            // folder.
            _theScriptWriter.ClearScript();
            LoadStoredProcedures_ToScriptWriter();
            // Write deletes and recreates the subfolder, so earlier output for this kind is
            // replaced rather than merged.
            _theScriptWriter.Write();
        }

        /// <summary>
        /// Scripting Tables in the database
        /// </summary>
        public void ScriptTables()
        {
            _theProgressReporterDelegate("Scripting Tables ...");

            _theScriptWriter.TypeSubfolder = "Tables";
            _theScriptWriter.ObjectType = "Table";

            _theScriptWriter.ClearScript();
            LoadTables_ToScriptWriter();
            _theScriptWriter.Write();
        }

        /// <summary>
        /// Scripting User Defined Aggregates
        /// </summary>
        public void ScriptUserDefinedAggregates()
        {
            _theProgressReporterDelegate("Scripting User Defined Aggregates ...");

            _theScriptWriter.TypeSubfolder = "UserDefinedAggregates";
            _theScriptWriter.ObjectType = "UserDefinedAggregate";

            _theScriptWriter.ClearScript();

            LoadUserDefinedAggregates_ToScriptWriter();
            _theScriptWriter.Write();
        }

        /// <summary>
        /// Scripting User Defined Functions
        /// </summary>
        public void ScriptUserDefinedFunctions()
        {
            _theProgressReporterDelegate("Scripting User Defined Functions ...");

            _theScriptWriter.TypeSubfolder = "UserDefinedFunctions";
            _theScriptWriter.ObjectType = "UserDefinedFunction";

            _theScriptWriter.ClearScript();
            LoadUserDefinedFunctions_ToScriptWriter();
            _theScriptWriter.Write();
        }

        /// <summary>
        /// Scripting Views
        /// </summary>
        public void ScriptViews()
        {
            _theProgressReporterDelegate("Scripting Views ...");

            _theScriptWriter.TypeSubfolder = "Views";
            _theScriptWriter.ObjectType = "View";

            _theScriptWriter.ClearScript();

            LoadViews_ToScriptWriter();
            _theScriptWriter.Write();
        }

        private void LoadStoredProcedures_ToScriptWriter()
        {
            foreach (StoredProcedure storedProcedure in _theDatabase.StoredProcedures)
            {
                // System objects are skipped, so only user-created procedures reach the writer.
                if (storedProcedure.IsSystemObject) continue;

                var objectName = storedProcedure.Name;
                var objectText = storedProcedure.Script()[SQL_SCRIPT_INDEX];
                _theScriptWriter.AddScript(objectName, objectText);
            }
        }

        private void LoadTables_ToScriptWriter()
        {
            foreach (Table table in _theDatabase.Tables)
            {
                if (table.IsSystemObject) continue;

                var objectName = table.Name;
                var objectText = table.Script()[SQL_SCRIPT_INDEX];
                _theScriptWriter.AddScript(objectName, objectText);
            }
        }

        private void LoadUserDefinedAggregates_ToScriptWriter()
        {
            foreach (UserDefinedAggregate userDefinedAggregate in _theDatabase.UserDefinedAggregates)
            {
                var objectName = userDefinedAggregate.Name;
                // A CLR aggregate is scripted without SET statements, so its CREATE statement is
                // the last entry, not the third.
                var script = userDefinedAggregate.Script();
                var objectText = script[script.Count - 1];
                _theScriptWriter.AddScript(objectName, objectText);
            }
        }

        private void LoadUserDefinedFunctions_ToScriptWriter()
        {
            foreach (UserDefinedFunction thisUserDefinedFunction in _theDatabase.UserDefinedFunctions)
            {
                if (thisUserDefinedFunction.IsSystemObject) continue;

                var objectName = thisUserDefinedFunction.Name;
                var objectText = thisUserDefinedFunction.Script()[SQL_SCRIPT_INDEX];
                _theScriptWriter.AddScript(objectName, objectText);
            }
        }

        private void LoadViews_ToScriptWriter()
        {
            foreach (View view in _theDatabase.Views)
            {
                if (view.IsSystemObject) continue;

                var objectName = view.Name;
                var objectText = view.Script()[SQL_SCRIPT_INDEX];
                _theScriptWriter.AddScript(objectName, objectText);
            }
        }

        /// <summary>
        /// Perform scripting
        /// </summary>
        public void Script()
        {
            // Each kind writes to a different subfolder, so this order only decides the order of
            // progress messages and folder creation.
            if (_isScriptStoredProcedure) ScriptStoredProcedures();
            if (_isScriptTable) ScriptTables();
            if (_isScriptUserDefinedFunction) ScriptUserDefinedFunctions();
            if (_isScriptUserDefinedAggregate) ScriptUserDefinedAggregates();
            if (_isScriptView) ScriptViews();
        }
    }
}
