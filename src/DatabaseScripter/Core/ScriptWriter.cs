/*
 * Collects named SQL scripts in memory and writes each to its own Name.sql file under
 * RootFolder/TypeSubfolder, reporting each file and a final count through the progress delegate.
 * Callers set RootFolder, TypeSubfolder and ObjectType, call ClearScript, add scripts, then call
 * Write. Write empties the target folder before writing, so files left there from an earlier run
 * are lost.
 */
using System.Collections.Generic;
using System.IO;

namespace DatabaseScripter.Core
{
    public class ScriptWriter
    {
        public string RootFolder;
        public string TypeSubfolder;
        public int Counter;
        public string ObjectType;

        private List<DatabaseObjectScript> _listScripts = new List<DatabaseObjectScript>();
        public ProgressReporter TheProgressReporterDelegate = delegate(string message){};

        /// <summary>
        /// Delete the folder with all its content, then create it again empty.
        /// </summary>
        public static void ClearPath(string folderPath)
        {
            if (Directory.Exists(folderPath))
            {
                // Recursive delete removes subfolders and files as well.
                Directory.Delete(folderPath, true);
            }
            Directory.CreateDirectory(folderPath);
        }

        public void ClearScript() {
            _listScripts.Clear();
        }

        public void AddScript(string scriptName, string scriptText)
        {
            DatabaseObjectScript script = new DatabaseObjectScript()
            {
                Name = scriptName,
                Text = scriptText
            };
            AddScript(script);
        }

        public void AddScript(DatabaseObjectScript theScript)
        {
            _listScripts.Add(theScript);
        }

        public void Write()
        {
            string scriptFolderPath = Path.Combine(RootFolder,TypeSubfolder);
            ClearPath(scriptFolderPath);

            int counter = 0;
            foreach (DatabaseObjectScript dos in _listScripts)
            {
                // Two scripts with the same name write to one file, so the later text replaces the
                // earlier, yet both are counted.
                var scriptFileNameTarget = dos.Name + ".sql";
                string pathTarget = Path.Combine(scriptFolderPath, scriptFileNameTarget);
                TheProgressReporterDelegate(ObjectType + ": " + scriptFileNameTarget);
                File.WriteAllText(pathTarget, dos.Text);
                counter++;
            }
            // With three scripts and ObjectType "View", this reports "Total of 3 Views have been
            // scripted."
            TheProgressReporterDelegate("\nTotal of " + counter + " " + ObjectType + "s have been scripted.\n\n");
        }
    }
}
