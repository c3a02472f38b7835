/*
 * Registers with a Unity container which concrete class answers each command-handler, factory and
 * controller interface, once the extension is added to that container. Each RegisterType call maps
 * one interface to one implementation.
 */
using DBScripter.Domain;
using DBScripter.Service;
using DBScripter.Service.Command;
using DBScripter.Service.Factory;
using Microsoft.Practices.Unity;

namespace DBScripter.CompositionRoot {

    /// <summary>
    /// DBScripterのコンテナ拡張クラス
    /// </summary>
    public class DBScripterContainerExtension : UnityContainerExtension {
        /// <summary>
        /// 初期化
        /// </summary>
        protected override void Initialize() {

            // Operation
            this.Container.RegisterType<IStatement, IStatement>();

            // Domain Service
            this.Container.RegisterType<ICommandHandler<ClearDirectoryCommand>, ClearDirectoryCommandHandler>();
            // Log commands go to the console handler, so any log output produced through this
            // interface is written there.
            this.Container.RegisterType<ICommandHandler<LogCommand>, LogToConsoleCommandHandler>();
            this.Container.RegisterType<ICommandHandler<CreateFileCommand>, CreateFileCommandHandler>();
            this.Container.RegisterType<ICommandHandler<WriteStatementsCommand>, WriteStatementsCommandHandler>();
            this.Container.RegisterType<ICommandHandler<ScriptDatabaseCommand>, ScriptDatabaseCommandHandler>();

            // Factory
            this.Container.RegisterType<IFactoryHandler<string[], ScripterConfig>, ScripterConfigFactoryHandler>();
            // The factories chain by type: one builds a ScripterConfig from a string array, and
            // the other builds an IRepository from that config.
            this.Container.RegisterType<IFactoryHandler<ScripterConfig, IRepository>, RepositoryFactoryHandler>();

            // Service
            this.Container.RegisterType<IScripterController, ScripterController>();
        }
    }
}
