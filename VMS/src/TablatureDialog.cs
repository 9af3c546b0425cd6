/*
 * Builds a resizable dialog with a multiline, non-wrapping text box for tablature and a button
 * that changes its font. The caller reads Tablature and TextEntryFont after OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace VMS
{
	// Tablature entry: the text to import and the font it is set in.
	public class TablatureDialog : Form
	{
		private Label label;
		private TextBox textBox;
		private Button fontButton;
		private Button okButton;
		private Button cancelButton;
		private FontDialog fontDialog;

		public TablatureDialog()
		{
			label = new Label();
			textBox = new TextBox();
			fontButton = new Button();
			okButton = new Button();
			cancelButton = new Button();
			fontDialog = new FontDialog();
			SuspendLayout();
			label.Location = new Point(8, 8);
			label.Size = new Size(400, 16);
			label.Text = "Type or paste the tablature:";
			// Return and Tab are typed into the text. No AcceptButton is set, so Enter adds a line
			// instead of pressing OK.
			textBox.AcceptsReturn = true;
			textBox.AcceptsTab = true;
			// Anchored on all sides, the box grows with the dialog while the buttons stay in the
			// bottom corners.
			textBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			// A monospaced font keeps the columns of the tablature lined up.
			textBox.Font = new Font(FontFamily.GenericMonospace, 10F);
			textBox.Location = new Point(8, 28);
			textBox.Multiline = true;
			textBox.ScrollBars = ScrollBars.Both;
			textBox.Size = new Size(584, 380);
			textBox.WordWrap = false;
			fontButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			fontButton.Location = new Point(8, 418);
			fontButton.Size = new Size(75, 24);
			fontButton.Text = "Font ...";
			fontButton.Click += new EventHandler(OnFont);
			okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			okButton.DialogResult = DialogResult.OK;
			okButton.Location = new Point(436, 418);
			okButton.Size = new Size(75, 24);
			okButton.Text = "OK";
			cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			cancelButton.DialogResult = DialogResult.Cancel;
			cancelButton.Location = new Point(517, 418);
			cancelButton.Size = new Size(75, 24);
			cancelButton.Text = "Cancel";
			CancelButton = cancelButton;
			ClientSize = new Size(600, 450);
			Controls.Add(label);
			Controls.Add(textBox);
			Controls.Add(fontButton);
			Controls.Add(okButton);
			Controls.Add(cancelButton);
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Import Tablature";
			ResumeLayout(false);
		}

		public string Tablature
		{
			get { return textBox.Text; }
		}

		/// <summary>
		/// Whatever font the box shows: the monospaced default or one picked with the Font button.
		/// </summary>
		public Font TextEntryFont
		{
			get { return textBox.Font; }
		}

		private void OnFont(object sender, EventArgs e)
		{
			// The font dialog opens on the current font, and Cancel leaves the text box unchanged.
			fontDialog.Font = textBox.Font;
			if(fontDialog.ShowDialog() == DialogResult.OK)
				textBox.Font = fontDialog.Font;
		}
	}
}
