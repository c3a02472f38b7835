/*
 * Process exit codes that Program passes to Environment.Exit.
 */
namespace DBScripter.ConsoleApp
{
    enum ExitCode
    {
        Success = 0,
        InvalidArgs = 100,
        InvalidLogin=200,
        UnknownError = 1000
    }
}
