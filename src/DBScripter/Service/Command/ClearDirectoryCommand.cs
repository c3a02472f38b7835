using System.IO;

namespace DBScripter.Service.Command
{
    public class ClearDirectoryCommand
    {
        public string Path { get; set; }
    }

    /// <summary>
    /// Deletes the folder with all it holds, then creates it again empty.
    /// </summary>
    public class ClearDirectoryCommandHandler : ICommandHandler<ClearDirectoryCommand>
    {
        public void Handle(ClearDirectoryCommand command)
        {
            if (Directory.Exists(command.Path))
            {
                Directory.Delete(command.Path, true);
            }
            Directory.CreateDirectory(command.Path);
        }
    }
}
