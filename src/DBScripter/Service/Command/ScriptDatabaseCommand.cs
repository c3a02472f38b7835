using System.IO;
using DBScripter.Domain;

namespace DBScripter.Service.Command
{
    public class ScriptDatabaseCommand
    {
        public ScripterConfig Config { get; set; }
        public IRepository Repository { get; set; }
    }

    /// <summary>
    /// For each kind that the config selects, writes the repository's statements of that kind to
    /// the kind's folder under the output folder.
    /// </summary>
    public class ScriptDatabaseCommandHandler : ICommandHandler<ScriptDatabaseCommand>
    {
        /// <summary>
        /// The kinds in ScriptHelper's order, with its folder and object type names.
        /// </summary>
        private static readonly (ExportObjectFlag Flag, string Folder, string ObjectType)[] Kinds =
        {
            (ExportObjectFlag.StoredProcedure, "StoredProcedures", "Stored Procedure"),
            (ExportObjectFlag.Table, "Tables", "Table"),
            (ExportObjectFlag.UserDefinedFunction, "UserDefinedFunctions", "UserDefinedFunction"),
            (ExportObjectFlag.UserDefinedAggregate, "UserDefinedAggregates", "UserDefinedAggregate"),
            (ExportObjectFlag.View, "Views", "View")
        };

        private readonly ICommandHandler<WriteScriptsCommand> _writeScriptsHandler;

        public ScriptDatabaseCommandHandler(ICommandHandler<WriteScriptsCommand> writeScriptsHandler)
        {
            _writeScriptsHandler = writeScriptsHandler;
        }

        public void Handle(ScriptDatabaseCommand command)
        {
            foreach (var kind in Kinds)
            {
                if (!command.Config.ExportObjects.HasFlag(kind.Flag)) continue;

                _writeScriptsHandler.Handle(new WriteScriptsCommand
                {
                    Folder = Path.Combine(command.Config.OutputFolder, kind.Folder),
                    ObjectType = kind.ObjectType,
                    Statements = command.Repository.GetStatements(kind.Flag)
                });
            }
        }
    }
}
