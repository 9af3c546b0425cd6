/*
 * Shows large thumbnails in a ListView that switches between two lists: the pages of the selected
 * score, whose images SetPages builds, and that score's snapshots, each labelled with its page and
 * the start one marked. Selecting an item, whether the user clicks it or Next, Previous or Delete
 * chooses it, moves the score to that page or snapshot and updates the main window's snapshot
 * buttons. The start snapshot of each score is kept here in a table keyed by the score object.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace VMS
{
	/// <summary>
	/// The Preview window: thumbnails of the selected score's pages, or, in snapshot edit mode,
	/// the score's snapshots. Choosing an item shows that page, or that snapshot, in the score.
	/// </summary>
	public class PreviewPanel : UserControl
	{
		private ListView list;
		private ImageList thumbnails;
		private ArrayList pages;
		private bool snapshotMode;
		private int selected;
		/// <summary>
		/// Set while the code itself changes the selection, so OnChoose ignores the events that
		/// change raises.
		/// </summary>
		private bool marking;
		// start snapshot of each open score
		private Hashtable starts;

		public PreviewPanel()
		{
			pages = new ArrayList();
			starts = new Hashtable();
			thumbnails = new ImageList();
			thumbnails.ColorDepth = ColorDepth.Depth24Bit;
			thumbnails.ImageSize = new Size(96, 128);
			list = new ListView();
			list.Dock = DockStyle.Fill;
			list.View = View.LargeIcon;
			list.MultiSelect = false;
			list.HideSelection = false;
			list.LargeImageList = thumbnails;
			list.SelectedIndexChanged += new EventHandler(OnChoose);
			Controls.Add(list);
		}

		// The pages of the selected score: makes their thumbnails.
		public void SetPages(ArrayList pageList)
		{
			pages = pageList;
			thumbnails.Images.Clear();
			foreach(Page page in pages)
				thumbnails.Images.Add(page.GetImage());
		}

		public void ClearList()
		{
			list.Items.Clear();
		}

		// Shows the pages, or the snapshots in snapshot edit mode.
		public void ShowItems()
		{
			list.BeginUpdate();
			list.Items.Clear();
			if(snapshotMode)
			{
				ScoreForm score = Program.MainWindow.SelectedScore;
				for(int i = 0; i < score.SnapshotCount(); i++)
				{
					int page = score.GetScrollData(i).A15;
					string text = "Snapshot " + (i + 1) + " (page " + (page + 1) + ")";
					// Each snapshot's icon is the thumbnail of its page, so the image index is the
					// page, not i.
					list.Items.Add(i == GetStartSnapshot() ? text + " - start" : text, page);
				}
			}
			else
			{
				for(int i = 0; i < pages.Count; i++)
					list.Items.Add("Page " + (i + 1), i);
			}
			list.EndUpdate();
		}

		public void SelectPage(int i)
		{
			if(!snapshotMode)
				Mark(i);
		}

		public void EnableList(bool enable)
		{
			list.Enabled = enable;
		}

		public void SetSnapshotMode(bool on)
		{
			snapshotMode = on;
			ShowItems();
			// With no snapshots, or when leaving the mode, the snapshot commands are all turned
			// off.
			if(on && list.Items.Count > 0)
			{
				Choose(0, true);
			}
			else
			{
				MainForm main = Program.MainWindow;
				main.EnablePreviousSnapshot(false);
				main.EnableNextSnapshot(false);
				main.EnableDeleteSnapshot(false);
				main.EnableSetStartPosition(false);
			}
		}

		public bool IsSnapshotMode()
		{
			return snapshotMode;
		}

		public int SelectedSnapshot()
		{
			return selected;
		}

		public int GetStartSnapshot()
		{
			object start = Program.MainWindow.SelectedScore == null ? null : starts[Program.MainWindow.SelectedScore];
			// A score with no entry yet, or no selected score at all, reports snapshot 0.
			return start == null ? 0 : (int)start;
		}

		public void SetStartSnapshot(int i)
		{
			starts[Program.MainWindow.SelectedScore] = i;
		}

		public void NextSnapshot()
		{
			if(snapshotMode && selected < list.Items.Count - 1)
				Choose(selected + 1, true);
		}

		public void PreviousSnapshot()
		{
			if(snapshotMode && selected > 0)
				Choose(selected - 1, true);
		}

		public void MarkStartSnapshot()
		{
			if(!snapshotMode)
				return;
			SetStartSnapshot(selected);
			Program.MainWindow.SelectedScore.Modified = true;
			// The overridden Refresh rebuilds the list, which moves the " - start" label to the
			// new start.
			Refresh();
		}

		public void DeleteSelectedSnapshot()
		{
			if(!snapshotMode)
				return;
			MainForm main = Program.MainWindow;
			ScoreForm score = main.SelectedScore;
			int start = GetStartSnapshot();
			score.DeleteSnapshot(selected);
			int count = score.SnapshotCount();
			// Keeps the start on the same snapshot after the removal. Example: with start 2,
			// deleting 1 shifts the old snapshot 2 down to 1, so the start becomes 1. Deleting the
			// last snapshot while it is the start (start 2, count now 2) also moves it back by
			// one.
			if(selected < start || start >= count)
				SetStartSnapshot(Math.Max(0, start - 1));
			// When the last snapshot is gone, the panel leaves snapshot mode and the score stops
			// showing snapshots.
			if(count == 0)
			{
				SetSnapshotMode(false);
				main.PushEditSnapshots(false);
				score.SnapshotsVisible = false;
				main.UpdateMenus();
			}
			else
			{
				main.UpdateMenus();
				ShowItems();
				// Selects the snapshot that moved into the deleted one's place, or the new last
				// one.
				Choose(Math.Min(selected, count - 1), true);
			}
		}

		// Redraws the list of snapshots, keeping the selected one.
		public override void Refresh()
		{
			if(snapshotMode)
			{
				ShowItems();
				if(list.Items.Count > 0)
					Choose(Math.Min(selected, list.Items.Count - 1), false);
			}
			base.Refresh();
		}

		private void Mark(int i)
		{
			// Both clearing and setting Selected raise SelectedIndexChanged, and the flag makes
			// OnChoose skip those events.
			marking = true;
			list.SelectedIndices.Clear();
			if(i >= 0 && i < list.Items.Count)
			{
				list.Items[i].Selected = true;
				list.EnsureVisible(i);
			}
			marking = false;
		}

		// Selects snapshot i, sets the menu and toolbar states and, if asked, shows it in the score.
		private void Choose(int i, bool show)
		{
			selected = i;
			Mark(i);
			MainForm main = Program.MainWindow;
			main.EnablePreviousSnapshot(i > 0);
			main.EnableNextSnapshot(i < list.Items.Count - 1);
			main.EnableDeleteSnapshot(true);
			main.EnableSetStartPosition(true);
			if(show)
			{
				// Shows the page given by A15, then scrolls within it to B15.
				ScrollData sd = main.SelectedScore.GetScrollData(i);
				main.SelectedScore.DisplayThisPage(sd.A15);
				main.SelectedScore.ScrollTo(sd.B15);
			}
		}

		private void OnChoose(object sender, EventArgs e)
		{
			// Also skips the event raised while the selection is briefly empty between a deselect
			// and a new select.
			if(marking || list.SelectedIndices.Count == 0 || Program.MainWindow.SelectedScore == null)
				return;
			int i = list.SelectedIndices[0];
			if(snapshotMode)
				Choose(i, true);
			else
				Program.MainWindow.SelectedScore.DisplayThisPage(i);
		}
	}
}
