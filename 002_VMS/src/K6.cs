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
	public class K6 : UserControl
	{
		private ListView list;
		private ImageList thumbnails;
		private ArrayList pages;
		private bool snapshotMode;
		private int selected;
		private bool choosing;
		// start snapshot of each open score
		private Hashtable starts;

		public K6()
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
		public void C11(ArrayList pageList)
		{
			pages = pageList;
			thumbnails.Images.Clear();
			foreach(h6 page in pages)
				thumbnails.Images.Add(page.H36());
		}

		public void D11()
		{
			list.Items.Clear();
		}

		// Shows the pages, or the snapshots in snapshot edit mode.
		public void E11()
		{
			list.BeginUpdate();
			list.Items.Clear();
			if(snapshotMode)
			{
				O6 score = A0.A0.h.C24;
				for(int i = 0; i < score.SnapshotCount(); i++)
				{
					int page = score.GetScrollData(i).A15;
					string text = "Snapshot " + (i + 1) + " (page " + (page + 1) + ")";
					list.Items.Add(i == b11() ? text + " - start" : text, page);
				}
			}
			else
			{
				for(int i = 0; i < pages.Count; i++)
					list.Items.Add("Page " + (i + 1), i);
			}
			list.EndUpdate();
		}

		public void K11(int i)
		{
			if(!snapshotMode)
				Mark(i);
		}

		public void R11(bool enable)
		{
			list.Enabled = enable;
		}

		public void S11(bool on)
		{
			snapshotMode = on;
			E11();
			if(on && list.Items.Count > 0)
			{
				Choose(0, true);
			}
			else
			{
				V6 main = A0.A0.h;
				main.a121b24(false);
				main.a122b24(false);
				main.a123b24(false);
				main.a124b24(false);
			}
		}

		public bool T11()
		{
			return snapshotMode;
		}

		public int a11()
		{
			return selected;
		}

		public int b11()
		{
			object start = A0.A0.h.C24 == null ? null : starts[A0.A0.h.C24];
			return start == null ? 0 : (int)start;
		}

		public void c11(int i)
		{
			starts[A0.A0.h.C24] = i;
		}

		public void W11()
		{
			if(snapshotMode && selected < list.Items.Count - 1)
				Choose(selected + 1, true);
		}

		public void X11()
		{
			if(snapshotMode && selected > 0)
				Choose(selected - 1, true);
		}

		public void Y11()
		{
			if(!snapshotMode)
				return;
			c11(selected);
			A0.A0.h.C24.Modified = true;
			Refresh();
		}

		public void d11()
		{
			if(!snapshotMode)
				return;
			V6 main = A0.A0.h;
			O6 score = main.C24;
			int start = b11();
			score.DeleteSnapshot(selected);
			int count = score.SnapshotCount();
			if(selected < start || start >= count)
				c11(Math.Max(0, start - 1));
			if(count == 0)
			{
				S11(false);
				main.a125b24(false);
				score.SnapshotsVisible = false;
				main.R24();
			}
			else
			{
				main.R24();
				E11();
				Choose(Math.Min(selected, count - 1), true);
			}
		}

		// Redraws the list of snapshots, keeping the selected one.
		public override void Refresh()
		{
			if(snapshotMode)
			{
				E11();
				if(list.Items.Count > 0)
					Choose(Math.Min(selected, list.Items.Count - 1), false);
			}
			base.Refresh();
		}

		private void Mark(int i)
		{
			choosing = true;
			list.SelectedIndices.Clear();
			if(i >= 0 && i < list.Items.Count)
			{
				list.Items[i].Selected = true;
				list.EnsureVisible(i);
			}
			choosing = false;
		}

		// Selects snapshot i, sets the menu and toolbar states and, if asked, shows it in the score.
		private void Choose(int i, bool show)
		{
			selected = i;
			Mark(i);
			V6 main = A0.A0.h;
			main.a121b24(i > 0);
			main.a122b24(i < list.Items.Count - 1);
			main.a123b24(true);
			main.a124b24(true);
			if(show)
			{
				ScrollData sd = main.C24.GetScrollData(i);
				main.C24.DisplayThisPage(sd.A15);
				main.C24.ScrollTo(sd.B15);
			}
		}

		private void OnChoose(object sender, EventArgs e)
		{
			if(choosing || list.SelectedIndices.Count == 0 || A0.A0.h.C24 == null)
				return;
			int i = list.SelectedIndices[0];
			if(snapshotMode)
				Choose(i, true);
			else
				A0.A0.h.C24.DisplayThisPage(i);
		}
	}
}
