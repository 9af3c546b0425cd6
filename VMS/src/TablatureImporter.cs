/*
 * Splits the tablature into lines and groups them into pages sized from an A4 sheet the layout
 * width wide, keeping blocks separated by blank lines together where they fit. The page count is
 * cut to the main window's allowance. Each page is drawn into a new PNG file and inserted into the
 * selected score.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

namespace VMS
{
	// Lays tablature text out on white A4-shaped page images and adds them to the selected score.
	public class TablatureImporter
	{
		private string tablature = "";

		public void SetTablature(string tablature)
		{
			this.tablature = tablature;
		}

		public void CreatePages(Font font, string folder)
		{
			folder = folder.Replace('\\', Path.DirectorySeparatorChar);
			ScoreForm score = Program.MainWindow.SelectedScore;
			string[] lines = tablature.Replace("\r", "").Split('\n');
			int width = Program.LayoutWidth;
			// Height is the width times the square root of 2. A 1654-pixel width gives a height of
			// 2339 pixels, a 137-pixel margin and 200 dpi.
			int height = (int)(width * Math.Sqrt(2));
			int margin = width / 12;
			// The font is sized as on an A4 sheet the width of the page.
			float dpi = width / 8.27f;
			float lineHeight = font.GetHeight(dpi);
			int perPage = Math.Max(1, (int)((height - 2 * margin) / lineHeight));
			ArrayList pages = new ArrayList();
			ArrayList page = new ArrayList();
			// A block of lines (a staff) is kept on one page when it fits on one.
			for(int i = 0; i < lines.Length; )
			{
				// Blank lines are skipped only at the top of a page; inside a page each one counts
				// as a one-line block.
				if(page.Count == 0 && lines[i].Trim() == "")
				{
					i++;
					continue;
				}
				int end = i;
				while(end < lines.Length && lines[end].Trim() != "")
					end++;
				int size = Math.Max(end - i, 1);
				// A block that won't fit on this page but fits on an empty one starts a new page.
				// A longer block is split by the check below.
				if(page.Count + size > perPage && size <= perPage)
				{
					pages.Add(page);
					page = new ArrayList();
				}
				for(; size > 0; size--, i++)
				{
					if(page.Count == perPage)
					{
						pages.Add(page);
						page = new ArrayList();
					}
					page.Add(lines[i]);
				}
			}
			if(page.Count > 0)
				pages.Add(page);
			int allowed = Program.MainWindow.PagesAllowed();
			if(pages.Count > allowed)
			{
				MessageBox.Show("The evaluation version of Virtual Music Stand can import up to two images per score or suite.\nThere are no limits on fully licensed copies.", "Evaluation Version");
				pages.RemoveRange(Math.Max(allowed, 0), pages.Count - Math.Max(allowed, 0));
			}
			if(pages.Count == 0)
				return;
			string title = ((string)((ArrayList)pages[0])[0]).Trim();
			// The first line becomes the score title unless it looks like tablature, that is, it
			// holds '|' or "--".
			if(title.IndexOf('|') < 0 && title.IndexOf("--") < 0)
				Program.MainWindow.SetScoreTitle(title + (score.Modified ? "*" : ""));
			int number = 1;
			// Points are converted to pixels at the same dpi as lineHeight, so 12 points at 200
			// dpi is about 33 pixels.
			using(Font pageFont = new Font(font.FontFamily, font.SizeInPoints * dpi / 72f, font.Style, GraphicsUnit.Pixel))
			foreach(ArrayList text in pages)
			{
				string file;
				// The number is not reset between pages, so each page takes the next free name,
				// such as tablature_002.png when tablature_001.png exists.
				while(File.Exists(file = Path.Combine(folder, "tablature_" + number.ToString("000") + ".png")))
					number++;
				using(Bitmap bitmap = new Bitmap(width, height))
				using(Graphics g = Graphics.FromImage(bitmap))
				{
					g.Clear(Color.White);
					float y = margin;
					foreach(string line in text)
					{
						g.DrawString(line, pageFont, Brushes.Black, margin, y);
						y += lineHeight;
					}
					bitmap.Save(file, ImageFormat.Png);
				}
				score.InsertPage(file);
			}
			Program.MainWindow.ShowImportedPage(0);
		}
	}
}
