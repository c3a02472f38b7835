/*
 * Defines a command that names a folder, a kind label and the statements to save. Its handler
 * gives every side effect to one of three injected handlers: clearing, file creation and logging.
 * The folder is cleared before any file is written, and each file's log line comes before that
 * file is created.
 */
using System.Collections.Generic;
using System.IO;
using DBScripter.Domain;

namespace DBScripter.Service.Command
{
    public class WriteScriptsCommand
    {
        public string Folder { get; set; }
        public string ObjectType { get; set; }
        public IEnumerable<IStatement> Statements { get; set; }
    }

    /// <summary>
    /// Empties and recreates the folder, writes each statement to &lt;Name&gt;.sql in it, and logs
    /// each file and the total.
    /// </summary>
    public class WriteScriptsCommandHandler : ICommandHandler<WriteScriptsCommand>
    {
        private readonly ICommandHandler<ClearDirectoryCommand> _clearDirectoryHandler;
        private readonly ICommandHandler<CreateFileCommand> _createFileHandler;
        private readonly ICommandHandler<LogCommand> _logHandler;

        public WriteScriptsCommandHandler(
            ICommandHandler<ClearDirectoryCommand> clearDirectoryHandler,
            ICommandHandler<CreateFileCommand> createFileHandler,
            ICommandHandler<LogCommand> logHandler)
        {
            _clearDirectoryHandler = clearDirectoryHandler;
            _createFileHandler = createFileHandler;
            _logHandler = logHandler;
        }

        public void Handle(WriteScriptsCommand command)
        {
            // Clearing comes first so that files left from an earlier run of the same kind cannot
            // remain next to the new ones.
            _clearDirectoryHandler.Handle(new ClearDirectoryCommand { Path = command.Folder });

            var numberOfScriptFiles = 0;
            foreach (var statement in command.Statements)
            {
                // Name is used unchanged, so two statements with the same name write the same path
                // and the later one replaces the earlier, while the count still rises by two.
                var fileName = statement.Name + ".sql";
                _logHandler.Handle(new LogCommand { Message = command.ObjectType + ": " + fileName });
                _createFileHandler.Handle(new CreateFileCommand { Path = Path.Combine(command.Folder, fileName), Text = statement.Text });
                numberOfScriptFiles++;
            }
            // With ObjectType "Table" and two statements this gives "Total of 2 Tables have been
            // scripted." and an extra "\n", which leaves an empty line after it when the message
            // is printed as a line on the console.
            _logHandler.Handle(new LogCommand { Message = "Total of " + numberOfScriptFiles + " " + command.ObjectType + "s have been scripted.\n" });
        }
    }
}
