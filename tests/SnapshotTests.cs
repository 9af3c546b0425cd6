/*
 * Tests snapshots: taking, editing, navigating, inserting, deleting, undoing and the start
 * snapshot, plus how they follow pages and tabs. Each test resets the shared main window and uses
 * Open to write and load a version 1.3 score with given snapshots and timings. The tests then
 * drive it by key events sent straight to the score's OnKeyUp handler, by menus and by toolbar
 * events. Results are read from the score and from the preview panel's private list, which shows
 * pages or, in edit mode, snapshots.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace VMS.Tests
{
	public class SnapshotTests
	{
		static MainForm M { get { return Ui.Main; } }
		static ScoreForm S { get { return Ui.Run(() => M.SelectedScore); } }
		static PreviewPanel P { get { return M.PreviewWindow; } }
		/// <summary>
		/// Outside edit mode items read "Page n"; in edit mode "Snapshot n (page m)", where m is
		/// the page index plus one.
		/// </summary>
		static ListView List { get { return Ui.Field<ListView>(P, "list"); } }

		// Writes a version 1.3 score file (pages, snapshots as page/position pairs, timings) and opens it.
		static string Open(string name, int pages, int[] snaps, params uint[] timings)
		{
			// A fresh folder per call, so scores from earlier tests never share files.
			string dir = Path.Combine(Ui.Temp, "snap" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(dir, name));
			ArrayList l = new ArrayList { "1.3", pages.ToString() };
			for(int i = 0; i < pages; i++)
				l.Add(Ui.Image(Path.Combine(dir, name, "p" + i + ".png"), 400, 1600));
			// Snapshots come as a flat list of pairs: {0, 0, 1, -300} writes a count of 2 and then
			// the four values.
			l.Add((snaps.Length / 2).ToString());
			foreach(int v in snaps)
				l.Add(v.ToString());
			// The second line is "0" when timings are given and "-1" when there are none; the
			// timing count follows.
			l.AddRange(new string[] { "0", timings.Length > 0 ? "0" : "-1", timings.Length.ToString() });
			foreach(uint t in timings)
				l.Add(t.ToString());
			// The five zeros sit where the metronome values go, followed by an empty audio path
			// and "1".
			l.AddRange(new string[] { "0", "0", "0", "0", "0", "", "1" });
			string file = Path.Combine(dir, name + ".vms");
			File.WriteAllLines(file, (string[])l.ToArray(typeof(string)));
			Ui.Call(M, "LoadScore", file);
			return file;
		}

		static void Press(ScoreForm s, Keys k)
		{
			// The overload taking (object, KeyEventArgs) is chosen by its parameter types, since
			// Control's own OnKeyUp takes one argument. Callers run this on the UI thread: Key
			// does so through Ui.Run, and tests expecting a message box use Ui.Start.
			typeof(ScoreForm).GetMethod("OnKeyUp", BindingFlags.NonPublic | BindingFlags.Instance, null, new Type[] { typeof(object), typeof(KeyEventArgs) }, null).Invoke(s, new object[] { s, new KeyEventArgs(k) });
		}

		static void Key(Keys k) { ScoreForm s = S; Ui.Run(() => Press(s, k)); }

		// A key on the page's scrollable panel, which has the focus once the mouse comes over the page.
		static void PanelKey(Keys k)
		{
			Panel panel = Ui.Field<Panel>(S, "scrollablePanel");
			// Raising the panel's key-up event reaches any handler the score has attached to that
			// panel.
			Ui.Run(() => typeof(Control).GetMethod("OnKeyUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(panel, new object[] { new KeyEventArgs(k) }));
		}

		static void Tool(string name, bool toggle)
		{
			ToolBarButton b = Ui.Field<ToolBarButton>(M, name);
			// A toggle button is flipped before the click event, so the handler sees the new
			// pushed state.
			Ui.Run(() => { if(toggle) b.Pushed = !b.Pushed; });
			Ui.Call(M, "OnToolBarButtonClick", b.Parent, new ToolBarButtonClickEventArgs(b));
		}

		static bool On(params string[] menu) { return Ui.Run(() => Ui.FindMenu(menu).Enabled); }
		static int Count { get { return Ui.Run(() => S.SnapshotCount()); } }
		static int Selected { get { return Ui.Run(() => P.SelectedSnapshot()); } }

		[Fact]
		public void TakeSnapshotBySpaceMenuAndToolbar()
		{
			Ui.Reset();
			Open("take", 1, new int[0]);
			// Scrolled so the snapshots taken next record a position below the top.
			Ui.Run(() => S.ScrollTo(-200));
			PanelKey(Keys.Space);
			Ui.Menu("Edit", "Take Snapshot");
			Tool("toolBarSnapshot", false);
			// Space, menu and toolbar each added one snapshot to an empty score.
			Assert.Equal(3, Count);
			Assert.True(Ui.Run(() => S.GetScrollData(0).B15 < -100));
			Assert.True(Ui.Run(() => S.Modified));
			Assert.True(On("Edit", "Clear Last") && On("Edit", "Edit Snapshots"));
		}

		[Fact]
		public void ASnapshotPlaysTheRowsTheEditorShowedAtItsTop()
		{
			Ui.Reset();
			Open("rows", 1, new int[0]);
			ScoreForm s = S;
			double shown = Ui.Run(() =>
			{
				Panel panel = Ui.Field<Panel>(s, "scrollablePanel");
				panel.AutoScrollPosition = new System.Drawing.Point(0, 500);
				// The row at the top of the view: the 500-pixel scroll offset converted to image
				// rows by the ratio of image height to view height.
				return -panel.AutoScrollPosition.Y * (double)s.CurrentImage.Height / Ui.Field<Control>(s, "scoreView").Height;
			});
			Ui.Run(() => s.TakeSnapshot());
			PlayForm f = PlayTests.Play("Manual Scroll");
			double played = Ui.Run(() =>
			{
				f.Close();
				// The play window's shown offset converted back to image rows through the image
				// width over the window width times the zoom scale. The window is closed first,
				// then its field is read.
				return -Ui.Field<float>(f, "shownY") * s.CurrentImage.Width / (f.ClientSize.Width * s.ScoreScale);
			});
			// The two rows agree within 3%.
			Assert.InRange(played / shown, 0.97, 1.03);
		}

		[Fact]
		public void EditSnapshotsByF2MenuAndToolbar()
		{
			Ui.Reset();
			// Two pages, with snapshots at page 0, position 0 and page 1, position -300.
			Open("edit", 2, new int[] { 0, 0, 1, -300 });
			Key(Keys.F2);
			Assert.True(Ui.Run(() => P.IsSnapshotMode() && Ui.FindMenu("Edit", "Edit Snapshots").Checked && List.Items.Count == 2));
			Assert.Equal("Snapshot 2 (page 2)", Ui.Run(() => List.Items[1].Text));
			// The first snapshot is selected on entering edit mode, so only Next is enabled.
			Assert.True(On("Edit", "Next") && !On("Edit", "Previous"));
			Ui.Menu("Edit", "Edit Snapshots");
			Assert.False(Ui.Run(() => P.IsSnapshotMode() || S.SnapshotsVisible) || On("Edit", "Next"));
			// Leaving edit mode puts page entries back in the list and hides the snapshots.
			Assert.Equal("Page 2", Ui.Run(() => List.Items[1].Text));
			Tool("toolBarEditSnapshots", true);
			Assert.True(Ui.Run(() => P.IsSnapshotMode() && S.SnapshotsVisible));
		}

		[Fact]
		public void NextAndPreviousShowTheSnapshot()
		{
			Ui.Reset();
			Open("nav", 2, new int[] { 0, 0, 1, -400, 1, -800 });
			Key(Keys.F2);
			// Selecting snapshot 1 also shows its page.
			Key(Keys.Next);
			Assert.Equal(1, Selected);
			Assert.Equal(1, Ui.Field<int>(S, "displayedPage"));
			Assert.True(On("Edit", "Next") && On("Edit", "Previous") && On("Edit", "Delete"));
			Key(Keys.Next);
			Key(Keys.Next);
			// Next stops at the last snapshot and is then disabled.
			Assert.Equal(2, Selected);
			Assert.False(On("Edit", "Next"));
			Key(Keys.Prior);
			Ui.Menu("Edit", "Previous");
			Assert.Equal(0, Selected);
			Assert.Equal(0, Ui.Field<int>(S, "displayedPage"));
			// In edit mode Space replaces the selected snapshot instead of adding one, so the
			// count stays 3.
			Key(Keys.Space);
			Assert.Equal(3, Count);
		}

		[Fact]
		public void InsertAboveAndBelowWarnAboutTimings()
		{
			Ui.Reset();
			Open("ins", 1, new int[] { 0, 0, 0, -300 }, 10, 20);
			ScoreForm s = S;
			Key(Keys.F2);
			Task t = Ui.Start(() => Press(s, Keys.F11));
			// Answering No leaves the snapshots as they were.
			Assert.Contains("invalidate your auto-scroll timings", Ui.Answer("No"));
			Ui.Wait(t);
			Assert.Equal(2, Count);
			t = Ui.Start(() => Press(s, Keys.F12));
			Ui.Answer("Yes");
			Ui.Wait(t);
			Assert.Equal(3, Count);
			// The snapshot added with Yes is selected at index 1, after the one that was selected.
			Assert.Equal(1, Selected);
			Assert.Equal(3, Ui.Run(() => List.Items.Count));
		}

		[Fact]
		public void DeleteMendsTimingsAndStart()
		{
			Ui.Reset();
			Open("del", 1, new int[] { 0, 0, 0, -200, 0, -400 }, 10, 20, 30);
			Key(Keys.F2);
			Key(Keys.Next);
			Key(Keys.Next);
			// Enter marks snapshot 2 as the start.
			Key(Keys.Enter);
			Key(Keys.Prior);
			Key(Keys.Delete);
			Assert.Equal(2, Count);
			// Deleting snapshot 1 moves the start from index 2 to 1 and drops the first timing,
			// leaving 20 and 30.
			Assert.Equal(1, Ui.Run(() => P.GetStartSnapshot()));
			Assert.Equal(new uint[] { 20, 30 }, Ui.Run(() => (uint[])S.AutoScrollData.ToArray(typeof(uint))));
			Key(Keys.Delete);
			Key(Keys.Delete);
			Assert.Equal(0, Count);
			// Deleting the last snapshot leaves edit mode and disables the snapshot menus.
			Assert.False(Ui.Run(() => P.IsSnapshotMode()) || On("Edit", "Edit Snapshots") || On("Edit", "Delete"));
		}

		[Fact]
		public void ClearLastSnapshot()
		{
			Ui.Reset();
			Open("undo", 1, new int[] { 0, 0 });
			ScoreForm s = S;
			// Outside edit mode Space adds snapshots, giving 3 before the undo.
			Key(Keys.Space);
			Key(Keys.Space);
			Task t = Ui.Start(() => Press(s, Keys.Z | Keys.Control));
			Assert.Equal("Last snapshot deleted", Ui.Answer("OK"));
			Ui.Wait(t);
			Assert.Equal(2, Count);
			// a snapshot replaced in edit mode comes back
			Key(Keys.F2);
			Ui.Run(() => s.ScrollTo(-200));
			Key(Keys.Space);
			Assert.True(Ui.Run(() => s.GetScrollData(0).B15 < -100));
			t = Ui.Start(() => Press(s, Keys.Z | Keys.Control));
			Assert.Equal("Last snapshot restored", Ui.Answer("OK"));
			Ui.Wait(t);
			Assert.Equal(0, Ui.Run(() => s.GetScrollData(0).B15));
			// a deleted snapshot takes its undo with it, not the snapshot of the file
			Key(Keys.Next);
			Key(Keys.Delete);
			t = Ui.Start(() => Press(s, Keys.Z | Keys.Control));
			// Nothing is left to undo, so no message box appears and the task ends by itself.
			Assert.True(t.Wait(3000));
			Assert.Equal(1, Count);
		}

		[Fact]
		public void AutoScrollByF6LeavesSnapshotEditMode()
		{
			Ui.Reset();
			Open("f6", 1, new int[] { 0, 0 }, 10);
			Key(Keys.F2);
			Key(Keys.F6);
			// The play window opened by F6 is closed so later keys reach the score.
			Ui.Run(() => { foreach(Form f in new ArrayList(Application.OpenForms)) if(f is PlayForm) f.Close(); });
			Key(Keys.Space);
			// Space added a snapshot instead of replacing one, so edit mode was left.
			Assert.Equal(2, Count);
		}

		[Fact]
		public void SnapshotsAndAnnotationsFollowMovedAndDeletedPages()
		{
			Ui.Reset();
			Open("move", 2, new int[] { 0, 0, 1, -300 });
			ScoreForm s = S;
			// Annotations are read from the score data's private field so the object for each page
			// can be compared by identity.
			Annotation.PageAnnotationList notes = Ui.Field<ScoreData>(s, "scoreData").O16;
			Annotation.PageAnnotation second = Ui.Run(() => notes.Get(1));
			Ui.Run(() => s.MovePage(2, 0));
			Assert.Same(second, Ui.Run(() => notes.Get(0)));
			// The snapshots' page values swap from 0 and 1 to 1 and 0 as the pages move.
			Assert.Equal(new[] { 1, 0 }, Ui.Run(() => new[] { s.GetScrollData(0).A15, s.GetScrollData(1).A15 }));
			Ui.Run(() => s.DeletePage(((Page)s.GetFilesList()[0]).GetPath()));
			Assert.Equal(1, Count);
			// Deleting the page now first removes its snapshot; the remaining one is at 0, 0.
			Assert.Equal(new[] { 0, 0 }, Ui.Run(() => new[] { s.GetScrollData(0).A15, s.GetScrollData(0).B15 }));
		}

		[Fact]
		public void ClearAllSnapshotsLeavesEditMode()
		{
			Ui.Reset();
			Open("clear", 1, new int[] { 0, 0, 0, -100 });
			Key(Keys.Space);
			Key(Keys.F2);
			Task t = Ui.Start(() => Ui.FindMenu("Edit", "Clear All").PerformClick());
			Assert.Equal("Are you sure?", Ui.Answer("Yes"));
			Ui.Wait(t);
			Assert.Equal(0, Count);
			// nothing is left to undo
			Key(Keys.Z | Keys.Control);
			Assert.False(Ui.Run(() => P.IsSnapshotMode() || Ui.FindMenu("Edit", "Edit Snapshots").Checked));
			Assert.Equal("Page 1", Ui.Run(() => List.Items[0].Text));
		}

		[Fact]
		public void StartPositionSurvivesSaveAndOpen()
		{
			Ui.Reset();
			string file = Open("keep", 2, new int[] { 0, 0, 1, -300 });
			Key(Keys.F2);
			Key(Keys.Next);
			Key(Keys.Enter);
			// Enter on the selected second snapshot marks it as start, shown by "- start" on its
			// list item, and marks the score changed.
			Assert.True(Ui.Run(() => P.GetStartSnapshot() == 1 && S.Modified && List.Items[1].Text.EndsWith("- start")));
			Ui.Menu("File", "Save Score");
			Ui.Reset();
			Ui.Call(M, "LoadScore", file);
			Assert.Equal(1, Ui.Run(() => P.GetStartSnapshot()));
			Assert.Equal(2, Count);
			Assert.Equal(-300, Ui.Run(() => S.GetScrollData(1).B15));
			Key(Keys.F2);
			Ui.Menu("Edit", "Set Start");
			// Set Start in edit mode uses the selected snapshot, which is the first after F2.
			Assert.Equal(0, Ui.Run(() => P.GetStartSnapshot()));
		}

		[Fact]
		public void ChoosingAPageShowsIt()
		{
			Ui.Reset();
			Open("pages", 2, new int[0]);
			Assert.Equal(0, Ui.Run(() => List.SelectedIndices[0]));
			Ui.Run(() => List.Items[1].Selected = true);
			// Selecting a page entry in the list displays that page in the score.
			Assert.Equal(1, Ui.Field<int>(S, "displayedPage"));
		}

		[Fact]
		public void SwitchingTabsShowsTheOtherScore()
		{
			Ui.Reset();
			Open("first", 1, new int[] { 0, 0 });
			Key(Keys.F2);
			Open("second", 1, new int[0]);
			// The newly opened score has no edit mode of its own.
			Assert.False(Ui.Run(() => P.IsSnapshotMode()));
			Ui.Run(() => M.ScoreDisplayControl.SelectedIndex = 0);
			Assert.Equal("first", Ui.Field<string>(M, "currentScoreName"));
			// Returning to the first tab restores its edit mode and snapshot list.
			Assert.True(Ui.Run(() => P.IsSnapshotMode() && List.Items[0].Text.StartsWith("Snapshot 1")));
			// Closing the selected first tab shows the score that takes its place.
			Ui.Run(() => S.Modified = false);
			Ui.Menu("File", "Close Score");
			Assert.Equal("second", Ui.Field<string>(M, "currentScoreName"));
			Assert.True(Ui.Run(() => M.ScoreDisplayControl.TabPages[0].Visible && !P.IsSnapshotMode() && List.Items[0].Text == "Page 1"));
			Ui.Reset();
			// With no score open the list is empty.
			Assert.Equal(0, Ui.Run(() => List.Items.Count));
		}
	}
}
