/*
 * Shows a modal notice naming a newer version. If the box is ticked when the window closes, it
 * writes that version number as ShowUpdate in the current user's registry.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;

namespace VMS
{
	/// <summary>
	/// Tells of a newer version on the web site; 'Don't show this again' stores it as ShowUpdate.
	/// </summary>
	public class UpdateDialog : Form
	{
		private double newVersion;
		private Label message;
		private CheckBox dontShowAgain;
		private Button okButton;

		public UpdateDialog(double newVersion)
		{
			this.newVersion = newVersion;
			InitializeComponent();
			message.Text = "Version " + newVersion.ToString() + " of Virtual Music Stand is available.\r\n\r\n" +
				"You can download it from http://www.scoreviewer.example/";
		}

		private void InitializeComponent()
		{
			message = new Label();
			dontShowAgain = new CheckBox();
			okButton = new Button();
			SuspendLayout();
			message.Location = new Point(12, 12);
			message.Size = new Size(336, 60);
			dontShowAgain.Location = new Point(12, 82);
			dontShowAgain.Size = new Size(200, 24);
			dontShowAgain.Text = "Don't show this again";
			okButton.DialogResult = DialogResult.OK;
			okButton.Location = new Point(273, 82);
			okButton.Size = new Size(75, 24);
			okButton.Text = "OK";
			AcceptButton = okButton;
			ClientSize = new Size(360, 118);
			Controls.AddRange(new Control[] { message, dontShowAgain, okButton });
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterScreen;
			Text = "Update Available";
			Closed += new EventHandler(OnClosed);
			ResumeLayout(false);
		}

		private void OnClosed(object sender, EventArgs e)
		{
			if(!dontShowAgain.Checked)
				return;
			// CreateSubKey opens the key or makes it when absent; the version is written as a
			// string formatted for the current culture.
			RegistryKey key = Registry.CurrentUser.CreateSubKey("Software\\Calbetec\\Virtual Music Stand");
			key.SetValue("ShowUpdate", newVersion.ToString());
			key.Close();
		}
	}
}
