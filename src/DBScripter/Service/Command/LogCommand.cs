/*
 * Defines a message command and a handler that prints the message as one line on standard output.
 */
using System;

namespace DBScripter.Service.Command
{
    public class LogCommand
    {
        public string Message { get; set; }
    }

    public class LogToConsoleCommandHandler : ICommandHandler<LogCommand>
    {
        public void Handle(LogCommand command)
        {
            Console.WriteLine(command.Message);
        }
    }
}
