using System;
using System.Collections;
using System.Windows.Forms;

namespace VMS.A0
{
	/// <summary>
	/// The start of the program and the values every part of it shares.
	/// </summary>
	public static class A0
	{
		// The main window.
		public static V6 h;
		// Install folder (InstDir from the registry), ending with the separator.
		public static string C0;
		// Width the score pictures are laid out at.
		public static int B0 = SystemInformation.WorkingArea.Width;
		// Command-line arguments: a score file, "-suite file", "-d".
		public static ArrayList E0 = new ArrayList();

		[STAThread]
		public static void Main(string[] args)
		{
			E0 = new ArrayList(args);
			Application.EnableVisualStyles();
			h = new V6();
			Application.Run(h);
		}
	}
}
