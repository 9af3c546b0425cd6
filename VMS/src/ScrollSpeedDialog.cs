/*
 * Builds a fixed dialog with one number box from 0 to 30, filled from the selected score's scroll
 * speed each time it opens. The caller reads Speed after OK.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace VMS
{
	/// <summary>
	/// Scroll speed of the play form: 0 jumps to the next snapshot, 1 to 30 slide slow to fast.
	/// </summary>
	public class ScrollSpeedDialog : Form
	{
		private NumericUpDown speed;

		public ScrollSpeedDialog()
		{
			Label label = new Label();
			label.Text = "Scroll speed (0 = jump, 30 = fastest):";
			label.SetBounds(12, 14, 250, 20);
			speed = new NumericUpDown();
			speed.Minimum = 0;
			speed.Maximum = 30;
			speed.SetBounds(265, 12, 60, 20);
			Button ok = new Button();
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			ok.SetBounds(169, 46, 75, 23);
			Button cancel = new Button();
			cancel.Text = "Cancel";
			cancel.DialogResult = DialogResult.Cancel;
			cancel.SetBounds(250, 46, 75, 23);
			this.Controls.AddRange(new Control[] {label, speed, ok, cancel});
			this.AcceptButton = ok;
			this.CancelButton = cancel;
			this.ClientSize = new Size(337, 81);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Scroll Speed";
		}

		// Opens with the selected score's speed.
		protected override void OnVisibleChanged(EventArgs e)
		{
			// Setting a value outside 0 to 30 throws, so the score's speed must stay in that
			// range, and a score must be selected when the dialog opens.
			if(Visible)
				speed.Value = Program.MainWindow.SelectedScore.ScrollSpeed;
			base.OnVisibleChanged(e);
		}

		public int Speed()
		{
			return (int)speed.Value;
		}
	}
}
