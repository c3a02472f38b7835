/*
 * Console entry point that prints a version banner and rejects fewer than five arguments with
 * usage text. It then builds a Unity container with DBScripterContainerExtension, resolves
 * ScripterController and hands it the raw arguments. The process ends through Environment.Exit: 0
 * on success, 100 on bad arguments, 1000 on any exception, which is printed in full.
 */
using DBScripter.CompositionRoot;
using DBScripter.Service;
using CommonLibrary;
using DBScripter.ConsoleApp.Properties;
using Unity;
using System;

namespace DBScripter.ConsoleApp
{
    internal class Program
    {
        private static void Main(string[] args)
        {
            ConsoleExtensions.ConsoleWhite(Resources.Message_VersionInfo);
            ConsoleExtensions.ConsoleGray("\n");

            // Only the argument count is checked here; their content is interpreted later through
            // the config factory.
            if (args.Length < 5)
            {
                OutputUsage();
                return;
            }

            using (var container = new UnityContainer())
            {
                try
                {
                    container.AddNewExtension<DBScripterContainerExtension>();

                    // Resolves the concrete ScripterController, not IScripterController, so Unity
                    // builds that type directly and fills its constructor from the extension's
                    // registrations.
                    var controller = container.Resolve<ScripterController>();

                    ConsoleExtensions.ConsoleCyan(Resources.StartMessage);
                    ConsoleExtensions.ConsoleGray("\n");
                    controller.Script(args);
                    ConsoleExtensions.ConsoleGreen(Resources.EndMessage);
                }
                catch (Exception exception)
                {
                    ConsoleExtensions.ConsoleGray("\n");
                    ConsoleExtensions.ConsoleRed("************************ Error: ******************************");
                    ConsoleExtensions.ConsoleYellow(exception.ToString());
                    ConsoleExtensions.ConsoleGray("\n");
                    ConsoleExtensions.ConsoleGray(Resources.Message_Note);
                    ConsoleExtensions.ConsoleGray("\n");
                    // Exit ends the process immediately, so the following return is not reached.
                    Environment.Exit((int)ExitCode.UnknownError);
                    return;
                }
            }
            Environment.Exit((int)ExitCode.Success);
        }

        private static void OutputUsage()
        {
            ConsoleExtensions.ConsoleCyan(Resources.Message_Example);
            ConsoleExtensions.ConsoleGray("\n");
            ConsoleExtensions.ConsoleGray(Resources.Message_Usage);
            ConsoleExtensions.ConsoleGray("\n");
            ConsoleExtensions.ConsoleGray(Resources.Message_Note);
            ConsoleExtensions.ConsoleGray("\n");
            // Because this terminates the process, the return after OutputUsage in Main never
            // runs.
            Environment.Exit((int)ExitCode.InvalidArgs);
        }
    }
}
