// A stand-in for the Beltelio help viewer: shows the text of index.html (or index.txt) of the Help folder it is given.
using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;

static class HelpViewer
{
	[STAThread]
	static void Main(string[] args)
	{
		string folder = args.Length > 0 ? args[0] : "Help";
		string file = Path.Combine(folder, "index.html");
		if(!File.Exists(file))
			file = Path.Combine(folder, "index.txt");
		string text = File.Exists(file) ? File.ReadAllText(file) : "No help was found in " + folder;
		if(file.EndsWith(".html"))
			text = WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", "")).Trim();
		Form form = new Form();
		form.Text = "Virtual Music Stand Help";
		form.Size = new Size(640, 480);
		TextBox box = new TextBox();
		box.Multiline = true;
		box.ReadOnly = true;
		box.ScrollBars = ScrollBars.Vertical;
		box.Dock = DockStyle.Fill;
		box.Text = text;
		box.Select(0, 0);
		form.Controls.Add(box);
		Application.Run(form);
	}
}
