/*
 * A small tool window that collects one line of text: the OK button closes it with
 * DialogResult.OK, and the caller then reads what was typed through EnteredText.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace VMS
{
	public class TextEditor : Form
	{
		private TextBox textBox;
		private Button okButton;

		public TextEditor()
		{
			textBox = new TextBox();
			okButton = new Button();
			SuspendLayout();
			textBox.Location = new Point(4, 4);
			textBox.Name = "textBox";
			textBox.Size = new Size(200, 20);
			okButton.DialogResult = DialogResult.OK;
			okButton.Location = new Point(208, 3);
			okButton.Name = "okButton";
			okButton.Size = new Size(40, 22);
			okButton.Text = "OK";
			AcceptButton = okButton;
			ClientSize = new Size(252, 29);
			Controls.Add(textBox);
			Controls.Add(okButton);
			FormBorderStyle = FormBorderStyle.FixedToolWindow;
			Name = "TextEditor";
			ShowInTaskbar = false;
			// Manual placement means the window opens wherever its Location is set before it is
			// shown.
			StartPosition = FormStartPosition.Manual;
			Text = "Text";
			ResumeLayout(false);
		}

		public string EnteredText
		{
			get { return textBox.Text; }
		}
	}
}
