/*
 * Builds a fixed dialog that edits a list of score paths with Add, Remove, Up and Down buttons and
 * writes the list, one path per line, to a chosen .sui file. Every change goes to the list first,
 * and then Fill rebuilds the ListBox from it and reselects an item. Saving closes the dialog with
 * OK, and Close leaves with Cancel.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace VMS
{
	/// <summary>
	/// Suite editor: chooses and orders the suite's scores and saves them as a .sui file.
	/// </summary>
	public class SuiteEditor : Form
	{
		private ListBox list;
		private OpenFileDialog openDialog;
		private SaveFileDialog saveDialog;
		private ArrayList files = new ArrayList();

		public SuiteEditor()
		{
			list = new ListBox();
			list.HorizontalScrollbar = true;
			list.SetBounds(12, 12, 360, 200);
			openDialog = new OpenFileDialog();
			openDialog.Filter = "Scores (*.vms)|*.vms";
			openDialog.Multiselect = true;
			openDialog.Title = "Add Scores";
			saveDialog = new SaveFileDialog();
			saveDialog.Filter = "Suites (*.sui)|*.sui";
			saveDialog.DefaultExt = "sui";
			saveDialog.Title = "Save Suite";
			this.Controls.Add(list);
			AddButton("Add ...", 12, new EventHandler(OnAdd));
			AddButton("Remove", 42, new EventHandler(OnRemove));
			AddButton("Up", 72, new EventHandler(OnUp));
			AddButton("Down", 102, new EventHandler(OnDown));
			AddButton("Save ...", 159, new EventHandler(OnSave));
			Button close = AddButton("Close", 189, null);
			close.DialogResult = DialogResult.Cancel;
			this.CancelButton = close;
			this.ClientSize = new Size(470, 224);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "New Suite";
		}

		private Button AddButton(string text, int top, EventHandler click)
		{
			Button b = new Button();
			b.Text = text;
			b.SetBounds(383, top, 75, 23);
			if(click != null)
				b.Click += click;
			Controls.Add(b);
			return b;
		}

		// Edits this suite's list of score files.
		public void EditSuite(Suite suite)
		{
			// Uses the suite's own list, not a copy, so every change made here reaches the suite
			// at once, whether or not it is saved.
			files = suite.GetScoreFiles();
			Fill(0);
		}

		private void Fill(int select)
		{
			list.Items.Clear();
			foreach(string file in files)
				list.Items.Add(file);
			if(select >= 0 && select < list.Items.Count)
				list.SelectedIndex = select;
		}

		private void OnAdd(object sender, EventArgs e)
		{
			if(openDialog.ShowDialog(this) == DialogResult.OK)
			{
				// Several files can be picked at once. They go to the end of the list, and the
				// last one added is selected.
				files.AddRange(openDialog.FileNames);
				Fill(files.Count - 1);
			}
		}

		private void OnRemove(object sender, EventArgs e)
		{
			int i = list.SelectedIndex;
			if(i >= 0)
			{
				files.RemoveAt(i);
				// Selects the item now in the removed one's place, or the new last item. An
				// emptied list gives -1, and then nothing is selected.
				Fill(Math.Min(i, files.Count - 1));
			}
		}

		private void OnUp(object sender, EventArgs e)
		{
			Swap(list.SelectedIndex, list.SelectedIndex - 1);
		}

		private void OnDown(object sender, EventArgs e)
		{
			Swap(list.SelectedIndex, list.SelectedIndex + 1);
		}

		private void Swap(int i, int j)
		{
			// Checks both indexes: with nothing selected i is -1, and moving the first item up or
			// the last item down puts j outside the list.
			if(i >= 0 && j >= 0 && j < files.Count)
			{
				object file = files[i];
				files[i] = files[j];
				files[j] = file;
				Fill(j);
			}
		}

		private void OnSave(object sender, EventArgs e)
		{
			if(saveDialog.ShowDialog(this) == DialogResult.OK)
			{
				File.WriteAllLines(saveDialog.FileName, (string[])files.ToArray(typeof(string)));
				// Setting DialogResult closes the modal dialog with OK.
				DialogResult = DialogResult.OK;
			}
		}
	}
}
