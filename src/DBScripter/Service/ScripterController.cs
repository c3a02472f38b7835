/*
 * The three steps run in a fixed order, and each result feeds the next: the arguments become a
 * config, the config yields a repository, and both go to the handler in one command. The
 * controller keeps no state beyond its injected collaborators, so each Script call starts over
 * from its own arguments. An exception from either factory stops the call before the handler runs.
 */
using DBScripter.Domain;
using DBScripter.Service.Command;
using DBScripter.Service.Factory;

namespace DBScripter.Service
{
    /// <summary>
    /// Makes the config and the repository from the arguments, then hands the database to its
    /// script handler.
    /// </summary>
    public class ScripterController : IScripterController
    {
        private readonly IFactoryHandler<string[], ScripterConfig> _configFactory;
        private readonly IFactoryHandler<ScripterConfig, IRepository> _repositoryFactory;
        private readonly ICommandHandler<ScriptDatabaseCommand> _scriptDatabaseHandler;

        public ScripterController(
            IFactoryHandler<string[], ScripterConfig> configFactory,
            IFactoryHandler<ScripterConfig, IRepository> repositoryFactory,
            ICommandHandler<ScriptDatabaseCommand> scriptDatabaseHandler)
        {
            _configFactory = configFactory;
            _repositoryFactory = repositoryFactory;
            _scriptDatabaseHandler = scriptDatabaseHandler;
        }

        public void Script(string[] args)
        {
            var config = _configFactory.Create(args);
            var repository = _repositoryFactory.Create(config);
            // The config is passed along with the repository, so the handler has the settings as
            // well as the source of statements.
            _scriptDatabaseHandler.Handle(new ScriptDatabaseCommand { Config = config, Repository = repository });
        }
    }
}
