/*
 * Three setters fill the source PDF, target folder and file-name prefix, and they must be called
 * before Show. Show reads the page allowance, then starts the worker. The worker asks pdfinfo for
 * the page count, runs pdftoppm once per page, adds each PNG it gets to the caller's files list,
 * and posts progress to the dialog. When the work ends the form disposes itself.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

namespace VMS
{
	// Turns the pages of a PDF into PNG page images with poppler's pdftoppm, on a worker thread.
	// The form is never shown: it only carries the progress updates back to the UI thread.
	public class PdfConverter : Form
	{
		private ArrayList files;
		private string pdf;
		private string folder;
		private string name;
		private PdfProgressDialog progress;
		private Thread worker;

		public PdfConverter(ArrayList files)
		{
			this.files = files;
		}

		public bool ConverterExists()
		{
			try
			{
				// Any failure to start or run the program counts as the converter being missing.
				Run("pdftoppm", "-v");
				return true;
			}
			catch(Exception)
			{
				MessageBox.Show("Unable to start the PDF converter pdftoppm (package poppler-utils).", "Import PDF");
				return false;
			}
		}

		public void SetPdf(string pdf)
		{
			this.pdf = pdf;
		}

		public void SetFolder(string folder)
		{
			this.folder = folder.Replace('\\', Path.DirectorySeparatorChar);
		}

		public void SetName(string name)
		{
			this.name = name;
		}

		public void SetProgress(PdfProgressDialog progress)
		{
			this.progress = progress;
		}

		public new void Show()
		{
			// BeginInvoke from the worker needs a window handle, and since the form is never
			// shown, only CreateHandle makes one.
			CreateHandle();
			// PagesAllowed reads main-window state, so it is read here on the UI thread and handed
			// to the worker as a value.
			int allowed = Program.MainWindow.PagesAllowed();
			worker = new Thread(delegate() { ConvertPages(allowed); });
			worker.IsBackground = true;
			worker.Start();
		}

		public bool IsBusy()
		{
			return worker != null && worker.IsAlive;
		}

		private void ConvertPages(int allowed)
		{
			Match m = Regex.Match(Run("pdfinfo", Quote(pdf)), @"^Pages:\s+(\d+)", RegexOptions.Multiline);
			// Example: a 5-page PDF with 2 pages allowed converts pages 1 and 2. If no Pages line
			// is found, the count is 0 and no page is converted, though the bar still gets Maximum
			// 1.
			int count = Math.Min(m.Success ? int.Parse(m.Groups[1].Value) : 0, allowed);
			BeginInvoke((MethodInvoker)delegate { progress.progressBar.Maximum = Math.Max(count, 1); });
			int number = 1;
			// Cancel is seen after the page being converted.
			for(int page = 1; page <= count && (page == 1 || progress.DialogResult != DialogResult.Cancel); page++)
			{
				string file;
				// Takes the first free number, so existing pages are not overwritten and number
				// carries on from page to page. With name_001.png present, page 1 goes to
				// name_002.png and page 2 to name_003.png.
				while(File.Exists(file = Path.Combine(folder, name + "_" + number.ToString("000") + ".png")))
					number++;
				// With -singlefile, pdftoppm adds .png to the name it is given, so the extension
				// is cut from the target first; -r 100 renders at 100 dpi.
				Run("pdftoppm", "-png -r 100 -singlefile -f " + page + " -l " + page + " " + Quote(pdf) + " " + Quote(file.Substring(0, file.Length - 4)));
				// A page that produced no file is skipped, and the loop goes on with the next
				// page.
				if(File.Exists(file))
					files.Add(file);
				// done copies page, so each posted delegate keeps its own value instead of the
				// loop variable as it is when the delegate runs.
				int done = page;
				BeginInvoke((MethodInvoker)delegate { progress.progressBar.Value = done; });
			}
			BeginInvoke((MethodInvoker)delegate
			{
				// A dialog already closed with Cancel keeps that result; otherwise OK closes it
				// and ends its modal wait.
				if(progress.DialogResult != DialogResult.Cancel)
					progress.DialogResult = DialogResult.OK;
				Dispose();
			});
		}

		private static string Quote(string s)
		{
			// Wraps an argument in double quotes and puts a backslash before each inner quote.
			return "\"" + s.Replace("\"", "\\\"") + "\"";
		}

		private static string Run(string program, string arguments)
		{
			ProcessStartInfo info = new ProcessStartInfo(program, arguments);
			info.UseShellExecute = false;
			info.CreateNoWindow = true;
			info.RedirectStandardOutput = true;
			info.RedirectStandardError = true;
			using(Process p = Process.Start(info))
			{
				// Standard error is read asynchronously and discarded, so a full error pipe cannot
				// stall the tool while standard output is read to its end.
				p.BeginErrorReadLine();
				string output = p.StandardOutput.ReadToEnd();
				p.WaitForExit();
				return output;
			}
		}
	}
}
