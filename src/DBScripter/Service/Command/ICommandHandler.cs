/*
 * Contract for handlers that act on one command type and return nothing.
 */
namespace DBScripter.Service.Command
{
    public interface ICommandHandler<TCommand>
    {
        void Handle(TCommand command);
    }
}
