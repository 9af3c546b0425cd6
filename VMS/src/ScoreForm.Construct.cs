/*
 * Sets up an empty score shown inside the main window, with its lists, tool cursors and default
 * pen and text settings.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace VMS
{
	public partial class ScoreForm
	{
		public ScoreForm(string name, string folder)
		{
			InitializeComponent();
			// shown inside a tab page of the main window
			TopLevel = false;
			pages = new ArrayList();
			scoreData = new ScoreData();
			snapshotUndoList = new ArrayList();
			sections = new ArrayList();
			drawnPoints = new ArrayList();
			// The cursors are loaded from resources embedded in this type's assembly, located by
			// the type's namespace and the file name.
			penCursor = new Cursor(GetType(), "pen2.cur");
			eraserCursor = new Cursor(GetType(), "eraser2.cur");
			dropperCursor = new Cursor(GetType(), "dropper2.cur");
			displayScale = 1;
			editZoom = 1;
			rootFolder = folder;
			scoreName = name;
			textFont = new Font("Arial", 12);
			penColor = Color.Black;
			penWidth = 1;
		}
	}
}
