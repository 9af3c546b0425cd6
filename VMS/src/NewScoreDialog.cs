/*
 * A fixed dialog that asks for a folder and a score name. The folder can be typed or picked with a
 * folder browser. After OK the caller reads both texts through FolderName and ScoreName. Nothing
 * here checks them, so either can come back empty or holding whatever was typed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace VMS
{
	/// <summary>New Score: the folder the score goes in and its name.</summary>
	public class NewScoreDialog : Form
	{
		private Label folderLabel;
		private TextBox folderBox;
		private Button browseButton;
		private Label nameLabel;
		private TextBox nameBox;
		private Button okButton;
		private Button cancelButton;

		public NewScoreDialog()
		{
			folderLabel = new Label();
			folderBox = new TextBox();
			browseButton = new Button();
			nameLabel = new Label();
			nameBox = new TextBox();
			okButton = new Button();
			cancelButton = new Button();
			SuspendLayout();
			folderLabel.Location = new Point(12, 15);
			folderLabel.Size = new Size(80, 20);
			folderLabel.Text = "Folder:";
			folderBox.Location = new Point(95, 12);
			folderBox.Size = new Size(230, 20);
			browseButton.Location = new Point(332, 10);
			browseButton.Size = new Size(75, 24);
			browseButton.Text = "Browse...";
			browseButton.Click += new EventHandler(OnBrowse);
			nameLabel.Location = new Point(12, 47);
			nameLabel.Size = new Size(80, 20);
			nameLabel.Text = "Score name:";
			nameBox.Location = new Point(95, 44);
			nameBox.Size = new Size(230, 20);
			okButton.Location = new Point(251, 80);
			okButton.Size = new Size(75, 24);
			okButton.Text = "OK";
			// OK and Cancel need no click handlers: their DialogResult closes the modal dialog,
			// and AcceptButton and CancelButton below also bind them to Enter and Esc.
			okButton.DialogResult = DialogResult.OK;
			cancelButton.Location = new Point(332, 80);
			cancelButton.Size = new Size(75, 24);
			cancelButton.Text = "Cancel";
			cancelButton.DialogResult = DialogResult.Cancel;
			AcceptButton = okButton;
			CancelButton = cancelButton;
			ClientSize = new Size(420, 116);
			Controls.AddRange(new Control[] { folderLabel, folderBox, browseButton, nameLabel, nameBox, okButton, cancelButton });
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			// No StartPosition is set, so the form keeps the default WindowsDefaultLocation and
			// does not open centred on its owner.
			Text = "New Score";
			ResumeLayout(false);
		}

		public string FolderName
		{
			get { return folderBox.Text; }
		}

		public string ScoreName
		{
			get { return nameBox.Text; }
		}

		private void OnBrowse(object sender, EventArgs e)
		{
			FolderBrowserDialog dialog = new FolderBrowserDialog();
			// The browser opens at the folder already typed, if there is one.
			dialog.SelectedPath = folderBox.Text;
			if(dialog.ShowDialog(this) == DialogResult.OK)
			{
				folderBox.Text = dialog.SelectedPath;
			}
			// A new FolderBrowserDialog is made on each click, so each one is disposed here.
			dialog.Dispose();
		}
	}
}
