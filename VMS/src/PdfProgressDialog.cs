/*
 * A fixed dialog with a label, a progress bar and a Cancel button. The bar is internal so that
 * PdfConverter can set its Maximum and Value through BeginInvoke, and PdfConverter also closes the
 * dialog with OK when the work ends.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace VMS
{
	// Progress of a PDF import; Cancel closes it with DialogResult.Cancel, which stops the PdfConverter after the current page.
	public class PdfProgressDialog : Form
	{
		private Label label;
		internal ProgressBar progressBar;
		private Button cancelButton;

		public PdfProgressDialog()
		{
			label = new Label();
			progressBar = new ProgressBar();
			cancelButton = new Button();
			SuspendLayout();
			label.Location = new Point(12, 12);
			label.Size = new Size(300, 20);
			label.Text = "Converting the PDF pages ...";
			progressBar.Location = new Point(12, 36);
			progressBar.Size = new Size(300, 20);
			// Cancel needs no handler: its DialogResult closes the modal dialog, and CancelButton
			// below makes Esc do the same.
			cancelButton.DialogResult = DialogResult.Cancel;
			cancelButton.Location = new Point(237, 66);
			cancelButton.Size = new Size(75, 24);
			cancelButton.Text = "Cancel";
			AutoScaleBaseSize = new Size(5, 13);
			CancelButton = cancelButton;
			ClientSize = new Size(324, 100);
			Controls.Add(label);
			Controls.Add(progressBar);
			Controls.Add(cancelButton);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterScreen;
			Text = "Import PDF";
			ResumeLayout(false);
		}
	}
}
