/*
 * Runs the application as a single instance guarded by a named mutex, sets the web client site
 * from an environment variable, routes both unhandled-exception paths to an error dialog, and runs
 * the main form. The form stays reachable through ActiveForm. Static initializers run in textual
 * order, so Settings is built before the two SQL connections that take it.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Utilities;

namespace VELREVAN_Appli
{
	static class Program
	{
		public static Boolean  IsDebug = false;
		public static SettingClass Settings { get; set; } = new SettingClass();
		/// <summary>
		/// Settings must stay declared above these two; if it were moved below, these initializers
		/// would receive null.
		/// </summary>
		public static SqlClass MasterSql { get; set; }  = new SqlClass(Settings, true);
		public static SqlClass LocalSql  { get; set; }  = new SqlClass(Settings, false);
		public static String      Title { get { return Application.ProductName; } }
		public static Form        ActiveForm { get { return form; } }
		private static Form       form = null;

		[STAThread]
		static void Main()
		{
			// Declared outside the try so the finally can release the mutex only when this
			// instance created and owns it, and then close the handle.
			Mutex    mutex = null;
			Boolean  createdNew = false;
			try
			{
				// The named mutex is created owned; createdNew is false when another instance
				// already holds it.
				mutex = new Mutex(true, "VELREVAN-Main", out createdNew);
				if (!createdNew)
				{
					// Tries to bring the running instance's window forward by its title text,
					// ignoring any failure so the warning below still appears.
					try { Microsoft.VisualBasic.Interaction.AppActivate(String.Format("{0}  - Version", Title)); } catch { }
					ShowMessage(String.Format("「{0}」の多重起動は出来ません。", Title), Title, MessageBoxButtons.OK, MessageBoxIcon.Exclamation); return;
				}
				ExWebClient.SetSite(Environment.GetEnvironmentVariable("VELREVAN_SITE"));
				AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
				Application.ThreadException += Application_ThreadException;
				Application.EnableVisualStyles();
				Application.SetCompatibleTextRenderingDefault(false);
				// The form is stored before Run starts the message loop, so ActiveForm returns it
				// for the whole run.
				Application.Run(form = new MainForm());
			}
			catch (Exception ex) { ShowMessage(ex.Message, Title, MessageBoxButtons.OK, MessageBoxIcon.Error); }
			finally { if (mutex != null) { if (createdNew) { mutex.ReleaseMutex(); } mutex.Close(); } }
		}
		private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			// Exit(1) sits in finally so the process ends even if building or showing the message
			// throws.
			try { ShowMessage((e.ExceptionObject as Exception).Message, Title, MessageBoxButtons.OK, MessageBoxIcon.Error); }
			finally { Environment.Exit(1); }
		}
		private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
		{
			// A UI-thread exception shows its message and then closes all forms through
			// Application.Exit.
			try { ShowMessage(e.Exception.Message, Title, MessageBoxButtons.OK, MessageBoxIcon.Error); }
			finally { Application.Exit(); }
		}
		private static DialogResult ShowMessage(String msg, String title, MessageBoxButtons buttons, MessageBoxIcon ico)
		{
            // DefaultDesktopOnly lets the box appear even when no form of this application exists.
            return MessageBox.Show(msg, title, buttons, ico, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
		}
	}
}
