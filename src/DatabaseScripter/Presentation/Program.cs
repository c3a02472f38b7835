/*
 * Console entry point that hands the whole argument array to ScriptHelper, sends its progress
 * messages to standard output through a delegate, and runs the scripting, printing only the
 * message of any exception.
 */
using System;
using DatabaseScripter.Core;

namespace DatabaseScripter.Presentation
{
    class Program
    {
        static void Main(string[] args)
        {
            String Help = string.Empty;
            Help += "Syntax : DatabaseScripter.exe ";
            Help += "<Server> <loginUser> <password> <Database> <output Path> ";
            Help += "[t=Tables,v=Views, s=Stored Procedures, a=User Defined Aggregates, f=User Defined Functions, Empty=All] \n";

            // Fewer than five arguments prints the syntax and exits before any connection is
            // attempted.
            if (args.Length < 5)
            {
                Console.WriteLine(Help);
                return;
            }

            try
            {
                ScriptHelper scriptObject = new ScriptHelper(args);
                // Assigned before Script() runs, so progress reported during the run reaches the
                // console.
                scriptObject.TheProgressReporterDelegate = WriteProgressToConsole;
                scriptObject.Script();
            }
            catch (Exception ex)
            {
                // Catching here stops the process from crashing with a stack trace.
                Console.WriteLine("\n" + ex.Message);
            }

        }

        public static void WriteProgressToConsole(String progressMessage)
        {
            Console.WriteLine(progressMessage);
        }
    }
}
