/*
 * Runs each scripter program as its own process with real arguments, then checks the exit code,
 * the captured output and the script folders it leaves behind. Run, NewFolder, AssertScripted,
 * Name and AllTypeFolders come from ScriptedDatabase through the static using. All tests share the
 * "database" collection, so xUnit runs them one at a time against the same database and not in
 * parallel.
 */
using System.IO;
using Xunit;
using static DBScripter.Tests.ScriptedDatabase;

namespace DBScripter.Tests
{
    /// <summary>
    /// Each program started as its users start it, against the test database.
    /// </summary>
    [Collection("database")]
    public class ProgramTests
    {
        [Theory]
        [InlineData("DBScripterCmd")]
        [InlineData("DatabaseScripter")]
        public void ScriptsEveryObjectAndReportsProgress(string program)
        {
            // A folder from NewFolder for each test keeps each run's files apart from the others.
            var folder = NewFolder();
            var (_, output) = Run(program, "localhost", "sa", "test", Name, folder);

            AssertScripted(folder, AllTypeFolders);
            // The expected text fixes the log format: a heading, a line for customers and then one
            // for orders, an empty line, and then the total of two.
            Assert.Contains("Scripting Tables ...\nTable: customers.sql\nTable: orders.sql\n\nTotal of 2 Tables have been scripted.", output);
            Assert.Contains("UserDefinedAggregate: total.sql", output);
        }

        [Fact]
        public void SQLScripterScriptsEveryObject()
        {
            var folder = NewFolder();
            var (_, output) = Run("SQLScripter", "localhost", "sa", "test", Name, folder);

            // SQLScripter must print nothing at all when it succeeds, unlike the other programs.
            Assert.Equal("", output);
            AssertScripted(folder, AllTypeFolders);
        }

        [Fact]
        public void ConsoleAppScriptsEveryObject()
        {
            var folder = NewFolder();
            var (exitCode, output) = Run("DBScripter.ConsoleApp", "localhost", "sa", "test", Name, folder);

            Assert.Equal(0, exitCode);
            Assert.StartsWith("DBScripter.ConsoleApp - Database Scripting Command Line Tool", output);
            // Here the total follows the last table line directly, with no empty line between
            // them.
            Assert.Contains("Table: orders.sql\nTotal of 2 Tables have been scripted.", output);
            Assert.EndsWith("Scripting finished.\n", output);
            AssertScripted(folder, AllTypeFolders);
        }

        /// <summary>
        /// The type letters are read in any case and order, in each copy of ScriptHelper.
        /// </summary>
        [Theory]
        [InlineData("DBScripterCmd", "vT")]
        [InlineData("SQLScripter", "Tv")]
        [InlineData("DBScripter.ConsoleApp", "vt")]
        public void TypeLettersSelectTheKinds(string program, string letters)
        {
            var folder = NewFolder();
            // The extra last argument holds the type letters, so only the Tables and Views folders
            // should be filled.
            Run(program, "localhost", "sa", "test", Name, folder, letters);

            AssertScripted(folder, "Tables", "Views");
        }

        /// <summary>
        /// SQLScripter answers with no arguments and with four arguments in different ways, so both
        /// cases are listed.
        /// </summary>
        [Theory]
        [InlineData("DBScripterCmd", 4, "DBScripterCmd.exe <server> <uername> <password> <database> <output folder>")]
        [InlineData("DatabaseScripter", 4, "Syntax : DatabaseScripter.exe <Server> <loginUser> <password> <Database> <output Path>")]
        [InlineData("SQLScripter", 0, "Syntax : SQLScripter.exe  <Server> <loginUser> <password> <Database> <output Path>")]
        [InlineData("SQLScripter", 4, "Invalid arguments.")]
        public void TooFewArgumentsPrintTheHelp(string program, int count, string expected)
        {
            // The range [..count] keeps the first count of the four arguments, so 0 passes none
            // and 4 leaves out only the output folder.
            var (_, output) = Run(program, new[] { "localhost", "sa", "test", Name }[..count]);

            Assert.Contains(expected, output);
        }

        [Fact]
        public void ConsoleAppPrintsUsageForTooFewArgumentsAndTheErrorForAnUnknownDatabase()
        {
            var (exitCode, output) = Run("DBScripter.ConsoleApp", "localhost", "sa", "test", Name);
            // 100 is the exit code expected when the output folder is left out.
            Assert.Equal(100, exitCode);
            Assert.Contains("DBScripter.ConsoleApp <server> <login> <password> <database> <output folder>", output);

            // ExitCode.UnknownError is 1000; the operating system keeps its low eight bits.
            (exitCode, output) = Run("DBScripter.ConsoleApp", "localhost", "sa", "test", "no_such_database", NewFolder());
            // 1000 & 0xFF is 232, because 1000 is 3 × 256 + 232.
            Assert.Equal(1000 & 0xFF, exitCode);
            Assert.Contains("Database 'no_such_database' was not found", output);
        }

        [Fact]
        public void SQLScripterReportsARefusedLogin()
        {
            var (_, output) = Run("SQLScripter", "localhost", "sa", "wrong password", Name, NewFolder());

            // The whole output must match exactly: the message with its trailing space, then two
            // line ends.
            Assert.Equal("Cannot connect to database. \n\n", output);
        }
    }
}
