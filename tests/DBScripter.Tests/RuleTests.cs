/*
 * Checks two rules that need no database. The first is how ScripterConfigFactoryHandler turns
 * arguments into a config. The second is that each of three writers of a type folder leaves only
 * the files of the current statements. AssertWrites seeds a stale file, runs the given writer, and
 * then requires exactly one file, orders.sql, holding the given text.
 */
using System;
using System.IO;
using DBScripter.Data;
using DBScripter.Domain;
using DBScripter.Service.Command;
using DBScripter.Service.Factory;
using Xunit;

namespace DBScripter.Tests
{
    public class RuleTests
    {
        [Fact]
        public void ConfigReadsTheArgumentsAndTheTypeLetters()
        {
            var factory = new ScripterConfigFactoryHandler();

            // The letters in "aFs" are matched regardless of case, so a, F and s give the
            // aggregate, function and procedure flags, while tables and views stay out.
            var config = factory.Create(new[] { "server", "login", "password", "shop", "out", "aFs" });
            Assert.Equal(("server", "login", "password", "shop", "out"), (config.Server, config.Login, config.Password, config.Database, config.OutputFolder));
            Assert.Equal(ExportObjectFlag.UserDefinedAggregate | ExportObjectFlag.UserDefinedFunction | ExportObjectFlag.StoredProcedure, config.ExportObjects);
            Assert.Equal(ExportObjectFlag.All, factory.Create(new[] { "server", "login", "password", "shop", "out" }).ExportObjects);
            // Letters other than a, f, s, t and v are ignored rather than rejected, so "xyz" gives
            // None instead of an error.
            Assert.Equal(ExportObjectFlag.None, factory.Create(new[] { "server", "login", "password", "shop", "out", "xyz" }).ExportObjects);
            // Four arguments are one short of the five required ones.
            Assert.Throws<ArgumentException>(() => factory.Create(new[] { "server", "login", "password", "shop" }));
        }

        /// <summary>
        /// Each writer empties the type folder, so a file from an earlier run for an object since
        /// dropped is gone.
        /// </summary>
        [Fact]
        public void WritingATypeFolderRemovesFilesFromAnEarlierRun()
        {
            // A new temp path for each test run means no earlier files sit under this root.
            var root = ScriptedDatabase.NewFolder();
            var folder = Path.Combine(root, "Tables");

            AssertWrites(folder, () =>
            {
                var writer = new DBScripter.Core.ScriptWriter { RootFolder = root, TypeSubfolder = "Tables", ObjectType = "Table" };
                writer.AddScript("orders", "CREATE TABLE orders");
                writer.Write();
            });
            AssertWrites(folder, () =>
            {
                var writer = new DatabaseScripter.Core.ScriptWriter { RootFolder = root, TypeSubfolder = "Tables", ObjectType = "Table" };
                writer.AddScript("orders", "CREATE TABLE orders");
                writer.Write();
            });
            // Built with real clear, create-file and console-log handlers, so this check runs
            // against the file system.
            AssertWrites(folder, () => new WriteScriptsCommandHandler(
                    new ClearDirectoryCommandHandler(), new CreateFileCommandHandler(), new LogToConsoleCommandHandler())
                .Handle(new WriteScriptsCommand
                {
                    Folder = folder,
                    ObjectType = "Table",
                    Statements = new[] { new Statement { Name = "orders", Text = "CREATE TABLE orders" } }
                }));
        }

        private static void AssertWrites(string folder, Action write)
        {
            // Each writer meets a leftover dropped.sql, even the second and third, which also find
            // the previous writer's orders.sql.
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "dropped.sql"), "CREATE TABLE dropped");

            write();

            // Exactly one file may remain. If dropped.sql survived, the array would hold two paths
            // and the assertion would fail.
            Assert.Equal(new[] { Path.Combine(folder, "orders.sql") }, Directory.GetFiles(folder));
            Assert.Equal("CREATE TABLE orders", File.ReadAllText(Path.Combine(folder, "orders.sql")));
        }
    }
}
