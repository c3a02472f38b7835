using System;

using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;

namespace DatabaseScripter.Core
{
    /// <summary>
    /// This bottom-layer of scripter will
    /// - Connect to the database with its given Connection String
    /// - Script Stored Procedures
    /// - Views
    /// - Tables
    /// - User-defined Aggregates
    /// - User-defined functions
    /// </summary>
    public class ScriptHelper
    {
        private readonly string[] _commandLineArguments;
        private string _outputRootFolder;

        private Database _theDatabase;
        private Server _theServer;

        public ProgressReporter TheProgressReporterDelegate
        {
            set
            {
                _theProgressReporterDelegate = value;
                // Both fields get the same reporter, so section headers and per-file lines go to
                // one callback.
                _theScriptWriter.TheProgressReporterDelegate = value;
            }
        }

        private readonly DateTime _lastUpdate = DateTime.MinValue;

        /// <summary>
        /// Used as the index into the Script() result of every type but aggregates, so each such
        /// object's result must hold at least three entries or the lookup throws.
        /// </summary>
        private readonly int SQL_SCRIPT_INDEX = 2; //SMO uses the third script

        private bool _isScriptStoredProcedure = true;
        private bool _isScriptTable = true;
        private bool _isScriptUserDefinedAggregate = true;

        private bool _isScriptUserDefinedFunction = true;
        private bool _isScriptView = true;
        private ScriptWriter _theScriptWriter = new ScriptWriter();
        /// <summary>
        /// Empty default keeps calls valid when no reporter is ever set.
        /// </summary>
        private ProgressReporter _theProgressReporterDelegate = delegate {};

        /// <summary>
        /// constructor
        /// </summary>
        public ScriptHelper(string[] commandLineArguments)
        {
            _commandLineArguments = commandLineArguments;
            // Throws if fewer than five arguments are given.
            _outputRootFolder = _commandLineArguments[4];

            // Only builds the SMO objects; a database name that is not found throws here.
            SetDatabaseConnection();
            SetScriptingType();
            // Must follow construction of _theScriptWriter, which the field initializer already
            // guarantees.
            _theScriptWriter.RootFolder = _outputRootFolder;
        }

        private void SetDatabaseConnection()
        {
            var serverName = _commandLineArguments[0];
            var userName = _commandLineArguments[1];
            var psw = _commandLineArguments[2];
            var databaseName = _commandLineArguments[3];
            var serverConnection = new ServerConnection(serverName, userName, psw);
            _theServer = new Server(serverConnection);
            _theDatabase = _theServer.Databases[databaseName];
            if (_theDatabase == null)
            {
                throw new ArgumentException("Database '" + databaseName + "' was not found on server '" + serverName + "'.");
            }
        }

        private void SetScriptingType()
        {
            if (_commandLineArguments.Length < 6)
            {
                // With no sixth argument, every flag keeps its initial value of true.
                return; //the default choice is to script everything
            }
            // Letters are matched without regard to case and in any order, so "vt" selects views
            // and tables. Any other letters are ignored, and a string with none of T, V, S, F, A
            // turns every type off.
            char[] choices = _commandLineArguments[5].ToUpper().ToCharArray();
            _isScriptTable = (Array.IndexOf(choices, 'T') != -1);
            _isScriptView = (Array.IndexOf(choices, 'V') != -1);
            _isScriptStoredProcedure = (Array.IndexOf(choices, 'S') != -1);
            _isScriptUserDefinedFunction = (Array.IndexOf(choices, 'F') != -1);
            _isScriptUserDefinedAggregate = (Array.IndexOf(choices, 'A') != -1);
        }

        /// <summary>
        /// This routine generates sql to 
        /// recreate all stored procedures for the given database
        /// </summary>
        public void ScriptStoredProcedures()
        {
            _theProgressReporterDelegate("Scripting Stored Procedures ...");
            _theScriptWriter.TypeSubfolder = "StoredProcedures";
            _theScriptWriter.ObjectType = "Stored Procedure";
            // One writer is shared by all types, so the list must be emptied before each type or
            // the earlier type's scripts would be written again.
            _theScriptWriter.ClearScript();

            LoadStoredProcedures_ToScriptWriter();
            _theScriptWriter.Write();
        }

        /// <summary>
        /// This routine generates sql to 
        /// recreate all tables within the database 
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
        /// This routine generates sql to 
        /// recreate all Aggregates for the given database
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
        /// This routine generates sql to 
        /// recreate all user functions for the given database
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
        /// This routine generates sql to 
        /// recreate all views for the given database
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
            foreach (StoredProcedure sp in _theDatabase.StoredProcedures)
            {
                // Only non-system procedures are saved.
                if (sp.IsSystemObject == false)
                {
                    string scriptName = sp.Name;
                    string scriptText = sp.Script()[SQL_SCRIPT_INDEX];
                    _theScriptWriter.AddScript(scriptName, scriptText);
                }
            }
        }

        private void LoadTables_ToScriptWriter()
        {
            foreach (Table t in _theDatabase.Tables)
            {
                if (t.IsSystemObject == false)
                {
                    string scriptName = t.Name;
                    string scriptText = t.Script()[SQL_SCRIPT_INDEX];
                    _theScriptWriter.AddScript(scriptName, scriptText);
                }
            }
        }

        private void LoadUserDefinedAggregates_ToScriptWriter()
        {
            // Unlike the other types, aggregates are not filtered by IsSystemObject.
            foreach (UserDefinedAggregate a in _theDatabase.UserDefinedAggregates)
            {
                string scriptName = a.Name;
                // A CLR aggregate is scripted without SET statements, so its CREATE statement is
                // the last entry, not the third.
                var script = a.Script();
                string scriptText = script[script.Count - 1];
                _theScriptWriter.AddScript(scriptName, scriptText);
            }
        }

        private void LoadUserDefinedFunctions_ToScriptWriter()
        {
            foreach (UserDefinedFunction udf in _theDatabase.UserDefinedFunctions)
            {
                if (udf.IsSystemObject == false)
                {
                    string scriptName = udf.Name;
                    string scriptText = udf.Script()[SQL_SCRIPT_INDEX];
                    _theScriptWriter.AddScript(scriptName, scriptText);
                }
            }
        }

        private void LoadViews_ToScriptWriter()
        {
            foreach (View v in _theDatabase.Views)
            {
                if (v.IsSystemObject == false)
                {
                    string scriptName = v.Name;
                    string scriptText = v.Script()[SQL_SCRIPT_INDEX];
                    _theScriptWriter.AddScript(scriptName, scriptText);
                }
            }
        }

        /// <summary>
        /// Given command line arguments asking ScriptHelper to perform chosen scripting actions.
        /// </summary>
        public void Script()
        {
            if (_isScriptStoredProcedure)
            {
                ScriptStoredProcedures();
            }
            if (_isScriptTable)
            {
                ScriptTables();
            }
            if (_isScriptUserDefinedFunction)
            {
                ScriptUserDefinedFunctions();
            }
            if (_isScriptUserDefinedAggregate)
            {
                ScriptUserDefinedAggregates();
            }
            if (_isScriptView)
            {
                ScriptViews();
            }
        }
    }
    /// <summary>
    /// Receives each progress line, including per-file names and the per-type totals.
    /// </summary>
    public delegate void ProgressReporter(string progressMessage);
}
