/*
 * Builds a usage text, then either prints it or hands the whole argument array to ScriptHelper,
 * sends its progress messages to the console, runs Script, and prints only the message of any
 * exception.
 */
using System;
using DBScripter.Core;


namespace DBScripter.Presentation
{
    class Program
    {
        static void Main(string[] args)
        {
            string strHelp = string.Empty;

            strHelp += "DBScripterCmd - Database Scripting Command Line Tool    Version: v" + "1.0.1" + " \n\n";
            strHelp += "DBScripterCmd.exe <server> <uername> <password> <database> <output folder> [a][f][s][t][v] \n\n";
            strHelp += "a        User Defined Aggregate \n";
            strHelp += "f        User Defined Function \n";
            strHelp += "s        Stored Procedure \n";
            strHelp += "t        Table \n";
            strHelp += "v        view \n";
            strHelp += "Empty    All \n\n";
            strHelp += "Example: \n";
            strHelp += "DBScripterCmd.exe localhost sa test AdventureWorks2008R2 \"d:\\output\" \n";
            
            
            // Five or more arguments go on to scripting; four or fewer print the help text.
            if (args.Length > 4)
            {
                try
                {
                    ScriptHelper sh = new ScriptHelper(args);

                    // Set before Script so that progress reported during scripting reaches the
                    // console.
                    sh.TheProgressReporterDelegate = OutputProgressToConsole;
                    sh.Script();
                }
                catch (Exception ex)
                {
                    // Failures from the constructor or from Script are both caught here. Main then
                    // returns normally, so the process still exits with code zero.
                    Console.WriteLine("\n\n\n Error: " + ex.Message);

                }
            }
            else
            {
                Console.WriteLine(strHelp);
            }


        }
        /// <summary>
        /// Each progress message gets its own console line.
        /// </summary>
        public static void OutputProgressToConsole(string progressMessage)
        {
            Console.WriteLine(progressMessage);
        }
    }
}
