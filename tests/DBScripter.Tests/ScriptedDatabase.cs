/*
 * Builds a MariaDB schema holding two tables, a view, a procedure, a function and an aggregate
 * function, and drops it again on dispose. xUnit shares one instance across the "database"
 * collection. Expected gives the file names each type folder must hold, and AssertScripted checks
 * an output folder against it. Run starts a built program through dotnet and returns its exit code
 * and combined output, and NewFolder gives a unique temp path.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using MySqlConnector;
using Xunit;

namespace DBScripter.Tests
{
    /// <summary>
    /// A MariaDB database (stubs/mariadb.sh) with objects of all five kinds, made for the tests
    /// and dropped after them.
    /// </summary>
    public class ScriptedDatabase : IDisposable
    {
        /// <summary>
        /// Used unquoted in DROP, CREATE and USE, so it must stay a plain identifier.
        /// </summary>
        public const string Name = "scripter_tests";

        /// <summary>
        /// The objects that each type folder must hold, by file name.
        /// </summary>
        public static readonly Dictionary<string, string[]> Expected = new Dictionary<string, string[]>
        {
            ["Tables"] = new[] { "customers", "orders" },
            ["Views"] = new[] { "big_orders" },
            ["StoredProcedures"] = new[] { "list_customers" },
            ["UserDefinedFunctions"] = new[] { "twice" },
            ["UserDefinedAggregates"] = new[] { "total" }
        };

        public ScriptedDatabase()
        {
            // Dropping first means a schema left by a run that never reached Dispose can't make
            // CREATE DATABASE fail. All statements share one connection in order, so USE puts the
            // later objects in the new schema. The aggregate total keeps adding x while FETCH
            // GROUP NEXT ROW finds rows, and its NOT FOUND handler returns the sum.
            Execute("DROP DATABASE IF EXISTS " + Name, "CREATE DATABASE " + Name, "USE " + Name,
                "CREATE TABLE customers (id INT PRIMARY KEY, name VARCHAR(50))",
                "CREATE TABLE orders (id INT PRIMARY KEY, customer_id INT, amount INT)",
                "CREATE VIEW big_orders AS SELECT * FROM orders WHERE amount > 100",
                "CREATE PROCEDURE list_customers() SELECT * FROM customers",
                "CREATE FUNCTION twice(x INT) RETURNS INT DETERMINISTIC RETURN x * 2",
                "CREATE AGGREGATE FUNCTION total(x INT) RETURNS INT BEGIN DECLARE t INT DEFAULT 0; " +
                "DECLARE CONTINUE HANDLER FOR NOT FOUND RETURN t; LOOP FETCH GROUP NEXT ROW; SET t = t + x; END LOOP; END");
        }

        public void Dispose()
        {
            Execute("DROP DATABASE IF EXISTS " + Name);
        }

        private static void Execute(params string[] statements)
        {
            // Connects without naming a database, because the first statement may drop the schema
            // that would be named.
            using (var connection = new MySqlConnection("Server=localhost;User ID=sa;Password=test"))
            {
                connection.Open();
                foreach (var statement in statements)
                {
                    using (var command = new MySqlCommand(statement, connection)) command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Starts a program built beside the tests as its users do, and gives its exit code and
        /// output.
        /// </summary>
        public static (int ExitCode, string Output) Run(string program, params string[] args)
        {
            // Both streams are redirected so that Run can return what the program printed.
            var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, program + ".dll"));
            foreach (var arg in args) start.ArgumentList.Add(arg);
            using (var process = Process.Start(start))
            {
                // Standard output is read asynchronously while standard error is read to the end.
                // Reading both synchronously one after the other could block once the child fills
                // the unread pipe's buffer.
                var output = process.StandardOutput.ReadToEndAsync();
                var error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                // The two streams are joined with standard output first, so the caller sees both
                // but can't tell them apart.
                return (process.ExitCode, output.Result + error);
            }
        }

        public static string NewFolder()
        {
            // A GUID in "N" form keeps folders from separate tests apart. The folder itself is not
            // created here.
            return Path.Combine(Path.GetTempPath(), "scripter-" + Guid.NewGuid().ToString("N"));
        }

        /// <summary>
        /// The folder holds the given type folders and no others, each with one file per object
        /// holding that object's CREATE statement.
        /// </summary>
        public static void AssertScripted(string folder, params string[] typeFolders)
        {
            // Both sides are sorted, so the file system's order doesn't matter, and any extra or
            // missing type folder fails the check.
            Assert.Equal(typeFolders.OrderBy(f => f), Directory.GetDirectories(folder).Select(Path.GetFileName).OrderBy(f => f));
            foreach (var typeFolder in typeFolders)
            {
                var files = Directory.GetFiles(Path.Combine(folder, typeFolder));
                // Each Expected list is already in sorted order, so only the actual names are
                // sorted. Every object must give exactly one .sql file.
                Assert.Equal(Expected[typeFolder].Select(n => n + ".sql"), files.Select(Path.GetFileName).OrderBy(f => f));
                foreach (var file in files)
                {
                    var text = File.ReadAllText(file);
                    Assert.StartsWith("CREATE ", text);
                    // The file's own name must appear in backticks, the way SHOW CREATE output
                    // quotes identifiers.
                    Assert.Contains("`" + Path.GetFileNameWithoutExtension(file) + "`", text);
                }
            }
        }

        /// <summary>
        /// This must come after Expected, because static fields initialize in text order and
        /// Expected must already be filled when its keys are copied.
        /// </summary>
        public static readonly string[] AllTypeFolders = Expected.Keys.ToArray();
    }

    /// <summary>
    /// Test classes marked with this collection share the one ScriptedDatabase, which is built
    /// before the first of them runs and disposed after the last.
    /// </summary>
    [CollectionDefinition("database")]
    public class DatabaseCollection : ICollectionFixture<ScriptedDatabase>
    {
    }
}
