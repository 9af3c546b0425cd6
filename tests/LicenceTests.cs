/*
 * Checks how the program behaves as an evaluation copy: the main window caption, the dialogs shown
 * on first load, the two-page limit on scores, refusal of a bad licence file, the update check
 * against a local HTTP server, starting the help viewer, and the About box. Calls that open a
 * dialog run through Ui.Start, so the test can find the dialog with Ui.Dialog, answer it, and then
 * Ui.Wait on the task. Registry values and the local server are cleaned up in finally blocks.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace VMS.Tests
{
	public class LicenceTests
	{
		/// <summary>
		/// Main window caption expected before and after the licence actions in these tests.
		/// </summary>
		const string Eval = "Virtual Music Stand - Evaluation";

		[Fact]
		public void EvaluationWelcomeOffersLicence()
		{
			Ui.Reset();
			Assert.Equal(Eval, Ui.Run(() => Ui.Main.Text));
			// The load handler is raised by name on a task and left running while its dialogs are
			// answered; it is joined only after both dialogs close.
			Task load = Ui.Start(() => Ui.Call(Ui.Main, "OnFormLoad", null, EventArgs.Empty));
			A6 welcome = (A6)Ui.Dialog("A6");
			Assert.Contains("restricted to 2 pages", Ui.Run(() => welcome.fi.Text));
			// Get License shows a message carrying the program's web address, and answering OK
			// lets the click return.
			Task get = Ui.Start(() => Ui.Click(welcome, "Get License"));
			Assert.Contains("http://www.scoreviewer.example/", Ui.Answer("OK"));
			Ui.Wait(get);
			// Import License hides the first dialog and opens D6; cancelling D6 hands control back
			// to the load handler.
			Task import = Ui.Start(() => Ui.Click(welcome, "Import License"));
			Form licence = Ui.Dialog("D6");
			Assert.False(Ui.Run(() => welcome.Visible));
			Ui.Click(licence, "Cancel");
			Ui.Wait(import);
			Ui.Wait(load);
			Assert.Equal("Eval", Ui.Run(() => Ui.Main.Usage));
			Assert.Equal(Eval, Ui.Run(() => Ui.Main.Text));
		}

		[Fact]
		public void EvaluationOpensOnlyTwoPagesOfAScore()
		{
			Ui.Reset();
			string folder = Path.Combine(Ui.Temp, "limit");
			Directory.CreateDirectory(Path.Combine(folder, "Three"));
			// Score text of version 1.3 listing three pages, each written relative to the .vms
			// file with the platform separator.
			StringBuilder vms = new StringBuilder("1.3\n3\n");
			for(int i = 1; i <= 3; i++)
			{
				Ui.Image(Path.Combine(folder, "Three", "p" + i + ".png"), 200, 300);
				vms.Append("Three" + Path.DirectorySeparatorChar + "p" + i + ".png\n");
			}
			vms.Append("0\n0\n-1\n0\n0\n0\n0\n0\n0\n\n1\n");
			string file = Path.Combine(folder, "Three.vms");
			File.WriteAllText(file, vms.ToString());
			// In an evaluation copy only 2 of the three pages are kept, and A24 is checked at the
			// same value.
			Ui.Call(Ui.Main, "LoadScore", file);
			Assert.Equal(2, Ui.Run(() => Ui.Main.SelectedScore.NumberOfPages));
			Assert.Equal(2, Ui.Run(() => Ui.Main.A24));
		}

		[Fact]
		public void WrongLicenceLeavesEvaluationCopy()
		{
			Ui.Reset();
			string lic = Path.Combine(Ui.Temp, "wrong.lic");
			byte[] garbage = new byte[256];
			// A fixed seed gives the same 256 bytes on every run, so a failure can be repeated.
			new Random(7).NextBytes(garbage);
			File.WriteAllBytes(lic, garbage);
			try
			{
				Task t = Ui.Start(() => Ui.Menu("Help", "Import License"));
				D6 dialog = (D6)Ui.Dialog("D6");
				// The licence file is taken only through Browse (*.lic): a typed path is not.
				Assert.True(Ui.Run(() => dialog.I4.ReadOnly));
				// The fields are set directly on the UI thread, which a read-only box does not
				// stop.
				Ui.Run(delegate
				{
					dialog.G4.Text = "Ann Player";
					dialog.H4.Text = "ann@example.org";
					dialog.I4.Text = lic;
				});
				Ui.Click(dialog, "OK");
				// The bad file is refused with this message, usage stays "Eval", and no wrong.xml
				// is written beside it.
				Assert.Equal("Incorrect details or invalid license.", Ui.Answer("OK"));
				Ui.Wait(t);
				Assert.Equal("Eval", Ui.Run(() => Ui.Main.Usage));
				Assert.Equal(Eval, Ui.Run(() => Ui.Main.Text));
				Assert.False(File.Exists(Path.Combine(Ui.Temp, "wrong.xml")));
			}
			finally
			{
				// CreateSubKey opens or makes the key, and DeleteValue with false ignores a
				// missing value, so cleanup works whether or not anything was stored.
				RegistryKey machine = Registry.LocalMachine.CreateSubKey(Ui.Key);
				foreach(string name in new string[] { "UserName", "UserEmail", "LicenseFile" })
					machine.DeleteValue(name, false);
				machine.Close();
			}
		}

		[Fact]
		public void NewerVersionShowsUpdateAndDontShowAgainStoresIt()
		{
			Ui.Reset();
			// Points the update host at the loopback address in the hosts file, once, so the
			// program's request reaches the listener below.
			if(!File.ReadAllText("/etc/hosts").Contains("www.scoreviewer.example"))
				File.AppendAllText("/etc/hosts", "127.0.0.1 www.scoreviewer.example\n");
			HttpListener server = new HttpListener();
			server.Prefixes.Add("http://www.scoreviewer.example:80/");
			server.Start();
			// Answers "99.5" for the version file and "ok" for any other path; Close makes
			// GetContext throw, which ends the loop. As a background thread it cannot keep the
			// test process alive.
			Thread serving = new Thread(delegate()
			{
				try
				{
					while(true)
					{
						HttpListenerContext c = server.GetContext();
						byte[] body = Encoding.ASCII.GetBytes(c.Request.Url.AbsolutePath == "/vmsversion.dat" ? "99.5" : "ok");
						c.Response.OutputStream.Write(body, 0, body.Length);
						c.Response.Close();
					}
				}
				catch(Exception) { }
			});
			serving.IsBackground = true;
			serving.Start();
			try
			{
				// ShowUpdate starts at "1"; after ticking the box and pressing OK, the shown
				// version, 99.5, is stored in its place.
				Registry.CurrentUser.CreateSubKey(Ui.Key).SetValue("ShowUpdate", "1");
				Task t = Ui.Start(() => Ui.Call(Ui.Main, "CheckForUpdates"));
				Form update = Ui.Dialog("UpdateDialog");
				Assert.Contains("99.5", Ui.Run(() => Ui.Field<Label>(update, "message").Text));
				Ui.Run(() => Ui.Field<CheckBox>(update, "dontShowAgain").Checked = true);
				Ui.Click(update, "OK");
				Ui.Wait(t);
				Assert.Equal("99.5", Registry.CurrentUser.OpenSubKey(Ui.Key).GetValue("ShowUpdate"));
			}
			finally
			{
				server.Close();
			}
		}

		[Fact]
		public void HelpStartsTheViewerOnTheHelpFolder()
		{
			Ui.Reset();
			string bin = Path.Combine(Ui.Temp, "install", "bin");
			// The viewer executable is taken from a sibling project's build output, four
			// directories above the test assembly, and copied into the install bin folder.
			string built = Path.Combine(Path.GetDirectoryName(typeof(Ui).Assembly.Location), "..", "..", "..", "..",
				"stubs", "HelpViewer", "bin", "Debug", "net48", "BeltelioHelp.exe");
			File.Copy(built, Path.Combine(bin, "BeltelioHelp.exe"), true);
			Ui.Menu("Help", "Help");
			string help = Path.Combine(Ui.Temp, "install", "Help");
			int pid = 0;
			// Polls /proc every 200 ms for up to 20 s for a command line naming the viewer and the
			// install Help folder; a cmdline file that vanishes with its process is skipped.
			for(DateTime end = DateTime.Now.AddSeconds(20); pid == 0 && DateTime.Now < end; Thread.Sleep(200))
				foreach(string dir in Directory.GetDirectories("/proc"))
				{
					string cmd;
					try { cmd = File.ReadAllText(Path.Combine(dir, "cmdline")); }
					catch(Exception) { continue; }
					if(cmd.Contains("BeltelioHelp.exe") && cmd.Contains(help))
						pid = int.Parse(Path.GetFileName(dir));
				}
			Assert.NotEqual(0, pid);
			Process viewer = Process.GetProcessById(pid);
			try
			{
				// The viewer must still be running after 2 s; it is then killed so it does not
				// outlive the test.
				Assert.False(viewer.WaitForExit(2000));
			}
			finally
			{
				viewer.Kill();
			}
		}

		[Fact]
		public void AboutShowsNameAndVersion()
		{
			Ui.Reset();
			Task t = Ui.Start(() => Ui.Menu("Help", "About"));
			Form about = Ui.Dialog("frmAbout");
			string text = Ui.Run(() => Ui.Field<Label>(about, "info").Text);
			Assert.Contains("Virtual Music Stand", text);
			Assert.Matches(@"Version \d", text);
			Ui.Click(about, "OK");
			Ui.Wait(t);
		}
	}
}
