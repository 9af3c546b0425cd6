using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Win32;
using VMS;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace VMS.Tests
{
	/// <summary>
	/// Runs one main window of the program on its own UI thread for the whole test run, installed in a
	/// temporary folder as an evaluation copy, and lets tests work it as a user would.
	/// </summary>
	public static class Ui
	{
		public const string Key = "Software\\Calbetec\\Virtual Music Stand";
		static MainForm main;
		static int folders;
		public static string Temp;

		public static MainForm Main
		{
			get { Start(); return main; }
		}

		static void Start()
		{
			lock(typeof(Ui))
			{
				if(main != null)
					return;
				Temp = Path.Combine(Path.GetTempPath(), "vms-tests-" + Guid.NewGuid().ToString("N"));
				string install = Path.Combine(Temp, "install");
				string source = Path.Combine(Path.GetDirectoryName(typeof(Ui).Assembly.Location), "..", "..", "..", "..", "install");
				Copy(source, install);
				RegistryKey user = Registry.CurrentUser.CreateSubKey(Key);
				user.SetValue("InstDir", install + Path.DirectorySeparatorChar);
				user.SetValue("ShowUpdate", "0");
				Registry.LocalMachine.CreateSubKey(Key).Close();
				ManualResetEvent loaded = new ManualResetEvent(false);
				Exception failure = null;
				Thread thread = new Thread(delegate()
				{
					try
					{
						Program.Arguments = new ArrayList();
						MainForm window = new MainForm();
						Program.MainWindow = window;
						window.Load += delegate { loaded.Set(); };
						main = window;
						Application.Run(window);
					}
					catch(Exception e) { failure = e; loaded.Set(); }
				});
				thread.IsBackground = true;
				thread.SetApartmentState(ApartmentState.STA);
				thread.Start();
				while(main == null && failure == null)
					Thread.Sleep(50);
				if(failure == null)
					Click(Dialog("A6"), null);
				if(!loaded.WaitOne(60000) || failure != null)
					throw new Exception("The main window did not start", failure);
				// The windows are disposed on their own thread at the end, not by the finalizer.
				AppDomain.CurrentDomain.DomainUnload += delegate
				{
					try
					{
						main.BeginInvoke((MethodInvoker)delegate
						{
							foreach(Form f in new ArrayList(Application.OpenForms))
								f.Dispose();
							main.Dispose();
							Application.ExitThread();
						}).AsyncWaitHandle.WaitOne(10000);
					}
					catch(Exception) { }
				};
			}
		}

		static void Copy(string from, string to)
		{
			Directory.CreateDirectory(to);
			foreach(string f in Directory.GetFiles(from))
				File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
			foreach(string d in Directory.GetDirectories(from))
				Copy(d, Path.Combine(to, Path.GetFileName(d)));
		}

		/// <summary>Runs on the UI thread and waits.</summary>
		public static T Run<T>(Func<T> f)
		{
			T result = default(T);
			Exception error = null;
			Main.Invoke((MethodInvoker)delegate
			{
				try { result = f(); }
				catch(Exception e) { error = e; }
			});
			if(error != null)
				throw new Exception(error.Message, error);
			return result;
		}

		public static void Run(Action a)
		{
			Run(delegate { a(); return 0; });
		}

		/// <summary>Starts something on the UI thread that opens a modal window; the task ends when it returns.</summary>
		public static Task Start(Action a)
		{
			TaskCompletionSource<bool> done = new TaskCompletionSource<bool>();
			Main.BeginInvoke((MethodInvoker)delegate
			{
				try { a(); done.SetResult(true); }
				catch(Exception e) { done.SetException(e); }
			});
			return done.Task;
		}

		public static void Wait(Task t)
		{
			if(!t.Wait(20000))
				throw new TimeoutException("The UI action did not end");
		}

		static string MessageText(Form f)
		{
			FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
			return text == null ? null : (string)text.GetValue(f);
		}

		/// <summary>Waits for an open window (not the main one) whose type name, title or message matches.</summary>
		public static Form Dialog(string match, int timeout = 20000)
		{
			DateTime end = DateTime.Now.AddMilliseconds(timeout);
			while(DateTime.Now < end)
			{
				Form found = Run(delegate
				{
					Form last = null;
					foreach(Form f in new ArrayList(Application.OpenForms))
					{
						string message = MessageText(f);
						if(f != main && f.Visible && (f.GetType().Name == match || (f.Text != null && f.Text.Contains(match))
							|| (message != null && (match == "MessageBox" || message.Contains(match)))))
							last = f;
					}
					return last;
				});
				if(found != null)
					return found;
				Thread.Sleep(100);
			}
			throw new TimeoutException("No window '" + match + "' opened");
		}

		/// <summary>Clicks the button with this text on the window; with null, closes the window as Cancel.</summary>
		public static void Click(Form form, string button)
		{
			Run(delegate
			{
				if(button == null)
				{
					form.DialogResult = DialogResult.Cancel;
					return;
				}
				Button b = FindButton(form, button);
				if(b == null)
				{
					FieldInfo field = form.GetType().GetField("buttons", BindingFlags.NonPublic | BindingFlags.Instance);
					foreach(Button x in field == null ? new Button[0] : (Button[])field.GetValue(form))
						if(x != null && x.Text.Replace("&", "") == button)
							b = x;
				}
				if(b == null)
					throw new Exception("No button '" + button + "' on " + form.GetType().Name);
				b.PerformClick();
			});
		}

		static Button FindButton(Control parent, string text)
		{
			foreach(Control c in parent.Controls)
			{
				if(c is Button && c.Text.Replace("&", "") == text)
					return (Button)c;
				Button inner = FindButton(c, text);
				if(inner != null)
					return inner;
			}
			return null;
		}

		/// <summary>Waits for the newest message box, clicks the button and returns the message.</summary>
		public static string Answer(string button)
		{
			Form box = Dialog("MessageBox");
			string message = MessageText(box);
			Click(box, button);
			DateTime end = DateTime.Now.AddSeconds(10);
			while(Run(() => box.Visible) && DateTime.Now < end)
				Thread.Sleep(50);
			return message;
		}

		/// <summary>Clicks a main menu item by its text path; each text matches the start of the item's text.</summary>
		public static void Menu(params string[] path)
		{
			Run(delegate { FindMenu(path).PerformClick(); });
		}

		public static MenuItem FindMenu(params string[] path)
		{
			Menu.MenuItemCollection items = main.Menu.MenuItems;
			MenuItem item = null;
			foreach(string text in path)
			{
				item = null;
				foreach(MenuItem m in items)
					if(item == null && m.Text.Replace("&", "").StartsWith(text))
						item = m;
				if(item == null)
					throw new Exception("No menu '" + text + "'");
				items = item.MenuItems;
			}
			return item;
		}

		static MemberInfo Member(Type t, string name)
		{
			for(; t != null; t = t.BaseType)
			{
				MemberInfo[] found = t.GetMember(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
				if(found.Length > 0)
					return found[0];
			}
			throw new Exception("No member " + name);
		}

		/// <summary>Reads a (private) field or property.</summary>
		public static T Field<T>(object o, string name)
		{
			MemberInfo m = Member(o.GetType(), name);
			return (T)(m is FieldInfo ? ((FieldInfo)m).GetValue(o) : ((PropertyInfo)m).GetValue(o, null));
		}

		/// <summary>Calls a (private) method on the UI thread.</summary>
		public static object Call(object o, string name, params object[] args)
		{
			return Run(delegate
			{
				for(Type t = o.GetType(); t != null; t = t.BaseType)
					foreach(MethodInfo m in t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly))
						if(m.Name == name && m.GetParameters().Length == args.Length)
						{
							try { return m.Invoke(o, args); }
							catch(TargetInvocationException e) { throw e.InnerException; }
						}
				throw new Exception("No method " + name);
			});
		}

		/// <summary>Closes every open score without asking to save, and any other open window.</summary>
		public static void Reset()
		{
			Run(delegate
			{
				foreach(Form f in new ArrayList(Application.OpenForms))
					if(f != main && f.Visible && f.TopLevel)
					{
						if(f.Modal)
							f.DialogResult = DialogResult.Cancel;
						else
							f.Hide();
					}
			});
			Thread.Sleep(100);
			Run(delegate
			{
				while(main.SelectedScore != null)
				{
					main.SelectedScore.Modified = false;
					main.CloseSelectedScore(true);
				}
				main.A24 = 0;
			});
		}

		/// <summary>Creates a new score through File > New Score in a fresh folder; returns the folder.</summary>
		public static string NewScore(string name)
		{
			string folder = Path.Combine(Main == null ? null : Temp, "scores" + Interlocked.Increment(ref folders));
			Directory.CreateDirectory(folder);
			Task t = Start(delegate { FindMenu("File", "New Score").PerformClick(); });
			Form dialog = Dialog("NewScoreDialog");
			Run(delegate
			{
				Field<TextBox>(dialog, "folderBox").Text = folder;
				Field<TextBox>(dialog, "nameBox").Text = name;
			});
			Click(dialog, "OK");
			Wait(t);
			return folder;
		}

		/// <summary>Writes a white page picture with a few black staff lines.</summary>
		public static string Image(string path, int width, int height)
		{
			using(Bitmap b = new Bitmap(width, height))
			using(Graphics g = Graphics.FromImage(b))
			{
				g.Clear(Color.White);
				for(int y = height / 10; y < height; y += height / 10)
					g.DrawLine(Pens.Black, 0, y, width, y);
				b.Save(path, System.Drawing.Imaging.ImageFormat.Png);
			}
			return path;
		}
	}
}
