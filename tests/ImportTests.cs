/*
 * UI tests for the File > Import commands. Each test builds a new score and feeds it generated
 * files, either through Mono's file dialog or through the tablature dialog: PNG images, a
 * hand-built PDF or typed tablature. It answers the evaluation-limit message and checks the page
 * count, the page paths and the image files written into the score folder. Each command runs as a
 * task because it blocks in modal dialogs while the test thread drives them.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace VMS.Tests
{
	public class ImportTests
	{
		/// <summary>
		/// The message an evaluation copy shows when an import goes past two images; the cancel
		/// test only dismisses it without checking the text.
		/// </summary>
		const string Eval = "The evaluation version of Virtual Music Stand can import up to two images per score or suite.\nThere are no limits on fully licensed copies.";

		// Types the file names into Mono's file dialog and clicks Open. Mono's thumbnail thread is stopped
		// first from here: stopping it from the UI thread while it waits for the UI thread hangs.
		static void Pick(string title, string names)
		{
			Form f = Ui.Dialog(title);
			// The loop makes two passes: any thumbnail thread found in either pass is stopped, but
			// the file names are typed into the editable combo box only in the first.
			for(int i = 0; i < 2; i++)
				foreach(Control c in f.Controls)
				{
					object thumbs = c.GetType().Name == "MWFFileView" ? Ui.Field<object>(c, "thumbCreator") : null;
					if(thumbs != null)
						thumbs.GetType().GetMethod("Stop").Invoke(thumbs, null);
					if(i == 0 && c.GetType() == typeof(ComboBox) && ((ComboBox)c).DropDownStyle == ComboBoxStyle.DropDown)
						Ui.Run(() => c.Text = names);
				}
			Ui.Click(f, "Open");
		}

		// A PDF with the given pages, the first drawn with that many lines (more lines render slower).
		static string Pdf(string file, int pages, int lines)
		{
			StringBuilder s = new StringBuilder("%PDF-1.4\n");
			// There is one slot each for the catalog and the page tree, plus a page and a content
			// stream for each page; 3 pages give 8 objects, numbered 1 to 8.
			int[] at = new int[2 + 2 * pages];
			string kids = "";
			for(int i = 0; i < pages; i++)
				kids += (3 + 2 * i) + " 0 R ";
			string[] objects = new string[at.Length];
			objects[0] = "<< /Type /Catalog /Pages 2 0 R >>";
			objects[1] = "<< /Type /Pages /Kids [" + kids + "] /Count " + pages + " >>";
			for(int i = 0; i < pages; i++)
			{
				StringBuilder c = new StringBuilder("2 w\n");
				for(int k = 0; k < (i == 0 ? lines : 20); k++)
					c.Append(k % 595 + " 100 m 300 " + (200 + k % 600) + " l S\n");
				objects[2 + 2 * i] = "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Contents " + (4 + 2 * i) + " 0 R >>";
				objects[3 + 2 * i] = "<< /Length " + c.Length + " >>\nstream\n" + c + "endstream";
			}
			for(int i = 0; i < objects.Length; i++)
			{
				// These byte offsets feed the cross-reference table; they hold because the text is
				// ASCII, where characters and bytes match.
				at[i] = s.Length;
				s.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
			}
			int xref = s.Length;
			// Entry 0 is the required free head of the list, so the table has one more entry than
			// there are objects.
			s.Append("xref\n0 " + (at.Length + 1) + "\n0000000000 65535 f \n");
			foreach(int o in at)
				s.Append(o.ToString("0000000000") + " 00000 n \n");
			s.Append("trailer\n<< /Size " + (at.Length + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
			File.WriteAllText(file, s.ToString(), Encoding.ASCII);
			return file;
		}

		static int Pages()
		{
			return Ui.Run(() => Ui.Main.SelectedScore.NumberOfPages);
		}

		[Fact]
		public void ImportImagesCopiesThemIntoTheScoreFolderUpToTheEvaluationLimit()
		{
			Ui.Reset();
			string folder = Ui.NewScore("images");
			string source = Directory.CreateDirectory(Path.Combine(folder, "source")).FullName;
			string names = "";
			foreach(string n in new string[] { "p1.png", "p2.png", "p3.png" })
				names += "\"" + Ui.Image(Path.Combine(source, n), 400, 560) + "\" ";
			Task t = Ui.Start(() => Ui.Menu("File", "Import", "Images"));
			Pick("Import Images", names);
			Assert.Equal(Eval, Ui.Answer("OK"));
			Ui.Wait(t);
			Assert.Equal(2, Pages());
			Assert.True(File.Exists(Path.Combine(folder, "images", "p1.png")));
			Assert.True(File.Exists(Path.Combine(folder, "images", "p2.png")));
			Assert.False(File.Exists(Path.Combine(folder, "images", "p3.png")));
			Assert.NotNull(Ui.Run(() => Ui.Main.SelectedScore.CurrentImage));

			// A second import while the score already holds two pages is refused outright, and no
			// file is copied.
			t = Ui.Start(() => Ui.Menu("File", "Import", "Images"));
			Pick("Import Images", "\"" + Path.Combine(source, "p3.png") + "\"");
			Assert.Equal(Eval, Ui.Answer("OK"));
			Ui.Wait(t);
			Assert.Equal(2, Pages());
			Assert.False(File.Exists(Path.Combine(folder, "images", "p3.png")));
		}

		[Fact]
		public void ImportPdfTurnsItsPagesIntoImagesAndStopsAtTwoInAnEvaluationCopy()
		{
			Ui.Reset();
			string folder = Ui.NewScore("pdf");
			string pdf = Pdf(Path.Combine(folder, "three.pdf"), 3, 20);
			Task t = Ui.Start(() => Ui.Menu("File", "Import", "PDF"));
			Pick("Import PDF File", pdf);
			Assert.Equal(Eval, Ui.Answer("OK"));
			Ui.Wait(t);
			Assert.Equal(2, Pages());
			string first = Path.Combine(folder, "pdf", "pdf_001.png");
			Assert.Equal(first, Ui.Run(() => Ui.Main.SelectedScore.GetPage(0).GetPath()));
			using(Bitmap b = new Bitmap(first))
				Assert.Equal(827, b.Width);
			Assert.True(File.Exists(Path.Combine(folder, "pdf", "pdf_002.png")));
			Assert.False(File.Exists(Path.Combine(folder, "pdf", "pdf_003.png")));
		}

		[Fact]
		public void CancelStopsThePdfImportAfterThePageBeingConverted()
		{
			Ui.Reset();
			string folder = Ui.NewScore("cancel");
			// With 6000 lines, the first page converts slowly enough for Cancel to be clicked
			// during it; that page is still kept, and the second is never written.
			string pdf = Pdf(Path.Combine(folder, "slow.pdf"), 2, 6000);
			Task t = Ui.Start(() => Ui.Menu("File", "Import", "PDF"));
			Pick("Import PDF File", pdf);
			Ui.Answer("OK");
			Ui.Click(Ui.Dialog("PdfProgressDialog"), "Cancel");
			Ui.Wait(t);
			Assert.Equal(1, Pages());
			Assert.False(File.Exists(Path.Combine(folder, "cancel", "cancel_002.png")));
		}

		[Fact]
		public void ImportTablatureLaysItOutOnPagesAndTitlesTheScore()
		{
			Ui.Reset();
			string folder = Ui.NewScore("tab");
			StringBuilder tab = new StringBuilder("Greensleeves\r\n\r\n");
			// Twenty-five six-string staves with blank lines between them overflow one page, so
			// the layout needs a second page but not a third.
			for(int i = 0; i < 25; i++)
				tab.Append("e|---0---3---|\r\nB|---1---0---|\r\nG|---0---0---|\r\nD|---2---0---|\r\nA|---3---2---|\r\nE|-------3---|\r\n\r\n");
			Task t = Ui.Start(() => Ui.Menu("File", "Import", "Tablature"));
			Form dialog = Ui.Dialog("TablatureDialog");
			Ui.Run(() => Ui.Field<TextBox>(dialog, "textBox").Text = tab.ToString());
			Ui.Click(dialog, "OK");
			Assert.Equal(Eval, Ui.Answer("OK"));
			Ui.Wait(t);
			Assert.Equal(2, Pages());
			// The first line of the text becomes the score title, read back with a trailing
			// asterisk.
			Assert.Equal("Greensleeves*", Ui.Run(() => Ui.Main.GetScoreTitle()));
			string page = Path.Combine(folder, "tab", "tablature_001.png");
			Assert.Equal(page, Ui.Run(() => Ui.Main.SelectedScore.GetPage(0).GetPath()));
			Assert.NotNull(Ui.Run(() => Ui.Main.SelectedScore.CurrentImage));
			using(Bitmap b = new Bitmap(page))
			{
				int dark = 0;
				// Every other pixel in each direction is sampled; more than 500 dark samples show
				// that text was drawn, and a height greater than the width shows a portrait page.
				for(int y = 0; y < b.Height; y += 2)
					for(int x = 0; x < b.Width; x += 2)
						if(b.GetPixel(x, y).GetBrightness() < 0.5)
							dark++;
				Assert.True(dark > 500);
				Assert.True(b.Height > b.Width);
			}
			Assert.False(File.Exists(Path.Combine(folder, "tab", "tablature_003.png")));
		}
	}
}
