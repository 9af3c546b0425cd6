/*
 * Handles mouse editing of the current page's annotations: pen and eraser strokes, text, colour
 * picking, and drawing or moving a rectangular selection. Control coordinates are scaled to page
 * image coordinates before anything is stored. Pen strokes are drawn straight onto the shown image
 * as the mouse moves and saved on release. Other edits are saved first and then shown through
 * Redraw.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace VMS
{
	public partial class ScoreForm
	{
		// The page image is stretched over the control: control coordinates to image coordinates.
		private Point ToImage(int x, int y)
		{
			// Scales by image size over control size, multiplying first so integer division loses
			// little: with a 1200-pixel image in a 600-pixel control, x = 100 maps to 200.
			return new Point(x * scoreView.Image.Width / scoreView.ClientSize.Width,
				y * scoreView.Image.Height / scoreView.ClientSize.Height);
		}

		private Rectangle ToImage(Rectangle r)
		{
			Point a = ToImage(r.Left, r.Top);
			Point b = ToImage(r.Right, r.Bottom);
			return Rectangle.FromLTRB(a.X, a.Y, b.X, b.Y);
		}

		private Color StrokeColour
		{
			get { return EraserEnabled ? Color.White : penColor; }
		}

		private void AddPoint(Point p)
		{
			// The first point only starts the stroke. Each later point draws a segment from the
			// previous one onto the shown image, which is not saved yet.
			if(drawnPoints.Count > 0)
			{
				using(Graphics g = Graphics.FromImage(scoreView.Image))
				using(Pen pen = Annotation.PageAnnotation.StrokePen(StrokeColour, penWidth))
				{
					g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
					g.DrawLine(pen, lastPoint, p);
				}
				scoreView.Invalidate();
			}
			drawnPoints.Add(p);
			lastPoint = p;
		}

		private void Redraw()
		{
			((Page)pages[currentPage]).RestoreImage();
			ReloadImage();
			ApplyAnnotations();
		}

		private void ShowFrame(Rectangle screen)
		{
			// Repainting first erases the previous reversible frame, then the new dashed frame is
			// drawn in screen coordinates.
			scoreView.Refresh();
			ControlPaint.DrawReversibleFrame(screen, Color.White, FrameStyle.Dashed);
		}

		private Rectangle SelectedFrame()
		{
			Point a = selectionStart, b = selectionEnd;
			return Rectangle.FromLTRB(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Max(a.X, b.X), Math.Max(a.Y, b.Y));
		}

		private void OnPictureMouseMove(object sender, MouseEventArgs e)
		{
			if(!editingEnabled || e.Button != MouseButtons.Left)
				return;
			if(PenEnabled || EraserEnabled)
			{
				AddPoint(ToImage(e.X, e.Y));
			}
			else if(selecting)
			{
				selectionEnd = scoreView.PointToScreen(e.Location);
				ShowFrame(SelectedFrame());
			}
			else if(selectionActive)
			{
				Rectangle moved = new Rectangle(e.X - dragOffset.X, e.Y - dragOffset.Y, selection.Width, selection.Height);
				ShowFrame(scoreView.RectangleToScreen(moved));
			}
		}

		private void OnPictureMouseUp(object sender, MouseEventArgs e)
		{
			if(!editingEnabled || e.Button != MouseButtons.Left)
				return;
			Annotation.PageAnnotation pa = scoreData.O16.Get(currentPage);
			Point p = ToImage(e.X, e.Y);
			if(PenEnabled || EraserEnabled)
			{
				// A click with no movement adds its single point, but a stroke is kept only when
				// it has two or more points.
				if(drawnPoints.Count == 0 || p != lastPoint)
					AddPoint(p);
				if(drawnPoints.Count > 1)
				{
					pa.AddStroke(drawnPoints, StrokeColour, penWidth);
					Modified = true;
				}
				drawnPoints.Clear();
			}
			else if(TextEnabled)
			{
				using(textEditor = new TextEditor())
				{
					textEditor.Location = scoreView.PointToScreen(e.Location);
					if(textEditor.ShowDialog(Program.MainWindow) == DialogResult.OK && textEditor.EnteredText != "")
					{
						pa.AddText(textEditor.EnteredText, textFont, penColor, p);
						Modified = true;
						Redraw();
					}
				}
			}
			else if(DropperEnabled)
			{
				Bitmap page = (Bitmap)scoreView.Image;
				// Clamped because the mouse can be released outside the image.
				Color c = page.GetPixel(Math.Max(0, Math.Min(page.Width - 1, p.X)), Math.Max(0, Math.Min(page.Height - 1, p.Y)));
				penColor = c;
				Program.MainWindow.PenColour = c;
				Program.MainWindow.PanelColour = c;
			}
			else if(selecting)
			{
				// The text border: the dragged rectangle is drawn in the pen colour and stays selected.
				selecting = false;
				selectionEnd = scoreView.PointToScreen(e.Location);
				selection = scoreView.RectangleToClient(SelectedFrame());
				if(selection.Width > 0 && selection.Height > 0)
				{
					Rectangle r = ToImage(selection);
					// Five points, the last the same as the first, so the border is closed.
					pa.AddStroke(new ArrayList(new Point[] { r.Location, new Point(r.Right, r.Top),
						new Point(r.Right, r.Bottom), new Point(r.Left, r.Bottom), r.Location }), penColor, penWidth);
					Modified = true;
					Redraw();
					selectionActive = true;
					ShowFrame(SelectedFrame());
				}
			}
			else if(selectionActive)
			{
				Point to = new Point(e.X - dragOffset.X, e.Y - dragOffset.Y);
				if(to != selection.Location)
				{
					Point from = ToImage(selection.X, selection.Y);
					Point moved = ToImage(to.X, to.Y);
					// The move is measured in image coordinates. The area is grown by one pixel so
					// the border stroke lying on its edge moves too.
					pa.MoveInside(Rectangle.Inflate(ToImage(selection), 1, 1), moved.X - from.X, moved.Y - from.Y);
					selection.Location = to;
					Modified = true;
					Redraw();
				}
				ShowFrame(scoreView.RectangleToScreen(selection));
			}
		}

		public void RemoveShapesAt(Point topLeft, Point bottomRight)
		{
			// Takes control coordinates; growing the area by one pixel includes shapes lying on
			// the rectangle's edge.
			Rectangle r = ToImage(Rectangle.FromLTRB(topLeft.X, topLeft.Y, bottomRight.X, bottomRight.Y));
			scoreData.O16.Get(currentPage).RemoveInside(Rectangle.Inflate(r, 1, 1));
			Modified = true;
		}
	}
}
