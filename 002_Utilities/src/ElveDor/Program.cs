/*
 * Runs the uninstaller as a single instance: a named system mutex blocks a second launch, the
 * first command-line argument decides whether the main form starts in automatic mode, and
 * unhandled exceptions on any thread are shown in a message box before the process ends. The
 * settings and the two SqlClass instances are created on first use of the class and shared through
 * its static properties.
 */
using System;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Utilities;


namespace ElveDor
{
    static class Program
    {
        public static bool IsDebug = false;
        private static Form form = null;
        public static string Title => string.Format("{0}  - {1}", SettingClass.ProdName, "アンインストーラ");
        public static SettingClass Settings { get; set; } = new SettingClass();
        /// <summary>
        /// Static initializers run in textual order, so Settings is assigned before both SqlClass
        /// instances receive it; moving these lines above Settings would pass them null.
        /// </summary>
        public static SqlClass MasterSql { get; set; } = new SqlClass(Settings, true);
        public static SqlClass LocalSql { get; set; } = new SqlClass(Settings, false);
        public static Form ActiveForm => form;

        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            System.Threading.Mutex mutex = null;
            bool createdNew = false;
            try
            {
                // Requests initial ownership; createdNew is false when another process already
                // holds a mutex of this name, and then this process does not own it, which is why
                // the finally block releases it only when createdNew is true.
                mutex = new System.Threading.Mutex(true, "VELREVAN-Uninst", out createdNew);
                if (!createdNew)
                {
                    // 既に起動していた時はメッセージを出して終了
                    Interaction.AppActivate(Program.Title);
                    ShowMessage(String.Format("「{0}」の多重起動は出来ません。", Program.Title), Program.Title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // Automatic mode is on only when the first argument equals the encrypted form of
                // "auto" under password index 7, the value CommonClass.StartUninst passes; the
                // match works because CipherClass derives key and IV from the password alone, so
                // the same input encrypts to the same text.
                bool auto = string.Equals(args == null || args.Length < 1 ? string.Empty : args[0], CipherClass.Encrypt("auto", 7));

                // Handlers are attached before the form is created so exceptions raised while
                // building or running it reach them.
                AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
                Application.ThreadException += Application_ThreadException;
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);

                form = new MainForm(auto);

                Application.Run(form);
            }
            catch (Exception ex)
            {
                ShowMessage(ex.Message, Program.Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                if (mutex != null)
                {
                    if (createdNew) { mutex.ReleaseMutex(); }
                    mutex.Close();
                }
            }
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                ShowMessage(((Exception)e.ExceptionObject).Message, Program.Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // Ends the process with exit code 1 even if showing the message throws.
                System.Environment.Exit(1);
            }
        }

        private static void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            try
            {
                ShowMessage(e.Exception.Message, Program.Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // UI-thread exceptions close the application after the message instead of letting
                // it continue.
                Application.Exit();
            }
        }

        private static DialogResult ShowMessage(string msg, string title, MessageBoxButtons buttons, MessageBoxIcon ico)
        {
            // DefaultDesktopOnly shows the box on the default desktop with no owner window, so it
            // works before the form exists or after it has failed.
            return MessageBox.Show(msg, title, buttons, ico, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
        }


    }
}
