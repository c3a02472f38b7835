/*
 * Buffers object name and script text pairs and writes each one to "<Name>.sql" in
 * RootFolder/TypeSubfolder, reporting every file and then a total. A caller sets RootFolder,
 * TypeSubfolder and ObjectType, clears the list, adds scripts, then calls Write. Write empties the
 * target folder before writing.
 */
using System.Collections.Generic;

using System.IO;

using DatabaseScripter.Core;

namespace DBScripter.Core
{
    /// <summary>
    /// class <see cref="ScriptWriter"/> holds a list of <see cref="DatabaseObjectScript"/>.
    /// Use method <see cref="ScriptWriter.Write"/> to write <see cref="DatabaseObjectScript"/> to files.
    /// </summary>
    public class ScriptWriter
    {
        public string RootFolder;
        public string TypeSubfolder;
        public int Counter;

        public string ObjectType;

        private List<DatabaseObjectScript> _listScripts = new List<DatabaseObjectScript>();

        public ScriptWriter()
        {
        }

        /// <summary>
        /// The folder is deleted recursively, along with any files in it, then recreated empty, so
        /// Write never leaves stale files behind.
        /// </summary>
        public static void ClearPath(string folderPath)
        {
            if (Directory.Exists(folderPath))
            {
                Directory.Delete(folderPath, true);
            }
            Directory.CreateDirectory(folderPath);
        }
        public void ClearScript()
        {
            _listScripts.Clear();
        }
        public void AddScript(string scriptName, string scriptText)
        {
            var databaseScript = new DatabaseObjectScript { Name = scriptName, Text = scriptText };
            AddScript(databaseScript);
        }
        public void AddScript(DatabaseObjectScript theScript)
        {
            _listScripts.Add(theScript);
        }

        public ProgressReporter TheProgressReporterDelegate = (message) => { };

        public void Write()
        {
            var path = Path.Combine(RootFolder, TypeSubfolder);
            ClearPath(path);

            var numberOfScriptFiles = 0;
            foreach (var databaseScript in _listScripts)
            {
                // The object name becomes the file name as is. For example, name "Orders" with
                // subfolder "Tables" gives RootFolder\Tables\Orders.sql.
                var objectFileName = databaseScript.Name + ".sql";
                var filePath = Path.Combine(path, objectFileName);

                TheProgressReporterDelegate(ObjectType + ": " + objectFileName);
                File.WriteAllText(filePath, databaseScript.Text);
                numberOfScriptFiles++;
            }

            // The plural is formed by appending "s" to ObjectType. For example, label "Table" with
            // three files gives "Total of 3 Tables have been scripted."
            TheProgressReporterDelegate("\nTotal of " + numberOfScriptFiles + " " + ObjectType + "s have been scripted.\n\n");
        }
    }
}
