/*
 * Defines a command that carries a path and text, and a handler that writes the text to that path,
 * replacing any file already there.
 */
using System.IO;

namespace DBScripter.Service.Command
{
    public class CreateFileCommand
    {
        public string Path { get; set; }
        public string Text { get; set; }
    }

    public class CreateFileCommandHandler : ICommandHandler<CreateFileCommand>
    {
        public void Handle(CreateFileCommand command)
        {
            File.WriteAllText(command.Path, command.Text);
        }
    }
}
