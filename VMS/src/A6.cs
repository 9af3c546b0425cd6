/*
 * A fixed welcome dialog with the read-only text box fi and three buttons. Continue and Import
 * License both close it with OK, and Import License then calls the main window's a97b24.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace VMS
{
	/// <summary>
	/// The welcome shown at start in an evaluation copy.
	/// </summary>
	public class A6 : Form
	{
		public TextBox fi;
		private Button getLicenseButton;
		private Button importLicenseButton;
		private Button continueButton;

		public A6()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			fi = new TextBox();
			getLicenseButton = new Button();
			importLicenseButton = new Button();
			continueButton = new Button();
			SuspendLayout();
			fi.Location = new Point(12, 12);
			fi.Multiline = true;
			fi.ReadOnly = true;
			fi.Size = new Size(376, 170);
			fi.TabStop = false;
			getLicenseButton.Location = new Point(12, 194);
			getLicenseButton.Size = new Size(110, 26);
			getLicenseButton.Text = "Get License";
			getLicenseButton.Click += new EventHandler(OnGetLicense);
			importLicenseButton.Location = new Point(145, 194);
			importLicenseButton.Size = new Size(110, 26);
			importLicenseButton.Text = "Import License";
			importLicenseButton.Click += new EventHandler(OnImportLicense);
			continueButton.DialogResult = DialogResult.OK;
			continueButton.Location = new Point(278, 194);
			continueButton.Size = new Size(110, 26);
			continueButton.Text = "Continue";
			AcceptButton = continueButton;
			ClientSize = new Size(400, 232);
			Controls.AddRange(new Control[] { fi, getLicenseButton, importLicenseButton, continueButton });
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterScreen;
			Text = "Welcome to Virtual Music Stand";
			ResumeLayout(false);
		}

		private void OnGetLicense(object sender, EventArgs e)
		{
			MessageBox.Show("Licenses are sold on the Virtual Music Stand web site:\r\nhttp://www.scoreviewer.example/\r\nFollow its 'Purchase' link.", "Get License");
		}

		private void OnImportLicense(object sender, EventArgs e)
		{
			// Setting DialogResult ends a modal ShowDialog with OK, and Hide takes the dialog off
			// screen before a97b24 runs.
			DialogResult = DialogResult.OK;
			Hide();
			Program.MainWindow.a97b24();
		}
	}
}
