/*
 * Unity container extension that maps the scripter's abstractions to concrete types: statements,
 * one handler per command type, factories turning command-line arguments into a ScripterConfig and
 * a config into an IRepository, and the controller. Program adds it before resolving, so every
 * dependency in the controller's constructor chain must be registered here; RegisterType without a
 * lifetime manager creates a new instance per resolve.
 */
using Unity;
using Unity.Extension;
using DBScripter.Data;
using DBScripter.Domain;
using DBScripter.Service;
using DBScripter.Service.Command;
using DBScripter.Service.Factory;

namespace DBScripter.CompositionRoot
{
    public class DBScripterContainerExtension : UnityContainerExtension
    {
        protected override void Initialize()
        {
            this.Container.RegisterType<IStatement, Statement>();
            this.Container.RegisterType<ICommandHandler<ClearDirectoryCommand>, ClearDirectoryCommandHandler>();
            this.Container.RegisterType<ICommandHandler<LogCommand>, LogToConsoleCommandHandler>();
            this.Container.RegisterType<ICommandHandler<CreateFileCommand>, CreateFileCommandHandler>();
            this.Container.RegisterType<ICommandHandler<WriteScriptsCommand>, WriteScriptsCommandHandler>();
            this.Container.RegisterType<ICommandHandler<ScriptDatabaseCommand>, ScriptDatabaseCommandHandler>();
            this.Container.RegisterType<IFactoryHandler<string[], ScripterConfig>, ScripterConfigFactoryHandler>();
            this.Container.RegisterType<IFactoryHandler<ScripterConfig, IRepository>, RepositoryFactoryHandler>();
            this.Container.RegisterType<IScripterController, ScripterController>();
        }
    }
}
