/*
 * Shows one score's pages in a scrollable score control and keeps three lists in step: pages, the
 * per-page annotation entries in scoreData.O16, and the ScrollData snapshots in scoreData.B16,
 * whose A15 holds a page index. DeletePage, InsertPage and MovePage each update all three lists.
 * The score is read from a line-based text format, falling back to binary deserialization, and is
 * written back in text version 1.3. The form also holds state for the drawing tools, the snapshot
 * undo list, auto-scroll counts, metronome settings, audio sections and zoom. Most changes set
 * Modified, which adds or removes a '*' on the main window's title. Menus and the preview window
 * are updated through Program.MainWindow.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.IO;
using System.Resources;
using System.Xml.Serialization;
using Score;

namespace VMS
{
	public partial class ScoreForm : System.Windows.Forms.Form
	{
    [DllImport("user32.dll")] private static extern int SendMessage(IntPtr hWnd, int msg, int wParam, IntPtr lParam);
    private ScoreData scoreData;
    private Panel scrollablePanel;
    /// <summary>
    /// Running total of every page's height scaled to the layout width, plus a 20-pixel gap per
    /// page; TotalHeight adds one more gap.
    /// </summary>
    private int pagesHeight;
    private const int WM_VSCROLL = 277;
    private const int SB_LINEDOWN = 1;
    private const int SB_LINEUP = 0;
    private System.ComponentModel.Container components;
    /// <summary>
    /// Index into pages that annotation drawing, zoom and snapshot capture all use; GetPage and
    /// DisplayThisPage change it.
    /// </summary>
    private int currentPage;
    private string rootFolder;
    private SaveFileDialog saveFileDialog;
    private const int SB_TOP = 6;
    private string scoreName;
    private bool closeTrigger;
    private bool modified;
    /// <summary>
    /// Ratio of the score view's height to the current page's own height, computed in ResizeScore.
    /// </summary>
    private double zoom;
    /// <summary>
    /// When true, snapshot commands act on the preview window's selected snapshot, replacing it or
    /// inserting next to it, instead of appending.
    /// </summary>
    private bool snapshotsShown;
    /// <summary>
    /// Display-mode scale, changed by 1/0.9 or 0.9 per zoom step and written as the last line of a
    /// saved score.
    /// </summary>
    private double displayScale;
    /// <summary>
    /// True after ScoreScale is assigned and false after any display-mode zoom step;
    /// UpdateZoomButtons uses it to pick its rules.
    /// </summary>
    private bool fixedScale;
    /// <summary>
    /// Each entry is either an int, the index of a snapshot that was added, or a two-element
    /// ScrollData array holding the replaced snapshot and then its replacement; UndoSnapshot takes
    /// entries from the end.
    /// </summary>
    private ArrayList snapshotUndoList;
    /// <summary>
    /// Set only while LoadTextFile replays auto-scroll counts, so that AddAutoScrollPoint skips its
    /// start-snapshot check.
    /// </summary>
    private bool loadingScore;
    private string audioFile;
    private ArrayList sections;
    private Suite suite;
    private int suiteIndex;
    private string filePath;
    private int metronomeCountIn;
    private bool metronomeSeen;
    private bool metronomeHeard;
    private int metronomeTempo;
    private int metronomeBeats;
    /// <summary>
    /// Edit mode; the tool getters return false whenever this is false.
    /// </summary>
    private bool editingEnabled;
    private System.Drawing.Point lastPoint;
    private ArrayList pages;
    private bool pageFlag;
    private ArrayList drawnPoints;
    private Font textFont;
    private int penWidth;
    private Color penColor;
    private bool penEnabled;
    private bool dropperEnabled;
    private bool textEnabled;
    private bool eraserEnabled;
    private bool selectEnabled;
    private TextEditor textEditor;
    /// <summary>
    /// True while an edit selection box exists; most tool changes, resizes and Escape clear it.
    /// </summary>
    private bool selectionActive;
    private Rectangle selection;
    private Rectangle lastSelection;
    private Cursor penCursor;
    private Cursor eraserCursor;
    private global::Score.ScoreControl scoreView;
    private Cursor dropperCursor;
    /// <summary>
    /// Mouse offset from the selection's top-left corner, taken when a drag starts inside an active
    /// selection.
    /// </summary>
    private Point dragOffset;
    private Point selectionStart;
    private Point selectionEnd;
    private bool selecting;
    /// <summary>
    /// When true, leaving edit mode keeps the current view instead of rescaling and redisplaying
    /// the page.
    /// </summary>
    private bool keepDisplay;
    private int displayedPage;
    private bool hideAnnotations;
    /// <summary>
    /// Cumulative edit-mode zoom, clamped to the range 1/3 to 3 by ZoomIn and ZoomOut.
    /// </summary>
    private double editZoom;

    #region Designer
    /// <summary>
    /// Releases the designer components, the text font, the three cursors, the score data and every
    /// Page when disposing is true.
    /// </summary>
    protected override void Dispose( bool disposing )
		{
			if(disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
				if (textFont != null)
				{
					textFont.Dispose();
				}
				// The cursors are disposed without a null check, so they must exist before the
				// form is disposed.
				penCursor.Dispose();
				eraserCursor.Dispose();
				dropperCursor.Dispose();
				if (scoreData != null)
				{
					scoreData.Dispose();
				}
				for (int i=0; i<pages.Count; i++)
				{
          ((Page)pages[i]).Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Builds the panel that holds the score view. OnKeyUp is wired to the form, the panel and
		/// the view, so shortcuts work whichever of them has focus.
		/// </summary>
		private void InitializeComponent()
		{
			this.scrollablePanel = new System.Windows.Forms.Panel();
      scoreView = new Score.ScoreControl();
			this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
			this.scrollablePanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// ScrollablePanel
			// 
			this.scrollablePanel.AutoScroll = true;
			this.scrollablePanel.BackColor = Color.White;
			this.scrollablePanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.scrollablePanel.Controls.Add(scoreView);
			this.scrollablePanel.Location = new System.Drawing.Point(10, 10);
			this.scrollablePanel.Name = "ScrollablePanel";
			this.scrollablePanel.Size = new System.Drawing.Size(310, 286);
			this.scrollablePanel.TabIndex = 0;
			this.scrollablePanel.KeyUp += new KeyEventHandler(OnKeyUp);
			// 
			// pictureBox
			// 
      scoreView.BlockPaint = false;
      scoreView.Image = null;
      scoreView.Location = new Point(0, 0);
      scoreView.Name = "pictureBox";
      scoreView.Size = new Size(304, 280);
      scoreView.TabIndex = 0;
      scoreView.Text = "scoreControl1";
      scoreView.Resize += new EventHandler(Score_Resize);
      scoreView.Paint += new PaintEventHandler(OnScorePaint);
      scoreView.MouseEnter += new EventHandler(InfoPanelFocus); 
			scoreView.KeyUp += new KeyEventHandler(OnKeyUp);
			scoreView.MouseUp += new System.Windows.Forms.MouseEventHandler(OnPictureMouseUp);
			scoreView.MouseMove += new System.Windows.Forms.MouseEventHandler(OnPictureMouseMove);
			scoreView.MouseLeave += new System.EventHandler(OnPictureMouseLeave);
			scoreView.MouseDown += new System.Windows.Forms.MouseEventHandler(OnPictureMouseDown);
      // 
			// saveFileDialog
			// 
      saveFileDialog.DefaultExt = "vms";
			saveFileDialog.Filter = "Virtual Music Stand files|*.vms|All files|*.*";
			saveFileDialog.Title = "Save Score As";
			// 
			// frmScore
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(328, 304);
			this.Controls.Add(this.scrollablePanel);
			this.DockPadding.All = 10;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "frmScore";
			this.Text = "Score";
			this.KeyUp += new KeyEventHandler(OnKeyUp);
			this.Closed += new System.EventHandler(this.frmScore_Closed);
			this.MouseEnter += new EventHandler(OnFormMouseEnter); 
			this.scrollablePanel.ResumeLayout(false);
			this.ResumeLayout(false);
    }
    #endregion
		#region Public Methods

		/// <summary>
		/// Any active edit selection is dropped before the score is laid out again.
		/// </summary>
		public void DoResize()
		{
			if (editingEnabled && selectionActive)
			{
				selectionActive = false;
			}

			ResizeScore();
		}


		/// <summary>
		/// Sizes the form to the tab control's width, using the work area's proportions. It then
		/// fits the panel and the view, and derives zoom from the view's height against the page's
		/// height.
		/// </summary>
		private void ResizeScore()
		{
			// set the size of the score display to be
			// big enough to fit in the display area
			// with correct proportions.

      //determine the size of the work area
      double workAreaWidth = SystemInformation.WorkingArea.Width;
      int workAreaHeight = SystemInformation.WorkingArea.Height;

      // get the height and width of the score tab control
      Crownwood.Magic.Controls.TabControl scoreTabs = Program.MainWindow.ScoreDisplayControl;
			int tabsWidth = scoreTabs.Width;
			int tabsHeight = scoreTabs.Height;

			// set it's width so that it fills the channel space with proper proportions
			this.Width = tabsWidth;
			// workAreaWidth is a double, so this is a real division. For example, 1040/1920 =
			// 0.5417, so a tab control 800 wide gives a form 433 high and a panel of 780x413
			// inside the 10-pixel padding.
			double fromHeightToWidth = workAreaHeight / workAreaWidth;
			this.Height = (int)(tabsWidth * fromHeightToWidth);

			// set the scrollable panel to the right size
			int panelWidth = this.Width - this.DockPadding.All * 2;
			int panelHeight = this.Height - this.DockPadding.All * 2;


      double imageScale;
      // Without an image only the panel is sized, and zoom keeps its last value.
      if (scoreView.Image!=null)
			{
        imageScale = panelWidth / Convert.ToDouble(scoreView.Image.Width);
				// If the proportional form is taller than the tab control allows, the panel is
				// fitted by height instead. For example, tabs 400 high give a panel 360 high and
				// 360/0.5417 = 664 wide, and the image scale is recomputed from that width.
				if (tabsHeight-22 < this.Height)
				{
					scrollablePanel.Height = tabsHeight - 40;
					scrollablePanel.Width = Convert.ToInt32(scrollablePanel.Height /  fromHeightToWidth); 
          imageScale = scrollablePanel.Width / Convert.ToDouble(scoreView.Image.Width);
				}
				else
				{
					scrollablePanel.Width = panelWidth;
					scrollablePanel.Height = panelHeight;
				}
				
        // The view is 22 pixels narrower than the panel. Its height follows the image's
        // proportions; Convert.ToInt16 throws OverflowException above 32767.
        scoreView.Width = scrollablePanel.Width - 22;
        scoreView.Height = Convert.ToInt16(scoreView.Image.Height * imageScale);
        zoom = (Convert.ToDouble(scoreView.Height) / Convert.ToDouble(((Page)pages[currentPage]).GetHeight()));
        // Centres the scaled view. For example, width 758 and displayScale 0.9 give 758 - 682.2 =
        // 75.8, which rounds to 76, and 76/2 = 38.
        scoreView.Left = (Convert.ToInt32(scoreView.Width - scoreView.Width * displayScale) / 2);
				scoreView.Scale((float)ScoreScale, (float)ScoreScale);
				scoreView.Top = 0;
			}
			else
			{
				scrollablePanel.Width = panelWidth;
				scrollablePanel.Height = panelHeight;
				
			}
					
		}

		/// <summary>
		/// Linear search by path that returns the first matching index, or -1. On a match at i the
		/// loop still increments once, so i+1-1 = i is returned; with no match fileIndex becomes
		/// -1, then 0, and 0-1 = -1 is returned.
		/// </summary>
		private int FileIndex(String file)
		{
			bool found = false;
			int fileIndex = 0;
			while (!found)
			{
				if (fileIndex < pages.Count)
				{
					Page page = (Page)pages[fileIndex];
					if (page.GetPath() == file)
					{
						found = true;
					}
				}
				else
				{
					found = true;
					fileIndex = -1;
				}
				++fileIndex;
			}
			return fileIndex-1;
		}

    /// <summary>
    /// Method to delete specified page
    /// </summary>
    /// <param name="file">path of the page to be deleted</param>
		public void DeletePage(String file)
		{
			// An unknown path does nothing. A found page is removed from O16 and from pages at the
			// same index, so the two lists stay aligned.
			int pageToDelete = FileIndex(file);
			if (pageToDelete >= 0)
			{
				Page page = (Page)pages[pageToDelete];
				
				// remove the file from the score
				scoreData.O16.RemoveAt(pageToDelete);

        int pictureWindowWidth = Program.LayoutWidth;
				// Removes the page's scaled height plus its 20-pixel gap. For example, a 1000x1400
				// page at layout width 800 counts 1400*0.8 = 1120, plus 20.
				pagesHeight-=Convert.ToInt16(page.GetHeight() * (pictureWindowWidth / Convert.ToDouble(page.GetWidth())))+20;

				// take out the page from the ArrayList
				pages.RemoveAt(pageToDelete);
        // A24 on the main window is decremented here and incremented in InsertPage, once per page.
        Program.MainWindow.A24 = Program.MainWindow.A24-1;
				if (GetSuite() != null)
				{
					GetSuite().B39(GetSuite().A39()-1);
				}

				Modified = true;

				// check the snapshots to see if any point to
				// the page that was deleted; those on later
				// pages move up one page
				ArrayList deleteList = new ArrayList();
				int snapshotIndex = 0;
				// Snapshots on the deleted page are collected by position, and those on later
				// pages move down one page. For example, deleting page 1 from snapshots on pages
				// 0,1,2,1 marks positions 1 and 3, and page 2 becomes page 1.
				foreach(ScrollData sd in scoreData.B16)
				{
					if (sd.A15==pageToDelete)
					{
						deleteList.Add(snapshotIndex);
					}
					else if (sd.A15>pageToDelete)
					{
						--sd.A15;
					}
					++snapshotIndex;
				}
				// delete from the highest index value backwards
				// so deleting a lower value doesn't change the
				// required deleting of higher values
				deleteList.Reverse();
				foreach (int del in deleteList)
				{
					scoreData.B16.RemoveAt(del);
				}
				deleteList.Clear();

				// Auto-scroll counts in C16 are kept unless the user answers Yes.
				if (HasAutoScrollData())
				{
					if (System.Windows.Forms.MessageBox.Show("Deleting this file may invalidate your auto-scroll timings." +
						"\r\nDo you want to clear your auto-scroll data?", "WARNING", 
						MessageBoxButtons.YesNo) == DialogResult.Yes)
					{
						scoreData.C16.Clear();
					}
				}

			
				// Reset so that currentPage cannot point past the end of the shortened list.
				currentPage = 0;
        Program.MainWindow.UpdateMenus();
			}
		}

    /// <summary>
    /// Appends the designated file to the list of score pages (if it exists)
    /// </summary>
    /// <param name="file">path of the file to append</param>
		public void InsertPage(String file)
		{
			// A missing file is only reported; the lists and the page counts stay unchanged.
			if (File.Exists(file))
			{
				Page page = new Page(file);
				pages.Add(page);

        Program.MainWindow.A24 = Program.MainWindow.A24+1;
				if (GetSuite() != null)
				{
					GetSuite().B39(GetSuite().A39()+1);
				}
				// get the page height 
				pagesHeight+=Convert.ToInt16(page.GetHeight() * (page.GetLayoutWidth() / Convert.ToDouble(page.GetWidth())))+20;
			
				// Appends an empty annotation entry so O16 keeps one entry per page, in page
				// order.
				AddPageAnnotation();

				Modified = true;
			}
			else
			{
				MessageBox.Show("The file '" + file + "'\r\ncannot be found.");
			}
		}

    /// <summary>
    /// An index past the end only makes the view visible.
    /// </summary>
    public void DisplayThisPage(int index)
    {
      scoreView.Visible = true;

      if (index < pages.Count)
			{
				if (PageFlag)
				{
					PageFlag = false;
				}
        // Scrolls back to the top before the new image is shown and laid out.
        scrollablePanel.AutoScrollPosition = new Point(0, 0);
				scoreView.Image = ((Page)pages[index]).GetImage();
				ResizeScore();
        currentPage = index;
        // currentPage must already be the new index, because ApplyAnnotations draws that page's
        // O16 entry onto the image.
        ApplyAnnotations();
				displayedPage = index;
			}
		}

		/// <summary>
		/// Needs an image in the view; it disposes the image and then clears the reference.
		/// </summary>
		public void ClearImage()
		{
			scoreView.Visible = true;

			scoreView.Image.Dispose();
			scoreView.Image = null;
			scoreView.BackColor = SystemColors.Control;
		}

		public ArrayList GetFilesList()
		{
			return(pages);
		}

		/// <summary>
		/// Besides returning the page, this makes it the current page for later annotation and
		/// snapshot calls.
		/// </summary>
		public Page GetPage(int index)
		{
			currentPage = index;
			return (Page)pages[index];
		}

		/// <summary>
		/// Gives the panel focus when the mouse enters the view, so its KeyUp handler gets keys,
		/// unless the main window has a music file request pending.
		/// </summary>
		private void InfoPanelFocus(object sender, System.EventArgs e)
		{
			if (!Program.MainWindow.MusicFileRequested)
			{
				scrollablePanel.Focus();
			}
		}

    #region Snapshot methods
		/// <summary>
		/// Records the scroll offset as a snapshot on the current page. The offset is scaled by
		/// work-area height over panel height; AutoScrollPosition.Y is zero or negative, so stored
		/// positions are too.
		/// </summary>
		public void TakeSnapshot()
		{
			int originY = scrollablePanel.AutoScrollPosition.Y;
			// For example, scrolled 200 pixels with a work area 1040 high and a panel 413 high:
			// -200 * 2.518 stores -504. ScrollTo reverses this.
			double panelToWorkArea = SystemInformation.WorkingArea.Height / Convert.ToDouble(scrollablePanel.Height);
			
			// In snapshot mode the selected snapshot is replaced and the old and new objects are
			// kept as an undo pair; otherwise one is appended and its index is kept.
			if (snapshotsShown)
			{
				// undo puts the replaced snapshot back in place of its replacement
				ScrollData replaced = GetScrollData(Program.MainWindow.PreviewWindow.SelectedSnapshot());
				ReplaceSnapshot(Program.MainWindow.PreviewWindow.SelectedSnapshot(), currentPage, Convert.ToInt16(originY * panelToWorkArea));
				// The replacement is read after ReplaceSnapshot, so element 1 is the new object
				// that UndoSnapshot locates with IndexOf.
				snapshotUndoList.Add(new ScrollData[] { replaced, GetScrollData(Program.MainWindow.PreviewWindow.SelectedSnapshot()) });
				Program.MainWindow.PreviewWindow.Refresh();
			}
			else
			{
				AddSnapshot(currentPage, Convert.ToInt16(originY * panelToWorkArea));
				snapshotUndoList.Add(SnapshotCount()-1);
			}
      Sound.Play(Program.InstallFolder + "\\Sounds\\shutter.wav");
      Program.MainWindow.EnableSnapshotCommands(true);

			Modified = true;
		}

    /// <summary>
    /// The setter removes the trailing 20 that the getter adds, so a value read and then written
    /// back is unchanged.
    /// </summary>
    public int TotalHeight
    {
      get
      {
        return (pagesHeight+20);
      }
      set
      {
        pagesHeight = value-20;
      }
    }

    #endregion

    #region Save methods
		/// <summary>
		/// Copies every page into a folder named after the chosen file, repoints the pages there,
		/// and writes the score file beside that folder.
		/// </summary>
		public void SaveAs()
		{
			this.saveFileDialog.InitialDirectory = rootFolder;

			if (saveFileDialog.ShowDialog() == DialogResult.OK)
			{
				string file = saveFileDialog.FileName;
				
				int index = file.LastIndexOf(Path.DirectorySeparatorChar);
				// Takes the name between the last separator and the last four characters. For
				// example, C:\Scores\Bach.vms has its separator at 9 and length 18, so
				// Substring(10, 4) gives Bach.
				string newName = file.Substring(index+1, file.Length-index-5);

				string folder = Directory.GetParent(file).FullName;
        // The page folder sits beside the score file and has the score's name; LoadTextFile
        // combines rootFolder with paths saved relative to it.
        Directory.CreateDirectory(folder + "\\" + newName);

				// copy all files to new folder
				foreach (Page p in pages)
				{
					string pagePath = p.GetPath();
					index = pagePath.LastIndexOf(Path.DirectorySeparatorChar);
					string pageFileName = pagePath.Substring(index+1, pagePath.Length-index-1);
					string newFileName = Path.Combine(folder, newName, pageFileName);
					// the same name again keeps the files; page files already in the folder are replaced
					if (Path.GetFullPath(pagePath) != newFileName)
					{
						File.Copy(pagePath, newFileName, true);
					}
					// The page is repointed even when no copy was needed.
					p.SetPath(newFileName);
				}

				// These are updated before writing because SaveAsFile builds each page line from
				// ScoreName.
				rootFolder = folder;
				scoreName = newName;
				filePath = file;
				// save as new file
        FileStream fs = new FileStream(file, FileMode.Create, FileAccess.Write);
				SaveAsFile(fs);
        Program.MainWindow.SetScoreTitle(newName);

				// inform user of successfull save
				MessageBox.Show("Score saved as '" + newName + "'");
			}
		}

		/// <summary>
		/// Overwrites rootFolder\scoreName.vms; FileMode.Create truncates any existing file.
		/// </summary>
		public void Save()
		{
			filePath = Path.Combine(rootFolder, scoreName + ".vms");

			// The stream is closed by SaveAsFile.
			FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.Write);
			
			SaveAsFile(fs);
		}
		
		/// <summary>
		/// Writes one value per line: version, page count, page paths, snapshot count, A15/B15
		/// pairs, start snapshot, P16, C16 count and values, metronome beats, tempo, seen and heard
		/// flags, count-in, audio path or blank line, sections, then display scale.
		/// </summary>
		private void SaveAsFile(FileStream fs)
		{
			StreamWriter sw = new StreamWriter(fs);
			// The file was just created empty, so seeking to the end starts writing at position 0.
			sw.BaseStream.Seek(0, SeekOrigin.End);
			// LoadTextFile uses this version string to decide where the start snapshot and the
			// scale lines appear.
			sw.WriteLine("1.3");

			//number of images
      sw.WriteLine(pages.Count.ToString());

			// list (in order) of paths to the images
			foreach (Page p in pages)
			{
				sw.WriteLine(this.ScoreName + System.IO.Path.DirectorySeparatorChar + System.IO.Path.GetFileName(p.GetPath()));
			}

			// number of snapshots
			sw.WriteLine(scoreData.B16.Count.ToString());

			foreach(ScrollData sd in scoreData.B16)
			{
				// side/page number
				sw.WriteLine(sd.A15.ToString());
				// height in the page
				sw.WriteLine(sd.B15.ToString());
			}

			// starting snapshot
      sw.WriteLine(Program.MainWindow.PreviewWindow.GetStartSnapshot().ToString());

      // P16 is the start snapshot that AddAutoScrollPoint stamped when counts were first recorded.
      sw.WriteLine(scoreData.P16.ToString());

      sw.WriteLine(scoreData.C16.Count.ToString());
      foreach(UInt32 u in scoreData.C16)
      {
        sw.WriteLine(u.ToString());
      }

      sw.WriteLine(MetronomeBeats.ToString());
      sw.WriteLine(MetronomeTempo.ToString());

      String seenFlag = (MetronomeSeen) ? "1" : "0";
      String heardFlag = (MetronomeHeard) ? "1" : "0";
      sw.WriteLine(seenFlag);
      sw.WriteLine(heardFlag);
      sw.WriteLine(MetronomeCountIn.ToString());
      
      // A missing audio file gives one blank line and no section block. The reader fails to parse
      // that line as a number, treats it as no audio, and then reads the scale from the next line.
      if (audioFile!=null && File.Exists(audioFile))
      {
        sw.WriteLine(audioFile);
        sw.WriteLine(sections.Count.ToString());
        foreach(Section s in sections)
        {
          sw.WriteLine(s.C37);
          sw.WriteLine(s.A37.ToString());
          sw.WriteLine(s.B37.ToString());
        }
      }
      else
      {
        sw.WriteLine("");
      }

      // Last line of the file; version 1.2 and 1.3 readers parse it as ScoreScale.
      sw.WriteLine(displayScale.ToString());
      sw.Flush();
			fs.Close();

			// Clearing Modified removes the title's '*'.
			Modified = false;
		}

    #endregion
		#region File I/O

		/// <summary>
		/// Text loading is tried first. Only the InvalidDataException that LoadTextFile throws for
		/// an unreadable header leads to binary loading; any other failure is shown as a message.
		/// </summary>
		public void LoadFile(string file)
		{
			try
			{
				LoadTextFile(file);
			}
			catch (InvalidDataException)
			{
				LoadBinaryFile(file);
			}
			catch (Exception e)
			{
				MessageBox.Show("The score could not be read in full: " + e.Message);
			}
		}

    /// <summary>
		/// Overload function to display the current
		/// page with annotation applied
		/// </summary>
		public void ApplyAnnotations(Score.ScoreControl scoreControl)
		{
			// Paints the current page's annotations into the given control's image and refreshes
			// the score view. When annotations are hidden, the page's image is restored and shown
			// again.
			if (scoreView.Image!=null)
			{
				if (!HideAnnotations)
				{
					// get a handle to the graphic
					Graphics pageG = Graphics.FromImage(scoreControl.Image);

					//turn on anti-aliasing
					pageG.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

					// fill
					scoreData.O16.Get(currentPage).Draw(pageG);
					pageG.Dispose();
					// show it!
					scoreView.Refresh();
				}
				else
				{
					// restore the display to default
					((Page)pages[currentPage]).RestoreImage();
					ReloadImage();
				}
			}
		}

		/// <summary>
		/// Overload function to display the current
		/// page with annotation applied
		/// </summary>
		public void ApplyAnnotations()
		{
			// Annotations are painted into the image itself, so hiding them goes through the
			// page's RestoreImage and a reload rather than a repaint.
			if (scoreView.Image!=null)
			{
				if (!HideAnnotations)
				{
					// get a handle to the graphic
					Graphics pageG = Graphics.FromImage(scoreView.Image);

					//turn on anti-aliasing
					pageG.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

					// fill
					scoreData.O16.Get(currentPage).Draw(pageG);
					pageG.Dispose();
					// show it!
					scoreView.Refresh();
				}
				else
				{
					// restore the display to default
					((Page)pages[currentPage]).RestoreImage();
					ReloadImage();
				}
			}
		}

		/// <summary>
		/// Deserializes a ScoreData object and then rebuilds pages, metronome, audio and scale from
		/// its fields. If deserialization fails, the earlier scoreData is kept and only filePath is
		/// set.
		/// </summary>
		public void LoadBinaryFile(string file)
		{
			FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read);
			
			System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
			// The ScoreData.Binder is set on the formatter before deserializing.
			formatter.Binder = new ScoreData.Binder();

			try
			{
				scoreData = (ScoreData) formatter.Deserialize(fs);
			}
			catch (Exception e)
			{
				MessageBox.Show(e.Message);

				filePath = Path.Combine(rootFolder, scoreName + ".vms");

				fs.Close();
				return;
			}

			fs.Close();

			// convert scoredata to new version
			scoreData.D16 = "2.0";
			

			// now load up the score pages
			foreach (string pageFile in scoreData.A16)
			{
        // When Usage is "Eval", pages are inserted only while A24 is below 2; every other page is
        // inserted.
        if(Program.MainWindow.Usage != "Eval" || Program.MainWindow.Usage == "Eval" && Program.MainWindow.A24<2)
          InsertPage(pageFile);
			}
			
			// The metronome values go both to this form's properties and to the main window's
			// metronome dialog.
			Program.MainWindow.PreviewWindow.SetStartSnapshot(scoreData.E16);
			MetronomeBeats = scoreData.F16;
			MetronomeTempo = scoreData.G16;
			MetronomeSeen = scoreData.H16;
			MetronomeHeard = scoreData.I16;
			MetronomeCountIn = scoreData.J16;
      Program.MainWindow.MetronomeDialog.Tempo = MetronomeTempo;
      Program.MainWindow.MetronomeDialog.Beats = MetronomeBeats;
      Program.MainWindow.MetronomeDialog.Seen = MetronomeSeen;
      Program.MainWindow.MetronomeDialog.Heard = MetronomeHeard;
      Program.MainWindow.MetronomeDialog.CountIn = MetronomeCountIn;
      
      // A non-empty K16 supplies the audio file and its section list; the main window then reloads
      // its sections.
      if (scoreData.K16!="")
      {
        audioFile = scoreData.K16;
        sections = scoreData.M16;
        Program.MainWindow.LoadMusicSections();
      }
      else
      {
        audioFile = "";
      }
      
      // Scale is taken from N16 directly, without setting fixedScale or rescaling the view.
      displayScale = scoreData.N16;

			Program.MainWindow.PreviewWindow.SetStartSnapshot(scoreData.E16);
			
			if (scoreData.B16.Count > 0)
			{
				Program.MainWindow.EnableSnapshotCommands(true);
			}

			filePath = Path.Combine(rootFolder, scoreName + ".vms");
		}
		
	/// <summary>
	/// Reads the format that SaveAsFile writes, with version-dependent lines. Reading stays
	/// positional, so every line must be consumed even when its value is not used.
	/// </summary>
	public void LoadTextFile(string file)
	{
		FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read);
		
		StreamReader sr = new StreamReader(fs);
		// get version info
		string version = "0.0";
		int count = 0;
		try
		{
			// If the first two lines do not parse, the streams are closed and InvalidDataException
			// is thrown so that LoadFile tries the binary reader.
			version = sr.ReadLine();
			count = Convert.ToInt32(sr.ReadLine());
		}
		catch
		{
			sr.Close();
			fs.Close();
			throw new InvalidDataException("Not a text score");
		}
		
		// Shows progress over the page lines only; the finally block disposes it on success and on
		// failure.
		LoadingProgress progress = new LoadingProgress();
		try
		{
		progress.SetMaximum(count);
		progress.SetText("Loading score ...");
		progress.Show();
		
		for (int i = 0; i < count; i++)
		{
      // Skipped pages still have their path line read, so the following lines stay aligned. With
      // Usage "Eval", at most the first two lines are used, and only while A24 is below 2.
      if(Program.MainWindow.Usage != "Eval" || Program.MainWindow.Usage == "Eval" && i<2)
      {
        if (Program.MainWindow.Usage != "Eval" || Program.MainWindow.Usage == "Eval" && Program.MainWindow.A24<2)
			    InsertPage(Path.Combine(rootFolder, sr.ReadLine()));
        else
          sr.ReadLine();
      }
      else
        sr.ReadLine();
			progress.SetValue(i+1);
		}

		progress.Hide();
		
		// Each snapshot takes two lines: the page index, then the position.
		int numGroup = Convert.ToInt32(sr.ReadLine());
		
		bool acceptable = true;
		
		for (int i = 0; i < numGroup; i++)
		{
      int snapshotPage = Convert.ToInt32(sr.ReadLine());
			int snapshotPosition = Convert.ToInt32(sr.ReadLine());
			
			// Once one snapshot names a page that was not loaded, it and every later snapshot are
			// dropped, though their lines are still read.
			if (snapshotPage>=NumberOfPages)
			{
				acceptable = false;
			}
			if (acceptable)
			{
				AddSnapshot(snapshotPage, snapshotPosition);
			}
		}
		// Version 1.3 stores the start snapshot and P16 before the auto-scroll counts; other
		// versions get start snapshot 0 and P16 0 here.
		if (version=="1.3")
    {
      Program.MainWindow.PreviewWindow.SetStartSnapshot(Convert.ToInt32(sr.ReadLine()));
      scoreData.P16 = Convert.ToInt32(sr.ReadLine());
    }
    else
    {
      Program.MainWindow.PreviewWindow.SetStartSnapshot(0);
      scoreData.P16 = 0;
    }

    UInt32 autoScrollCount = Convert.ToUInt32(sr.ReadLine());
		// Suppresses the start-snapshot check in AddAutoScrollPoint while saved counts are
		// replayed.
		loadingScore = true;
		for (UInt32 x = 0; x < autoScrollCount; x++)
    {
      AddAutoScrollPoint(Convert.ToUInt32(sr.ReadLine()));
    }
		loadingScore = false;
		// Versions 1.1 and 1.2 store the start snapshot after the auto-scroll counts.
		if (version=="1.1" || version=="1.2")
		{
			Program.MainWindow.PreviewWindow.SetStartSnapshot(Convert.ToInt32(sr.ReadLine()));
		}
		
		// The seen and heard flags are saved as "1" or "0" and parsed through Int16 to bool.
		MetronomeBeats = Convert.ToInt32(sr.ReadLine());
		MetronomeTempo = Convert.ToInt32(sr.ReadLine());

		MetronomeSeen = Convert.ToBoolean(Convert.ToInt16(sr.ReadLine()));
		MetronomeHeard = Convert.ToBoolean(Convert.ToInt16(sr.ReadLine()));
		MetronomeCountIn = Convert.ToInt32(sr.ReadLine());

    Program.MainWindow.MetronomeDialog.Tempo = MetronomeTempo;
    Program.MainWindow.MetronomeDialog.Beats = MetronomeBeats;
    Program.MainWindow.MetronomeDialog.Seen = MetronomeSeen;
    Program.MainWindow.MetronomeDialog.Heard = MetronomeHeard;
    Program.MainWindow.MetronomeDialog.CountIn = MetronomeCountIn;

    // This line holds either the audio path or, when it parses as a number, the display scale, in
    // which case no audio is set.
    audioFile = sr.ReadLine();
    bool scaleRead = false;
    try {
        Double scale = Double.Parse(audioFile);
        scaleRead = true;
        ScoreScale = scale;
        audioFile = "";
    }
    catch {
    }

    // Sections are three lines each, name, start and end, and are appended to the existing
    // sections list.
    if (audioFile!=null && audioFile!="")
    {
      int sectionCount = Convert.ToInt32(sr.ReadLine());
      for(int i=0; i<sectionCount; i++)
      {
        string name = sr.ReadLine();
        double start = Convert.ToDouble(sr.ReadLine());
        double end = Convert.ToDouble(sr.ReadLine());
        Section s = new Section();
        s.C37 = name;
        s.A37 = start;
        s.B37 = end;
        sections.Add(s);
      }
      Program.MainWindow.LoadMusicSections();
    }
    // If the scale was not read yet, versions 1.2 and 1.3 read it from the next line, falling back
    // to 1 when it does not parse; older versions use 1.
    if (!scaleRead)
    {
      if (version=="1.2" || version=="1.3")
      {
        try
        {
          ScoreScale = Double.Parse(sr.ReadLine());
        }catch{
          ScoreScale = 1;
        }
      }
      else
      {
        ScoreScale = 1;
      }
    }
		}
		finally
		{
			// Runs even when a parse fails partway; the exception then reaches LoadFile's general
			// catch and pages loaded so far stay.
			progress.Dispose();
			fs.Close();
		}

		if (scoreData.B16.Count > 0)
		{
			// snapshot data collected
			Program.MainWindow.EnableSnapshotCommands(true);
		}

		// filePath is always the root folder plus the score name, whatever file was opened.
		filePath = Path.Combine(rootFolder, scoreName + ".vms");
	}
	#endregion

		/// <summary>
		/// Always appends, so it lines up only with a page added at the end of pages.
		/// </summary>
		public void AddPageAnnotation()
		{
			scoreData.O16.Add(new Annotation.PageAnnotation());
		}
    #endregion

		/// <summary>
		/// An index at or past the end returns a new ScrollData with both values set to -1.
		/// </summary>
		public ScrollData GetScrollData(int index)
		{
			if (index < scoreData.B16.Count)
			{
				return (ScrollData)scoreData.B16[index];
			}
			else
			{
				ScrollData empty = new ScrollData();
				empty.A15 = -1;
				empty.B15 = -1;
				return empty;
			}
		}

		public void AddSnapshot(int index, int pos)
		{
			ScrollData sd = new ScrollData();
			sd.A15 = index;
			sd.B15 = pos;
			scoreData.B16.Add(sd);

			Modified = true;
		}

		/// <summary>
		/// Stores a new object instead of changing the old one, so the replaced snapshot stays
		/// intact for undo.
		/// </summary>
		private void ReplaceSnapshot(int sdIndex, int pageIndex, int pos)
		{
			ScrollData sd = new ScrollData();
			sd.A15 = pageIndex;
			sd.B15 = pos;
			scoreData.B16[sdIndex] = sd;
		}

		/// <summary>
		/// Acts only in snapshot mode. The new snapshot goes at the selected index, which pushes
		/// the selected one after it, and its index is recorded for undo.
		/// </summary>
		public void InsertSnapshotBefore()
		{

			// if this is an auto scroll score, ask for permission
			if (snapshotsShown)
			{
				
				if (HasAutoScrollData())
				{ 
					if(MessageBox.Show("Inserting a snapshot will invalidate your auto-scroll timings.\r\n" +
						"Do you still want to insert a snapshot?", "WARNING", 
						MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
					{
						return;
					}
				}
				
				// Uses the same scroll-position scaling as TakeSnapshot.
				int originY = scrollablePanel.AutoScrollPosition.Y;
				double panelToWorkArea = SystemInformation.WorkingArea.Height / Convert.ToDouble(scrollablePanel.Height);
			
				int sdIndex = Program.MainWindow.PreviewWindow.SelectedSnapshot();

				ScrollData snapshot = new ScrollData();

				snapshot.B15 = Convert.ToInt16(originY * panelToWorkArea);
				
				snapshot.A15 = currentPage;

				// The answer to the warning is the only check made; the auto-scroll counts
				// themselves are not changed.
				scoreData.B16.Insert(sdIndex, snapshot);
				Program.MainWindow.PreviewWindow.Refresh();
        Sound.Play(Program.InstallFolder + "\\Sounds\\shutter.wav");
        snapshotUndoList.Add(sdIndex);

				Modified = true;
			}
		}
		/// <summary>
		/// Acts only in snapshot mode. It places the new snapshot right after the selected one,
		/// records its index for undo, and then moves the preview selection forward.
		/// </summary>
		public void InsertSnapshotAfter()
		{

			// if this is an auto scroll score, ask for permission
			if (snapshotsShown)
			{
				
				if (HasAutoScrollData())
				{ 
					if(MessageBox.Show("Inserting a snapshot will invalidate your auto-scroll timings.\r\n" +
						"Do you still want to insert a snapshot?", "WARNING", 
						MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
					{
						return;
					}
				}
				
				int originY = scrollablePanel.AutoScrollPosition.Y;
				double panelToWorkArea = SystemInformation.WorkingArea.Height / Convert.ToDouble(scrollablePanel.Height);
				
				ScrollData snapshot = new ScrollData();
				snapshot.B15 = Convert.ToInt16(originY * panelToWorkArea);
				
				snapshot.A15 = currentPage;

				// index of the selected snapshot
				int sdIndex = Program.MainWindow.PreviewWindow.SelectedSnapshot();
				
				// if the current index equals the number of snaps
				// then we should just add it instead of insert it
				if (sdIndex == SnapshotCount()-1)
				{
					// The selected snapshot is the last one, so the new one is appended and
					// Count-1 is its index.
					scoreData.B16.Add(snapshot);
					snapshotUndoList.Add(SnapshotCount()-1);
				}
				else
				{
					scoreData.B16.Insert(sdIndex+1, snapshot);
					snapshotUndoList.Add(sdIndex+1);
				}

				Program.MainWindow.PreviewWindow.Refresh();
        Sound.Play(Program.InstallFolder + "\\Sounds\\shutter.wav");
        // Moves the preview selection forward one snapshot.
        Program.MainWindow.PreviewWindow.NextSnapshot();

				Modified = true;
			}
		}
		
		public bool HasSnapshots()
		{
			return scoreData.B16.Count > 0;
		}

		public bool HasAutoScrollData()
		{
			return scoreData.C16.Count > 0;
		}

		/// <summary>
		/// Removes every snapshot and all undo history, then leaves snapshot mode if it was on.
		/// </summary>
		public void ClearSnapshots()
		{
			scoreData.B16.Clear();
			snapshotUndoList.Clear();
      Program.MainWindow.EnableSnapshotCommands(false);
			if (snapshotsShown)
			{
        Program.MainWindow.PreviewWindow.SetSnapshotMode(false);
        Program.MainWindow.PushEditSnapshots(false);
        snapshotsShown = false;
      }
			Program.MainWindow.UpdateMenus();

			Modified = true;
		}

		/// <summary>
		/// Reverts the last snapshot change. An index entry removes that snapshot; a pair puts the
		/// replaced snapshot back where its replacement now is.
		/// </summary>
		public void UndoSnapshot()
		{
			if (snapshotUndoList.Count > 0)
			{
				object last = snapshotUndoList[snapshotUndoList.Count-1];
				// The list holds either boxed ints or ScrollData arrays, so the runtime type
				// chooses the undo action.
				if (last is int)
				{
					scoreData.B16.RemoveAt((int)last);
				}
				else
				{
					ScrollData[] replacement = (ScrollData[])last;
					scoreData.B16[scoreData.B16.IndexOf(replacement[1])] = replacement[0];
				}
				snapshotUndoList.RemoveAt(snapshotUndoList.Count-1);

				// With no snapshots left, snapshot commands are disabled and snapshot mode ends;
				// otherwise the preview is redrawn.
				if (scoreData.B16.Count == 0)
				{
          Program.MainWindow.EnableSnapshotCommands(false);

					if (snapshotsShown)
					{
            Program.MainWindow.PreviewWindow.SetSnapshotMode(false);
            Program.MainWindow.PushEditSnapshots(false);
            snapshotsShown = false;
          }
          Program.MainWindow.UpdateMenus();
				}
				else
				{
					Program.MainWindow.PreviewWindow.Refresh();
				}

				Modified = true;
        
				// The Clear Last Snapshot command stays enabled only while undo entries remain.
				if (snapshotUndoList.Count == 0)
				{
          Program.MainWindow.EnableClearLastSnapshot(false);
				}
				else
				{
          Program.MainWindow.EnableClearLastSnapshot(true);
				}

				MessageBox.Show(last is int ? "Last snapshot deleted" : "Last snapshot restored", "VMS");
			}
		}

		public bool CanUndoSnapshot()
		{
			return (snapshotUndoList.Count > 0);
		}

		/// <summary>
		/// pageToMove is 1-based. Nothing happens when the page would land where it already is.
		/// Example with pages A,B,C,D: MovePage(1,2) removes A and inserts it at 1, giving B,A,C,D,
		/// while MovePage(4,0) gives D,A,B,C.
		/// </summary>
		public bool MovePage(int pageToMove, int afterPage)
		{
			bool success = false;
			if (pageToMove != afterPage+1)
			{
				int lastPageIndex = pages.Count-1;
				// A copy of the old order lets each snapshot's page index be mapped to the same
				// Page object's new position.
				ArrayList before = new ArrayList(pages);
				Page movedPage = (Page)pages[pageToMove-1];
				pages.RemoveAt(pageToMove-1);
				// An afterPage past the last index appends the page at the end.
				if (afterPage>lastPageIndex)
				{
					pages.Add(movedPage);
				}
				else
				{
					if (pageToMove>afterPage)
					{
						pages.Insert(afterPage, movedPage);
					}
					else
					{
						pages.Insert(afterPage-1, movedPage);
					}
				}

				// the page's annotations and the snapshots follow the pages
				Annotation.PageAnnotation moved = scoreData.O16.Get(pageToMove-1);
				scoreData.O16.RemoveAt(pageToMove-1);
				// The moved annotation goes to wherever the page now sits, so O16 keeps page
				// order.
				scoreData.O16.Insert(pages.IndexOf(movedPage), moved);
				foreach (ScrollData sd in scoreData.B16)
				{
					// For example, after B,A,C,D is made from A,B,C,D, a snapshot on old page 0
					// (A) moves to page 1.
					sd.A15 = pages.IndexOf(before[sd.A15]);
				}

				success = true;
				Modified = true;
			}
			return success;
		}

		/// <summary>
		/// Shows the current page's image again and repaints at once.
		/// </summary>
		private void ReloadImage()
		{
			scoreView.Image = ((Page)pages[currentPage]).GetImage();
			scoreView.Refresh();
		}

    /// <summary>
    /// Disposes each page's annotation entry and restores every page image, then shows the current
    /// page again.
    /// </summary>
    public void ClearAllAnnotations()
    {
      for (int i=0; i<NumberOfPages; i++)
      {
        scoreData.O16.Get(i).Dispose();
        ((Page)pages[i]).RestoreImage();
      }

      ReloadImage();
				
      Modified = true;
    }

		/// <summary>
		/// Removes the current page's last annotation. It then restores the clean image and
		/// repaints the remaining annotations onto it, with painting blocked while the image is
		/// rebuilt.
		/// </summary>
		public void UndoDrawing()
		{
			scoreView.BlockPaint = true;

				// manually revert
				// to the last saved state
			scoreData.O16.Get(currentPage).RemoveLast();
			((Page)pages[currentPage]).RestoreImage();
			// The restored image must be in the view before a Graphics is made from it.
			ReloadImage();
			Graphics pageG = Graphics.FromImage(scoreView.Image);
				//turn on anti-aliasing
			pageG.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
			// fill
			scoreData.O16.Get(currentPage).Draw(pageG);
			pageG.Dispose();

      // Painting is unblocked before Invalidate and Update force a synchronous repaint.
      scoreView.BlockPaint = false;
			scoreView.Invalidate();
			scoreView.Update();
			Modified = true;
		}

		/// <summary>
		/// Keys are matched by name. Ctrl shortcuts need the modifiers to read exactly "Control",
		/// so Ctrl+Shift+Z, whose modifiers read "Shift, Control", does nothing here.
		/// </summary>
		private void OnKeyUp(object sender, KeyEventArgs e)
		{
			// Ctrl+Z undoes the last drawing in edit mode and the last snapshot change otherwise.
			if (e.KeyCode.ToString() == "Z" && 
				e.Modifiers.ToString() == "Control")
			{
				if (editingEnabled)
				{
					// undo drawing
					UndoDrawing();
				}
				else
				{
					UndoSnapshot();
				}
			}
			else if (e.KeyCode.ToString() == "S" && 
				e.Modifiers.ToString() == "Control")
			{
				Save();
			}
			else if (e.KeyCode.ToString() == "Space")
			{
				TakeSnapshot();
			}
			else if (e.KeyCode.ToString() == "F5")
			{
				// F5 starts manual scrolling only when snapshots exist, leaving snapshot mode
				// first.
				if (SnapshotCount() > 0)
				{
					if (snapshotsShown)
					{
            Program.MainWindow.PreviewWindow.SetSnapshotMode(false);
            Program.MainWindow.PushEditSnapshots(false);
            snapshotsShown = false;
          }
					
					Program.MainWindow.StartManualScroll();
				}
			}
			else if (e.KeyCode.ToString() == "F6")
			{
				// F6 starts auto-scroll only when auto-scroll counts exist, leaving snapshot mode
				// first.
				if (AutoScrollData.Count > 0)
				{
					if (snapshotsShown)
					{
            Program.MainWindow.PreviewWindow.SetSnapshotMode(false);
            Program.MainWindow.PushEditSnapshots(false);
            snapshotsShown = false;
					}

					Program.MainWindow.StartAutoScroll();
				}
			}
			else if (e.KeyCode.ToString() == "F2")
			{
				if (HasSnapshots())
				{
					ToggleSnapshots();
				}
			}
			else if (e.KeyCode.ToString() == "F1")
			{
				Program.MainWindow.ShowHelp();
			}
			else if (e.KeyCode.ToString() == "F11")
			{
				InsertSnapshotBefore();
			}
			else if (e.KeyCode.ToString() == "F12")
			{
				InsertSnapshotAfter();
			}
			else if (e.KeyCode.ToString() == "Prior")
			{
				if (HasSnapshots())
				{
					Program.MainWindow.PreviewWindow.PreviousSnapshot();
				}
			}
			else if (e.KeyCode.ToString() == "Next" && HasSnapshots())
			{
				Program.MainWindow.PreviewWindow.NextSnapshot();
			}
			else if (e.KeyCode.ToString() == "Enter" && HasSnapshots())
			{
				Program.MainWindow.PreviewWindow.MarkStartSnapshot();
			}
			else if (e.KeyCode.ToString() == "Escape")
			{
				// Escape drops an edit selection first; only when there is none does it leave
				// snapshot mode.
				if (editingEnabled && selectionActive)
				{
					// get rid of the selection box
					scoreView.Refresh();
					selectionActive = false;
					this.Cursor = Cursors.IBeam;
				}
				else if (snapshotsShown)
				{
					Program.MainWindow.PreviewWindow.SetSnapshotMode(false);
          Program.MainWindow.PushEditSnapshots(false);
					snapshotsShown = false;
				}
			}
			else if (e.KeyCode.ToString() == "Delete")
			{
				// Delete removes the selected snapshot in snapshot mode; in edit mode with a
				// selection, it passes the box corners to RemoveShapesAt and then runs
				// UndoDrawing.
				if (snapshotsShown)
				{
					Program.MainWindow.PreviewWindow.DeleteSelectedSnapshot();
				}
        else if (editingEnabled && selectionActive)
        {
          // The selection is a rectangle in the view's coordinates; its corners are passed as two
          // points.
          System.Drawing.Point topLeft = new Point(this.selection.Left, this.selection.Top);
          System.Drawing.Point bottomRight = new Point(this.selection.Right, this.selection.Bottom);
          RemoveShapesAt(topLeft, bottomRight);
          UndoDrawing();
          this.Cursor = Cursors.IBeam;

          selectionActive = false;
        }
			}
			else if (e.KeyCode.ToString() == "D" && e.Modifiers.ToString() == "Control")
			{
				scoreView.Refresh();
				selectionActive = false;
				this.Cursor = Cursors.IBeam;
			}
		}

		public string ScoreName
		{
			get
			{
				return scoreName;
			}
		}

		public string RootFolder
		{
			get
			{
				return rootFolder;
			}
		}

		/// <summary>
		/// Appends one auto-scroll count. A P16 of -1 means no count has been recorded since the
		/// last clear, so the first count stamps the current start snapshot.
		/// </summary>
		public void AddAutoScrollPoint(UInt32 count)
		{
      // here is where we check for the
      // starting snapshot number
      if (scoreData.P16 == -1)
      {
        scoreData.P16 = Program.MainWindow.PreviewWindow.GetStartSnapshot();
      }
      else if (scoreData.P16 != Program.MainWindow.PreviewWindow.GetStartSnapshot() && !loadingScore)
      {// compare the target number for a mismatch
        // For example, with P16 2 and the start moved to snapshot 3, new counts are refused; the
        // check is skipped while loading.
        MessageBox.Show("The starting snapshot has changed since auto-scroll data was recorded.\r\n" +
          "Auto scroll point ignored.", "WARNING");
        return;
      }
			
			// Counts are appended in recording order; DeleteSnapshot and the Is*AutoScrollPoint
			// methods rely on positions in this list.
			scoreData.C16.Add(count);
      Program.MainWindow.EnableAutoScroll(true);
      
      Modified = true;
		}

    public void ClearAutoScrollData()
    {
      scoreData.C16.Clear();
      Program.MainWindow.EnableAutoScroll(false);
      // Resetting to -1 makes the next recorded count stamp the start snapshot again.
      scoreData.P16 = -1;
      Modified = true;
    }

		/// <summary>
		/// Uses the first position holding an equal count. With an empty list, IndexOf gives -1 and
		/// Count-1 is also -1, so any counter reports as last.
		/// </summary>
		public bool IsLastAutoScrollPoint(UInt32 counter)
		{
			bool isLast = false;
			if (scoreData.C16.IndexOf(counter) == scoreData.C16.Count-1)
			{
				isLast = true;
			}
			return isLast;
		}

		/// <summary>
		/// True only for a count that is in the list and not last by the rule in
		/// IsLastAutoScrollPoint.
		/// </summary>
		public bool IsEarlierAutoScrollPoint(UInt32 counter)
		{
			bool isEarlier = false;
			if (!IsLastAutoScrollPoint(counter) && scoreData.C16.IndexOf(counter)>=0 )
			{
				isEarlier = true;
			}
			return isEarlier;
		}

		/// <summary>
		/// The main window closes the selected score only when the close trigger was set
		/// beforehand.
		/// </summary>
		private void frmScore_Closed(object sender, System.EventArgs e)
		{
      if (closeTrigger)
      {
        Program.MainWindow.CloseSelectedScore(false);
      }
		}

		public void SetCloseTrigger(bool trigger)
		{
			closeTrigger = trigger;
		}

		/// <summary>
		/// Counts the page list; O16 holds the same number of entries when the lists are kept in
		/// step.
		/// </summary>
		public int NumberOfPages
		{
			get {return pages.Count;}
		}
		
		/// <summary>
		/// Changes the title only when the value flips, so '*' is added at most once and removed
		/// only when it was added.
		/// </summary>
		public bool Modified
		{
			get {return modified;}
			set 
			{
				if(modified!=value)
				{
					modified = value;
					String caption = Program.MainWindow.GetScoreTitle();
					if (modified)
					{
						// unsaved changes indicated by '*'
						Program.MainWindow.SetScoreTitle(caption+"*");
					}
					else
					{
						// Drops the last character of the title, which is the '*' added when the
						// flag was set.
						Program.MainWindow.SetScoreTitle(caption.Substring(0, caption.Length-1));
					}
				}
			}
		}

		/// <summary>
		/// Follows the preview window's actual mode rather than snapshotsShown, and sets both the
		/// main window's edit state and the field to match.
		/// </summary>
		public void ToggleSnapshots()
		{
			if (Program.MainWindow.PreviewWindow.IsSnapshotMode())
			{
        Program.MainWindow.PreviewWindow.SetSnapshotMode(false);// hide snaps
        Program.MainWindow.PushEditSnapshots(false);
        snapshotsShown = false;
			}
			else
			{
        Program.MainWindow.PreviewWindow.SetSnapshotMode(true); // show snaps
        Program.MainWindow.PushEditSnapshots(true);
        snapshotsShown = true;
      }
			Program.MainWindow.UpdateMenus();
		}

		public int SnapshotCount()
		{
			return scoreData.B16.Count;
		}

		public double Zoom
		{
			get { return zoom;}
		}

		/// <summary>
		/// Reverses TakeSnapshot's scaling. For example, a stored -504 with a ratio of 2.518 sets
		/// the scroll position to 200.
		/// </summary>
		public void ScrollTo(int pos)
		{
			double panelToWorkArea = SystemInformation.WorkingArea.Height / Convert.ToDouble(scrollablePanel.Height);
			scrollablePanel.AutoScrollPosition = new Point(0, Convert.ToInt32(-pos/panelToWorkArea));
		}

		/// <summary>
		/// One step scales by 1/0.9, about 1.111. In edit mode only the view and editZoom change;
		/// in display mode the scale and every snapshot position grow together.
		/// </summary>
		public void ZoomIn()
		{
			double myScale = (1 / 0.9);
			if (editingEnabled)
			{
				// Past 3, editZoom is set to 3 but the view is still scaled this once, and Zoom In
				// is disabled.
				editZoom = editZoom * myScale;
				if (editZoom <= 3)
				{
					scoreView.Scale((float)myScale, (float)myScale);
          Program.MainWindow.EnableZoomIn(true);
          Program.MainWindow.EnableZoomOut(true);
				}
				else
				{
					editZoom = 3;
					scoreView.Scale((float)myScale, (float)myScale);
          Program.MainWindow.EnableZoomIn(false);
          Program.MainWindow.EnableZoomOut(true);
				}
			}
			else 
			{
				fixedScale = false;
				// Snapshot positions are scaled by the same factor, so they keep pointing at the
				// same music at the new size.
				displayScale = displayScale * myScale;
				scoreView.Left = (Convert.ToInt32(scoreView.Width - scoreView.Width * displayScale) / 2);
				scoreView.BackColor = Color.White;
				scoreView.Scale((float)myScale, (float)myScale);

				foreach (ScrollData sd in scoreData.B16)
				{
					sd.B15 = Convert.ToInt32(sd.B15 * myScale);
				}

				// once the image is larger than the score window
				// disable the enlarge button
				if (displayScale * myScale > 1.01) 
				{
					// For example, zooming from 0.9 to 1.0 checks 1.0*1.111 = 1.11, which is above
					// 1.01, so Zoom In is disabled and the scale stops near 1.
					Program.MainWindow.EnableZoomIn(false);
				}
        Program.MainWindow.EnableZoomOut(true);
        
				if (snapshotsShown)
					Program.MainWindow.PreviewWindow.Refresh();
			
				Modified = true;
			}
		}
		/// <summary>
		/// The mirror of ZoomIn by 0.9: edit zoom stops at 1/3, and display mode shrinks the scale
		/// and the snapshot positions.
		/// </summary>
		public void ZoomOut()	// reduces size
		{
			double myScale = 0.9;
			if (editingEnabled)
			{
				editZoom = editZoom * myScale;
				// Below 1/3, editZoom is set to 1/3 after the view is scaled once more, and Zoom
				// Out is disabled.
				if (editZoom >= (1 / 3d))
				{
					scoreView.Scale((float)myScale, (float)myScale);
          Program.MainWindow.EnableZoomIn(true);
          Program.MainWindow.EnableZoomOut(true);
				}
				else
				{
					editZoom = (1 / 3d);
					scoreView.Scale((float)myScale, (float)myScale);
          Program.MainWindow.EnableZoomIn(true);
          Program.MainWindow.EnableZoomOut(false);
				}
			}
			else
			{
				// Position values are rounded by Convert.ToInt32 at each step, so zooming out and
				// back in may not return to the exact stored numbers.
				displayScale = displayScale * myScale;
				fixedScale = false;
				scoreView.Left = (Convert.ToInt32(scoreView.Width - scoreView.Width * displayScale) / 2);
				scoreView.BackColor = Color.White;
				scoreView.Scale(0.9f, 0.9f);
				foreach (ScrollData sd in scoreData.B16)
				{
					sd.B15 = Convert.ToInt32(sd.B15 * 0.9);
				}


				// Zoom Out is disabled once another 0.9 step would make the view shorter than the
				// panel.
				if (scoreView.Height*0.9 < scrollablePanel.Height)
					Program.MainWindow.EnableZoomOut(false);
				else
					Program.MainWindow.EnableZoomOut(true);


				Program.MainWindow.EnableZoomIn(true);
				if (snapshotsShown)
					Program.MainWindow.PreviewWindow.Refresh();

				Modified = true;
			}
		}
		
		/// <summary>
		/// Removes a snapshot, adjusts the auto-scroll counts, and repairs the undo list. An index
		/// at or past the end changes nothing except Modified.
		/// </summary>
		public void DeleteSnapshot(int index)
		{
      if (index<scoreData.B16.Count)
      {
		  	scoreData.B16.RemoveAt(index);
        if (HasAutoScrollData())
        {// if there are autoscroll positions defined
          // Only counts tied to positions up to the deleted one are changed.
          if (index<scoreData.C16.Count)
          {// this autoscroll position is affected by the deletion
            // For example, counts 500,900,1400 with snapshot 2 deleted remove the count at 1,
            // leaving 500,1400.
            if (index>0)
            {
              scoreData.C16.RemoveAt(index-1);
            }
            else
            {// changing the offset of the autoscroll positions.
              // Deleting snapshot 0 shifts every count by the first count, so 500,900,1400 becomes
              // 0,400,900.
              UInt32 offset = (UInt32)scoreData.C16[0];
              for(int x=0; x<scoreData.C16.Count; x++)
              {
                scoreData.C16[x] = (UInt32)scoreData.C16[x] - offset;
              }
            }
          }
        }

        // i-- after each removal makes the loop revisit the entry that moved into place i.
        for (int i=0; i<snapshotUndoList.Count; i++)
        {
          if (!(snapshotUndoList[i] is int))
          {// a replacement that was deleted can't be undone any more
            // A replacement pair is dropped when its replacement object is no longer in the list.
            if (!scoreData.B16.Contains(((ScrollData[])snapshotUndoList[i])[1]))
            {
              snapshotUndoList.RemoveAt(i--);
            }
          }
          else if (index==(int)snapshotUndoList[i])
          {
            snapshotUndoList.RemoveAt(i--);
          }
          else if(index<(int)snapshotUndoList[i])
          {
            // Index entries after the deleted snapshot move down by one, the same way the
            // snapshots did.
            snapshotUndoList[i] = (int)snapshotUndoList[i] - 1;
          }
        }
      }
			Modified = true;
		}

		/// <summary>
		/// Assigning a scale fixes it: fixedScale becomes true, the view is recentred and scaled by
		/// the value, and the zoom buttons are updated.
		/// </summary>
		public double ScoreScale
		{
			get
			{
				return displayScale;
			}
			set
			{
				displayScale = value;
				fixedScale = true;
				scoreView.Left = (Convert.ToInt32(scoreView.Width - scoreView.Width * displayScale) / 2);
				scoreView.BackColor = Color.White;
				scoreView.Scale((float)displayScale, (float)displayScale);

				UpdateZoomButtons();


				if (snapshotsShown)
					Program.MainWindow.PreviewWindow.Refresh();
			}
		}

		/// <summary>
		/// Sets the zoom button states. A fixed scale is judged at factor 1 and allows Zoom In only
		/// when the scale is not exactly 1; otherwise Zoom In stops above 1.01.
		/// </summary>
		public void UpdateZoomButtons()
		{
			double zoomer = displayScale;
			if (fixedScale)
			{
				zoomer = 1;
			}
      // Zoom Out is disabled when the view, at the chosen factor, would already be shorter than
      // the panel.
      if (scoreView.Height*zoomer<scrollablePanel.Height)
      {
        Program.MainWindow.EnableZoomOut(false);
      }
      else
      {
        Program.MainWindow.EnableZoomOut(true);
      }

			if (fixedScale)
			{
				if (displayScale == 1)
					Program.MainWindow.EnableZoomIn(false);
				else
					Program.MainWindow.EnableZoomIn(true);
			}
			else
			{
				// once the image is larger than the score window
				// disable the enlarge button
				if (zoomer > 1.01) 
				{
					// For example, a displayScale of 1.05 disables Zoom In and a displayScale of
					// 1.0 leaves it enabled.
					Program.MainWindow.EnableZoomIn(false);
				}
				else
				{
					Program.MainWindow.EnableZoomIn(true);
				}
			}


		}

		/// <summary>
		/// Same focus rule as InfoPanelFocus, applied when the mouse enters the form itself.
		/// </summary>
		private void OnFormMouseEnter(object sender, System.EventArgs e)
		{
			if (!Program.MainWindow.MusicFileRequested)
			{
				scrollablePanel.Focus();
			}
		}

		/// <summary>
		/// Showing snapshots also disables annotation on the main window; hiding them does not
		/// enable it again.
		/// </summary>
		public bool SnapshotsVisible
		{
			get {return snapshotsShown;}
			set 
			{ 
				snapshotsShown = value;
				if (snapshotsShown)
				{
					Program.MainWindow.EnableAnnotation(false);
				}
			}
		}

		public bool FixedScale
		{
			get {return fixedScale;}
			set {fixedScale = value;}
		}

		public ArrayList AutoScrollData
		{
			get { return scoreData.C16;}
		}

		public int StartingSnapshot
		{
			get { return scoreData.P16;}
			set { scoreData.P16 = value; }
		}

		/// <summary>
		/// Resets the player and then passes it the audio file and sections. A null audio file is
		/// not passed, and an empty section list is not passed.
		/// </summary>
		public void LoadSectionData(VMS.frmMusicPlayer mplayer)
		{
			mplayer.Reset();

			if (audioFile!=null)
			{
				mplayer.MediaFile = audioFile;
			}

			if (sections!=null && sections.Count > 0)
			{
				mplayer.Sections = sections;
			}
		}

		public string AudioFile
		{
			get { return audioFile;}
			set 
			{ 
				audioFile = value;
        Modified = true;
      }
		}

    public void SectionAdd(VMS.Section s)
    {
      sections.Add(s);
      Modified = true;
    }

    /// <summary>
    /// An index at or past the end is ignored, and the modified flag is then left unchanged.
    /// </summary>
    public void SectionRemove(int index)
    {
      if (index < sections.Count)
      {
        sections.RemoveAt(index);
        Modified = true;
      }
    }

    public void SectionNameChanged(int index, String name)
    {
      if (index < sections.Count)
      {
        ((Section)sections[index]).C37 = name;
        Modified = true;
      }
    }

    public Suite GetSuite()
    {
      return suite;
    }

    /// <summary>
    /// Stores the suite together with this score's index in it; DeletePage and InsertPage adjust
    /// the suite's A39 value by one.
    /// </summary>
    public void SetSuite(Suite s, int index)
    {
      suite = s;
      suiteIndex = index;
    }

    #region event handlers
		private void OnScorePaint(object sender, PaintEventArgs e)
		{
    }

		/// <summary>
		/// Writes the four tool flags, as their getters report them, to the console.
		/// </summary>
		private void LogToolState()
		{
			System.Console.WriteLine("PenEnabled = {0}", PenEnabled.ToString());
			System.Console.WriteLine("EraserEnabled = {0}", EraserEnabled.ToString());
			System.Console.WriteLine("TextEnabled = {0}", TextEnabled.ToString());
			System.Console.WriteLine("DropperEnabled = {0}", DropperEnabled.ToString());
		}

		/// <summary>
		/// In edit mode this clears the drawn points. It then either starts a drag of the active
		/// selection or, with the select tool, starts a new selection.
		/// </summary>
		private void OnPictureMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (editingEnabled)
			{
				drawnPoints.Clear();
				if (selectionActive)
				{
					// The grab point is kept relative to the selection's corner so the box moves
					// without jumping to the cursor.
					dragOffset.X = e.X - selection.Left;
					dragOffset.Y = e.Y - selection.Top;
				}
				else if (SelectEnabled)
				{
					// Both ends start at the press point and are stored in screen coordinates, not
					// view coordinates.
					selecting = true;

					Point ap1 = new Point(e.X, e.Y);
					
					Point ap2 = new Point(e.X, e.Y);

					// convert to screen coordinates
					selectionStart = scoreView.PointToScreen(ap1);
					selectionEnd = scoreView.PointToScreen(ap2);
				}
			}
		}

		/// <summary>
		/// Inverts each colour channel; for example, (255,200,0) becomes (0,55,255). Alpha is not
		/// carried over, so the result is opaque.
		/// </summary>
		Color InverseColor(Color target)
		{
			int r = 255-target.R;
			int g = 255-target.G;
			int b = 255-target.B;

			return Color.FromArgb(r, g, b);
		}
		private void OnPictureMouseLeave(object sender, System.EventArgs e)
		{

		}
    #endregion
		public string FilePath
		{
			get { return filePath;}
			set { filePath = value;}
		}

    public int MetronomeBeats
    {
      get { return metronomeBeats; }
      set { metronomeBeats = value; }
    }

    public int MetronomeTempo
    {
      get { return metronomeTempo; }
      set { metronomeTempo = value; }
    }

    public bool MetronomeHeard
    {
      get { return metronomeHeard; }
      set { metronomeHeard = value; }
    }

    public bool MetronomeSeen
    {
      get { return metronomeSeen; }
      set { metronomeSeen = value; }
    }

    public int MetronomeCountIn
    {
      get { return metronomeCountIn; }
      set { metronomeCountIn = value; }
    }

		public Image CurrentImage
		{
			get { return scoreView.Image; }
		}

		public bool PageFlag
		{
			get { return pageFlag;}
			set {pageFlag = value;}
		}

		public Color PenColor
		{
			get { return penColor; }
			set { penColor = value; }
		}

		public int PenWidth
		{
			get { return penWidth; }
			set { penWidth = value; }
		}

		public Font TextFont
		{
			get { return textFont; }
			set { textFont = value; }
		}

		/// <summary>
		/// editingEnabled is set before anything else because every tool getter tests it. Entering
		/// edit mode picks the cursor of the first enabled tool, in the order pen, select, text,
		/// dropper, eraser.
		/// </summary>
		public bool EditingEnabled
		{
			get { return editingEnabled; }
			set 
			{
				editingEnabled = value;
				if (editingEnabled)
				{
          Program.MainWindow.EnableZoomIn(true);
          Program.MainWindow.EnableZoomOut(true);
          Program.MainWindow.EnableNonAnnotationCommands(false);
					if (PenEnabled)
					{
						this.Cursor = penCursor;
					}
					else
					{
						if (SelectEnabled)
						{
							this.Cursor = Cursors.Cross;
						}
						else
						{
							if (TextEnabled)
							{
								this.Cursor = Cursors.IBeam;
							}
							else
							{
								if (DropperEnabled)
								{
									this.Cursor = dropperCursor;
								}
								else
								{
									if (EraserEnabled)
									{
										this.Cursor = eraserCursor;
									}
									else
									{
										// With no tool enabled, the pen is turned on, which also
										// sets the pen cursor.
										PenEnabled = true;
									}
								}
							}
						}
					}
				}
				else
				{
          this.Cursor = Cursors.Default;
					UpdateZoomButtons();
				  // Unless KeepDisplay is set, the view is rescaled to displayScale and the
				  // current page is displayed again, with its annotations.
				  if (!KeepDisplay)
					{
            scoreView.Scale((float)displayScale);
						DisplayThisPage(currentPage);
				  }
          Program.MainWindow.EnableNonAnnotationCommands(true);
          selectionActive = false;
				}
			}
		}

		/// <summary>
		/// Setting any tool true turns the other four off. Setting one false only clears its flag,
		/// so these setters call each other without looping.
		/// </summary>
		public bool PenEnabled
		{
			get { return editingEnabled && penEnabled; }
			set 
			{
				// The raw flag is stored even outside edit mode; the getter still returns false
				// until editing is enabled.
				penEnabled = value;
				if (penEnabled)
				{
					scoreView.Refresh();
					selectionActive = false;
					DropperEnabled = false;
					EraserEnabled = false;
					TextEnabled = false;
					SelectEnabled = false;
					this.Cursor = penCursor;
				}
			}
		}

		public bool SelectEnabled
		{
			get { return editingEnabled && selectEnabled; }
			set 
			{
				selectEnabled = value;
				if (selectEnabled)
				{
					scoreView.Refresh();
					selectionActive = false;
					PenEnabled = false;
					DropperEnabled = false;
					EraserEnabled = false;
					TextEnabled = false;
					this.Cursor = Cursors.Cross;
				}
			}
		}

		public bool DropperEnabled
		{
			get { return editingEnabled && dropperEnabled; }
			set 
			{
				dropperEnabled = value;
				if (dropperEnabled)
				{
					scoreView.Refresh();
					selectionActive = false;
					PenEnabled = false;
					EraserEnabled = false;
					TextEnabled = false;
					SelectEnabled = false;
					this.Cursor = dropperCursor;
				}
			}
		}

		public bool EraserEnabled
		{
			get { return editingEnabled && eraserEnabled; }
			set 
			{
				eraserEnabled = value;
				if (eraserEnabled)
				{
					scoreView.Refresh();
					selectionActive = false;
					PenEnabled = false;
					DropperEnabled = false;
					TextEnabled = false;
					SelectEnabled = false;
					this.Cursor = eraserCursor;
				}
			}
		}

		public bool TextEnabled
		{
			get { return editingEnabled && textEnabled; }
			set 
			{
				textEnabled = value;
				if (textEnabled)
				{
					scoreView.Refresh();
					selectionActive = false;
					PenEnabled = false;
					DropperEnabled = false;
					EraserEnabled = false;
					SelectEnabled = false;
					this.Cursor = Cursors.IBeam;
				}
			}
		}

		/// <summary>
		/// Any active edit selection is dropped whenever the view is resized.
		/// </summary>
		private void Score_Resize(object sender, System.EventArgs e)
		{
			if (editingEnabled && selectionActive)
			{
				scoreView.Refresh();
				selectionActive = false;
			}
		}

		public bool KeepDisplay
		{
			get { return keepDisplay;}
			set { keepDisplay = value;}
		}

		public int DisplayedPage
		{
			get { return displayedPage;}
			set { displayedPage = value;}
		}

		public bool HideAnnotations
		{
			get { return hideAnnotations;}
			set { hideAnnotations = value;}
		}
    
		/// <summary>
		/// Only values 0 through 30 inclusive are stored; any other value throws and leaves Q16 and
		/// Modified unchanged.
		/// </summary>
		public int ScrollSpeed
		{
			get { return scoreData.Q16;}
			set
			{
				if (value >= 0 && value <= 30)
				{
					scoreData.Q16 = value;
					Modified = true;
				}
				else
				{
					throw new Exception("Invalid scroll speed value.");
				}
			}
		}

		/// <summary>
		/// Reads and writes E16 directly, without setting Modified and without updating the preview
		/// window.
		/// </summary>
		public int StartIndex
		{
			get { return scoreData.E16; }
			set { scoreData.E16 = value; }
		}

	}
}
