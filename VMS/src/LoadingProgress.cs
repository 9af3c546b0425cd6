/*
 * A fixed dialog without a control box that shows a label and a progress bar, which the caller
 * updates step by step.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace VMS
{
	/// <summary>Shows the progress of loading a score's pages.</summary>
	public class LoadingProgress : Form
	{
		private Label label;
		private ProgressBar progressBar;

		public LoadingProgress()
		{
			label = new Label();
			progressBar = new ProgressBar();
			SuspendLayout();
			label.Location = new Point(12, 12);
			label.Size = new Size(276, 20);
			progressBar.Location = new Point(12, 40);
			progressBar.Size = new Size(276, 20);
			ClientSize = new Size(300, 72);
			Controls.Add(label);
			Controls.Add(progressBar);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			ControlBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterScreen;
			Text = "Loading";
			ResumeLayout(false);
		}

		public void SetMaximum(int max)
		{
			progressBar.Maximum = max;
		}

		public void SetText(string text)
		{
			label.Text = text;
		}

		public void SetValue(int value)
		{
			// The value must lie between the bar's Minimum (0 by default) and the Maximum set
			// earlier, or ProgressBar throws. Update repaints at once, so progress shows even
			// while the caller keeps the UI thread busy loading.
			progressBar.Value = value;
			Update();
		}
	}
}
