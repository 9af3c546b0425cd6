using System;
using System.Drawing;
using System.IO;

namespace VMS
{
	/// <summary>
	/// One page of a score: the picture of its file and the copy shown, on which annotations are drawn.
	/// </summary>
	public class Page
	{
		private string path;
		private Bitmap image;
		private Bitmap shown;

		public Page(string file)
		{
			SetPath(file);
			// a copy, so that the file is not kept locked
			using(FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
			using(Image loaded = Image.FromStream(fs))
			{
				image = new Bitmap(loaded);
			}
			shown = new Bitmap(image);
		}

		public string GetPath()
		{
			return path;
		}

		public void SetPath(string file)
		{
			path = file.Replace('\\', Path.DirectorySeparatorChar);
		}

		public int GetWidth()
		{
			return image.Width;
		}

		public int GetHeight()
		{
			return image.Height;
		}

		public int GetLayoutWidth()
		{
			return Program.LayoutWidth;
		}

		public Image GetImage()
		{
			return shown;
		}

		// puts the file's picture back on the shown copy, without its annotations
		public void RestoreImage()
		{
			using(Graphics g = Graphics.FromImage(shown))
			{
				g.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
				g.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height));
			}
		}

		public void Dispose()
		{
			image.Dispose();
			shown.Dispose();
		}
	}
}
