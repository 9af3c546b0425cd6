/*
 * UI tests for annotating a score page. Each test builds a new score with one generated page and
 * turns on annotate mode. It then drives the main form's toolbar handler and the score view's
 * mouse and key handlers by reflection through the Ui helpers. Finally it checks the number of
 * shapes and the pixels of the displayed image. Most calls run on the UI thread through Ui.Run,
 * and dialogs are answered from the test thread.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace VMS.Tests
{
	public class AnnotationTests
	{
		/// <summary>
		/// Set by Open; every test calls Open first, and the helpers below use this field.
		/// </summary>
		ScoreForm score;

		// A new score with one white 400x600 page holding a red square, shown in annotate mode.
		void Open()
		{
			Ui.Reset();
			// A black pen makes the strokes pass the Dark check in the pixel assertions.
			Ui.Run(delegate { Ui.Main.PenColour = Color.Black; });
			string page = Path.Combine(Ui.NewScore("notes"), "p.png");
			using(Bitmap b = new Bitmap(400, 600))
			using(Graphics g = Graphics.FromImage(b))
			{
				g.Clear(Color.White);
				// The red square covers 300 to 379 across and 500 to 579 down, which is where the
				// dropper test samples, at (340, 540).
				g.FillRectangle(Brushes.Red, 300, 500, 80, 80);
				b.Save(page, ImageFormat.Png);
			}
			score = Ui.Run(() => { ScoreForm s = Ui.Main.SelectedScore; s.InsertPage(page); s.DisplayThisPage(0); Ui.Main.UpdateMenus(); return s; });
			Tool("toolBarAnnotate");
			Assert.True(Ui.Run(() => score.EditingEnabled));
		}

		static void Tool(string name)
		{
			Ui.Run(delegate
			{
				ToolBarButton b = Ui.Field<ToolBarButton>(Ui.Main, name);
				// Toggle buttons are flipped here because calling the click handler directly skips
				// the toolbar's own toggling.
				if(b.Style == ToolBarButtonStyle.ToggleButton)
					b.Pushed = !b.Pushed;
				Ui.Call(Ui.Main, "OnToolBarButtonClick", Ui.Field<ToolBar>(Ui.Main, "toolBar"), new ToolBarButtonClickEventArgs(b));
			});
		}

		// Raises a mouse handler of the score's picture at a point of the page image.
		object Mouse(string handler, int x, int y)
		{
			return Ui.Run(delegate
			{
				Control view = Ui.Field<Control>(score, "scoreView");
				Image i = score.CurrentImage;
				// The page point is scaled to the view, rounding up. For example, x 50 on a
				// 400-pixel image in a 500-pixel view gives (25000 + 399) / 400 = 63. Scaling 63
				// back with truncation, 63 * 400 / 500, gives 50 again.
				MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, (x * view.ClientSize.Width + i.Width - 1) / i.Width,
					(y * view.ClientSize.Height + i.Height - 1) / i.Height, 0);
				return Ui.Call(score, handler, view, e);
			});
		}

		void Drag(int x1, int y1, int x2, int y2)
		{
			// The first move repeats the down point, then the stroke passes a midpoint and the
			// end, so it has several points before mouse up.
			Mouse("OnPictureMouseDown", x1, y1);
			Mouse("OnPictureMouseMove", x1, y1);
			Mouse("OnPictureMouseMove", (x1 + x2) / 2, (y1 + y2) / 2);
			Mouse("OnPictureMouseMove", x2, y2);
			Mouse("OnPictureMouseUp", x2, y2);
		}

		void Key(Keys k)
		{
			Ui.Call(score, "OnKeyUp", score, new KeyEventArgs(k));
		}

		int Shapes()
		{
			// Counts the shapes list of the object that O16.Get(0) returns from the score's data,
			// reached by reflection.
			return Ui.Run(() => Ui.Field<ArrayList>(Ui.Field<ScoreData>(score, "scoreData").O16.Get(0), "shapes").Count);
		}

		Color Pixel(int x, int y)
		{
			return Ui.Run(() => ((Bitmap)score.CurrentImage).GetPixel(x, y));
		}

		/// <summary>
		/// Dark allows antialiased ink; White needs exactly white, so any trace of ink fails it.
		/// </summary>
		static bool Dark(Color c) { return c.R < 100 && c.G < 100 && c.B < 100; }
		static bool White(Color c) { return c.ToArgb() == Color.White.ToArgb(); }

		void Pen(int width)
		{
			Tool("toolBarPen");
			// The width goes through the main form's line-size control, which is the value a new
			// score is expected to pick up.
			Ui.Run(delegate { Ui.Main.ctrlLineSize.Value = width; });
		}

		[Fact]
		public void PenDrawsAStrokeOnThePage()
		{
			Open();
			Pen(5);
			Drag(50, 90, 250, 90);
			Assert.Equal(1, Shapes());
			// A 5-pixel stroke along y 90 inks (150, 90) but leaves the page white 20 pixels
			// below.
			Assert.True(Dark(Pixel(150, 90)));
			Assert.True(White(Pixel(150, 110)));
			Assert.True(Ui.Run(() => score.Modified));
		}

		[Fact]
		public void ANewScoreDrawsWithThePenColourAndWidthTheToolbarShows()
		{
			Open();
			Pen(5);
			Ui.Run(delegate { Ui.Main.PenColour = Color.Blue; });
			Ui.NewScore("next");
			Assert.True(Ui.Run(() => Ui.Main.SelectedScore.PenColor == Color.Blue && Ui.Main.SelectedScore.PenWidth == 5));
		}

		[Fact]
		public void TextToolWritesTheTypedText()
		{
			Open();
			Tool("toolBarText");
			// The text tool opens a modal TextEditor, so the mouse-up runs as a task while the
			// test fills in the dialog and closes it.
			Task t = Ui.Start(() => Mouse("OnPictureMouseUp", 50, 80));
			Form editor = Ui.Dialog("TextEditor");
			Ui.Run(delegate { Ui.Field<TextBox>(editor, "textBox").Text = "WWWW"; });
			Ui.Click(editor, "OK");
			Ui.Wait(t);
			Assert.Equal(1, Shapes());
			bool inked = false;
			// The scan covers x 50 to 109 and rows 82, 85, 88 and 91 below the click at (50, 80),
			// looking for any dark pixel.
			for(int x = 50; x < 110; x++)
				for(int y = 82; y < 94; y += 3)
					inked |= Dark(Pixel(x, y));
			Assert.True(inked);
			Assert.True(White(Pixel(50, 200)));
		}

		[Fact]
		public void EraserWipesAcrossAStroke()
		{
			Open();
			Pen(5);
			Drag(50, 90, 250, 90);
			Tool("toolBarEraser");
			Drag(140, 60, 140, 120);
			// The eraser adds a shape rather than removing one, so the count rises to 2; the wipe
			// at x 140 clears only its own band of the stroke.
			Assert.Equal(2, Shapes());
			Assert.True(White(Pixel(140, 90)));
			Assert.True(Dark(Pixel(100, 90)));
		}

		[Fact]
		public void DropperPicksTheColourThePenThenDrawsWith()
		{
			Open();
			Tool("toolBarDropper");
			Mouse("OnPictureMouseUp", 340, 540);
			Assert.Equal(Color.Red.ToArgb(), Ui.Run(() => Ui.Main.PenColour.ToArgb()));
			Assert.Equal(Color.Red.ToArgb(), Ui.Run(() => Ui.Field<Panel>(Ui.Main, "panelColour").BackColor.ToArgb()));
			Pen(5);
			Drag(50, 90, 250, 90);
			Assert.Equal(Color.Red.ToArgb(), Pixel(150, 90).ToArgb());
		}

		[Fact]
		public void TextBorderSelectsDragsAndDeletesShapes()
		{
			Open();
			Pen(3);
			Drag(50, 90, 150, 90);
			Drag(50, 300, 150, 300);
			Tool("toolBarTextBorder");
			// The selection box around the first stroke counts as a shape and is drawn, so its
			// left edge at x 30 shows dark.
			Drag(30, 70, 170, 110);
			Assert.Equal(3, Shapes());
			Assert.True(Dark(Pixel(30, 80)));
			// Dragging inside the selection moves the stroke down 100 pixels. Delete then removes
			// both the stroke and the box, leaving only the second stroke.
			Drag(100, 90, 100, 190);
			Assert.True(White(Pixel(100, 90)));
			Assert.True(Dark(Pixel(100, 190)));
			Key(Keys.Delete);
			Assert.Equal(1, Shapes());
			Assert.True(White(Pixel(100, 190)));
			Assert.True(White(Pixel(30, 180)));
			Assert.True(Dark(Pixel(100, 300)));
		}

		[Fact]
		public void UndoDropsTheLastShapeByMenuAndCtrlZ()
		{
			Open();
			Pen(5);
			Drag(50, 90, 250, 90);
			Drag(50, 200, 250, 200);
			Ui.Menu("Edit", "Undo Last Annotation");
			Assert.Equal(1, Shapes());
			Assert.True(White(Pixel(150, 200)));
			Assert.True(Dark(Pixel(150, 90)));
			// Ctrl+Z arrives through OnKeyUp as a single combined Keys value.
			Key(Keys.Z | Keys.Control);
			Assert.Equal(0, Shapes());
			Assert.True(White(Pixel(150, 90)));
		}

		[Fact]
		public void HideAnnotationsShowsThePlainPageUntilUnchecked()
		{
			Open();
			Pen(5);
			Drag(50, 90, 250, 90);
			Ui.Menu("Edit", "Hide Annotations");
			Assert.True(White(Pixel(150, 90)));
			Ui.Menu("Edit", "Hide Annotations");
			Assert.True(Dark(Pixel(150, 90)));
			Assert.Equal(1, Shapes());
		}

		[Fact]
		public void DeleteAnnotationsClearsThePageAfterAsking()
		{
			Open();
			Pen(5);
			Drag(50, 90, 250, 90);
			Task t = Ui.Start(() => Ui.Menu("Edit", "Delete Annotations"));
			Assert.Equal("Are you sure?", Ui.Answer("Yes"));
			Ui.Wait(t);
			Assert.Equal(0, Shapes());
			Assert.True(White(Pixel(150, 90)));
		}

		[Fact]
		public void LeavingAnnotateModeKeepsShapesAndStopsDrawing()
		{
			Open();
			Pen(5);
			Drag(50, 90, 250, 90);
			Ui.Menu("Edit", "Annotate Score");
			// The same menu item toggles annotate mode, so a second click turns it off on both the
			// score and the main form.
			Assert.False(Ui.Run(() => score.EditingEnabled || Ui.Main.Annotating));
			Drag(50, 200, 250, 200);
			Assert.Equal(1, Shapes());
			Assert.True(White(Pixel(150, 200)));
			Assert.True(Dark(Pixel(150, 90)));
		}
	}
}
