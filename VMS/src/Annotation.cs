/*
 * Keeps a page's annotations as Shape records in the order they were added and paints them back
 * onto a Graphics. A record with Text is drawn as a string at its first point, and any other
 * record as a line through its points with a round pen. Undo drops the newest record, and a
 * selection rectangle can delete or shift every record that lies wholly inside it.
 * PageAnnotationList holds one PageAnnotation per page, by index.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace VMS.Annotation
{
	// One pen, eraser or border stroke (Text null) or one text; kept in plain values so it serializes.
	[Serializable]
	class Shape
	{
		public Point[] Points;
		public int Colour;
		public int Width;
		public string Text;
		public string FontName;
		public float FontSize;
		public FontStyle Style;
		public GraphicsUnit Unit;

		/// <summary>
		/// Returns true only when every point lies in r, edges included, so a shape that is partly
		/// outside is left alone; an empty Points array also gives true.
		/// </summary>
		public bool Inside(Rectangle r)
		{
			foreach(Point p in Points)
				if(p.X < r.Left || p.X > r.Right || p.Y < r.Top || p.Y > r.Bottom)
					return false;
			return true;
		}
	}

	[Serializable]
	public class PageAnnotation
	{
		ArrayList shapes = new ArrayList();

		public void Draw(Graphics g)
		{
			foreach(Shape s in shapes)
			{
				if(s.Text != null)
				{
					using(Font f = new Font(s.FontName, s.FontSize, s.Style, s.Unit))
					using(Brush b = new SolidBrush(Color.FromArgb(s.Colour)))
						g.DrawString(s.Text, f, b, s.Points[0]);
				}
				else
				{
					using(Pen p = StrokePen(Color.FromArgb(s.Colour), s.Width))
						g.DrawLines(p, s.Points);
				}
			}
		}

		public static Pen StrokePen(Color c, int width)
		{
			Pen p = new Pen(c, width);
			p.StartCap = LineCap.Round;
			p.EndCap = LineCap.Round;
			p.LineJoin = LineJoin.Round;
			return p;
		}

		public void RemoveLast()
		{
			if(shapes.Count > 0)
				shapes.RemoveAt(shapes.Count - 1);
		}

		public void Dispose()
		{
			shapes.Clear();
		}

		public void AddStroke(ArrayList points, Color c, int width)
		{
			Shape s = new Shape();
			// The points are copied out of the list, so later changes to the caller's list do not
			// reach the stored shape; ToArray throws if the list holds anything but Point values.
			s.Points = (Point[])points.ToArray(typeof(Point));
			// The colour is stored as a packed ARGB int, which Draw turns back into a Color with
			// Color.FromArgb.
			s.Colour = c.ToArgb();
			s.Width = width;
			shapes.Add(s);
		}

		public void AddText(string text, Font f, Color c, Point at)
		{
			Shape s = new Shape();
			s.Points = new Point[] { at };
			s.Colour = c.ToArgb();
			s.Text = text;
			// The font is stored as its name, size, style and unit, and Draw builds a new Font
			// from these each time it paints.
			s.FontName = f.Name;
			s.FontSize = f.Size;
			s.Style = f.Style;
			s.Unit = f.Unit;
			shapes.Add(s);
		}

		// The last shape is the border of the selection itself, which the score drops afterwards with UndoDrawing.
		public void RemoveInside(Rectangle r)
		{
			// Walks downwards so that RemoveAt does not shift indices that are still to be
			// checked.
			for(int i = shapes.Count - 2; i >= 0; i--)
				if(((Shape)shapes[i]).Inside(r))
					shapes.RemoveAt(i);
		}

		public void MoveInside(Rectangle r, int dx, int dy)
		{
			foreach(Shape s in shapes)
				if(s.Inside(r))
					for(int i = 0; i < s.Points.Length; i++)
						s.Points[i].Offset(dx, dy);
		}
	}

	[Serializable]
	public class PageAnnotationList
	{
		ArrayList pages = new ArrayList();
		public void Add(PageAnnotation pa) { pages.Add(pa); }
		public PageAnnotation Get(int i) { return (PageAnnotation)pages[i]; }
		public void RemoveAt(int i) { pages.RemoveAt(i); }
		public void Insert(int i, PageAnnotation pa) { pages.Insert(i, pa); }
	}
}
