using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace VMS
{
	public partial class MainForm
	{
		// The tab control's SelectionChanged: the Preview and the menus follow the selected score.
		private void OnTabSelectionChanged(object sender, EventArgs e)
		{
			// No score is selected when the last one closes, nor while a tab is added before its
			// score is in scores.
			ScoreForm score = _filler.SelectedIndex >= 0 && _filler.SelectedIndex < scores.Count ? SelectedScore : null;
			// A score left in snapshot edit mode shows its snapshots again; play moving on through
			// a suite (switchingScore) turns edit mode off.
			bool edit = score != null && score.SnapshotsVisible && !switchingScore;
			previewWindow.ClearList();
			previewWindow.SetPages(score == null ? new ArrayList() : score.GetFilesList());
			previewWindow.SetSnapshotMode(edit);
			PushEditSnapshots(edit);
			previewWindow.SelectPage(0);
			if(score == null)
				return;
			score.SnapshotsVisible = edit;
			currentFolder = score.RootFolder;
			currentScoreName = score.ScoreName;
			UpdateMenus();
		}
	}
}
