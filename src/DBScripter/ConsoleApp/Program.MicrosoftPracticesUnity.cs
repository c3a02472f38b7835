/*
 * Runs the console tool: checks the argument count, builds a Unity container with the scripter
 * extension, resolves the controller, passes it the arguments and ends the process with an exit
 * code.
 */
using System;
using DBScripter.CompositionRoot;
using DBScripter.Service;
using Microsoft.Practices.Unity;
using DBScripter.ConsoleApp.Properties;

namespace DBScripter.ConsoleApp {
    /// <summary>
    /// プログラムクラス
    /// </summary>
    class Program {
        /// <summary>
        /// メイン処理
        /// </summary>
        /// <param name="args">引数</param>
        static void Main(string[] args) {

            // Only the count is checked here; with fewer than five arguments, usage is printed and
            // the process exits before any container is built.
            if (args.Length < 5) {
                Console.WriteLine(Resources.Message_VersionInfo + Resources.Message_Usage + Resources.Message_Note);
                Environment.Exit((int)ExitCode.InvalidArgs);
            }

            using (var container = new UnityContainer()) {
                try {

                    // コンテナ拡張機能を設定
                    container.AddNewExtension<DBScripter.CompositionRoot.DBScripterContainerExtension>();

                    // 本処理コントローラを解決
                    var controller = container.Resolve<ScripterController>();

                    // 本処理を実行
                    Console.WriteLine(Resources.Message_VersionInfo + Resources.Message_StartScripting);

                    // The whole argument array is passed on unchanged.
                    controller.Script(args);

                    Console.WriteLine(Resources.Message_EndScripting);
                }
                catch (Exception ex) {
                    // Any exception, including one from setting up the container, is printed in
                    // full and ends with exit code 1000.
                    Console.WriteLine(ex + "\n\n\n" + Resources.Message_Note);
                    Environment.Exit((int)ExitCode.UnknownError);
                    return;
                }
            }

            // Reached only when scripting finished without an exception.
            Environment.Exit((int)ExitCode.Success);
        }
    }

    /// <summary>
    /// 終了コードを表す列挙型
    /// </summary>
    enum ExitCode {
        /// <summary>
        /// 成功
        /// </summary>
        Success = 0,

        /// <summary>
        /// 引数が不正
        /// </summary>
        InvalidArgs = 100,

        /// <summary>
        /// ログイン失敗
        /// </summary>
        InvalidLogin = 200,

        /// <summary>
        /// 不明なエラー
        /// </summary>
        UnknownError = 1000,
    }
}
