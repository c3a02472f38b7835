namespace SQLScripter.Presentation
{
    using System;

    using DatabaseScripter.Core;

    /// <summary>
    /// Access the SQLScripter.Core project.
    /// </summary>
    internal class Program
    {
        /// <summary>
        /// Called by command line, argument parser.
        /// </summary>
        /// <param name="args">
        /// The args.
        /// </param>
        private static void Main(string[] args)
        {
            // Declaration.
            string sSyntax = string.Empty;

            // Syntax.
            sSyntax += "Syntax : SQLScripter.exe ";
            sSyntax += " <Server> <loginUser> <password> <Database> <output Path> ";
            // An empty selector (omitting the sixth argument) means every object type is scripted.
            sSyntax += "[t=Tables,v=Views, s=Stored Procedures, a=User Defined Aggregates, " +
                         "f=User Defined Functions, Empty=All] \n";

            // Check arguments.
            if (args.Length == 0)
            {
                // Display a syntax.
                Console.WriteLine(sSyntax);
            }
            else
            {
                try
                {
                    // Use Core
                    var scriptHelper = new ScriptHelper(args);
                    scriptHelper.Script();
                }
                catch (Microsoft.SqlServer.Management.Common.ConnectionFailureException)
                {
                    Console.WriteLine("Cannot connect to database. \n");
                }
                catch (IndexOutOfRangeException)
                {
                    // Fewer than five arguments leave the constructor without an output folder.
                    Console.WriteLine("Invalid arguments. \n");
                }
                catch (Exception exception)
                {
                    // Any other failure, such as an unknown database or a folder that can't be
                    // written, is shown with its own message.
                    Console.WriteLine(exception.Message + " \n");
                }
            }
        }
    }
}
