/*
 * A fixed dialog with three text boxes, G4, H4 and I4. Only OnBrowse can fill I4, from an
 * OpenFileDialog. OK or Cancel closes it with the matching DialogResult, and the caller then reads
 * the public boxes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace VMS
{
	/// <summary>
	/// Help > Import License: the licensee's name and e-mail and the licence file.
	/// </summary>
	public class D6 : Form
	{
		public TextBox G4;
		public TextBox H4;
		public TextBox I4;
		private Label nameLabel;
		private Label emailLabel;
		private Label fileLabel;
		private Button browseButton;
		private Button okButton;
		private Button cancelButton;

		public D6()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			G4 = new TextBox();
			H4 = new TextBox();
			I4 = new TextBox();
			nameLabel = new Label();
			emailLabel = new Label();
			fileLabel = new Label();
			browseButton = new Button();
			okButton = new Button();
			cancelButton = new Button();
			SuspendLayout();
			nameLabel.Location = new Point(12, 15);
			nameLabel.Size = new Size(80, 20);
			nameLabel.Text = "Name:";
			G4.Location = new Point(95, 12);
			G4.Size = new Size(290, 20);
			emailLabel.Location = new Point(12, 45);
			emailLabel.Size = new Size(80, 20);
			emailLabel.Text = "E-mail:";
			H4.Location = new Point(95, 42);
			H4.Size = new Size(290, 20);
			fileLabel.Location = new Point(12, 75);
			fileLabel.Size = new Size(80, 20);
			fileLabel.Text = "License file:";
			I4.Location = new Point(95, 72);
			I4.Size = new Size(210, 20);
			// The licence file is chosen only through Browse, whose filter takes .lic files.
			I4.ReadOnly = true;
			browseButton.Location = new Point(310, 70);
			browseButton.Size = new Size(75, 24);
			browseButton.Text = "Browse...";
			browseButton.Click += new EventHandler(OnBrowse);
			okButton.DialogResult = DialogResult.OK;
			okButton.Location = new Point(229, 110);
			okButton.Size = new Size(75, 24);
			okButton.Text = "OK";
			cancelButton.DialogResult = DialogResult.Cancel;
			cancelButton.Location = new Point(310, 110);
			cancelButton.Size = new Size(75, 24);
			cancelButton.Text = "Cancel";
			AcceptButton = okButton;
			CancelButton = cancelButton;
			ClientSize = new Size(397, 146);
			Controls.AddRange(new Control[] { nameLabel, G4, emailLabel, H4, fileLabel, I4, browseButton, okButton, cancelButton });
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Import License";
			ResumeLayout(false);
		}

		private void OnBrowse(object sender, EventArgs e)
		{
			OpenFileDialog dialog = new OpenFileDialog();
			dialog.Filter = "License files (*.lic)|*.lic";
			if(dialog.ShowDialog() == DialogResult.OK)
				I4.Text = dialog.FileName;
		}
	}
}
