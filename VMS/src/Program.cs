using System;
using System.Collections;
using System.Windows.Forms;

namespace VMS
{
	/// <summary>
	/// The start of the program and the values every part of it shares.
	/// </summary>
	public static class Program
	{
		// The main window.
		public static MainForm MainWindow;
		// Install folder (InstDir from the registry), ending with the separator.
		public static string InstallFolder;
		// Width the score pictures are laid out at.
		public static int LayoutWidth = SystemInformation.WorkingArea.Width;
		// Command-line arguments: a score file, "-suite file", "-d".
		public static ArrayList Arguments = new ArrayList();

		[STAThread]
		public static void Main(string[] args)
		{
			Arguments = new ArrayList(args);
			Application.EnableVisualStyles();
			MainWindow = new MainForm();
			Application.Run(MainWindow);
		}
	}
}
