/*
 * An About box showing the product name and the running assembly's version; OK or Escape closes
 * it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace VMS
{
	/// <summary>
	/// Help > About.
	/// </summary>
	public class frmAbout : Form
	{
		private Label info;
		private Button okButton;

		public frmAbout()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			info = new Label();
			okButton = new Button();
			SuspendLayout();
			info.Location = new Point(12, 12);
			info.Size = new Size(256, 60);
			info.Text = "Virtual Music Stand\r\nVersion " + Application.ProductVersion + "\r\nCalbetec";
			info.TextAlign = ContentAlignment.MiddleCenter;
			okButton.DialogResult = DialogResult.OK;
			okButton.Location = new Point(102, 82);
			okButton.Size = new Size(75, 24);
			okButton.Text = "OK";
			AcceptButton = okButton;
			CancelButton = okButton;
			ClientSize = new Size(280, 118);
			Controls.AddRange(new Control[] { info, okButton });
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "About Virtual Music Stand";
			ResumeLayout(false);
		}
	}
}
