/*
 * Builds a fixed-size modal dialog with two drop-down lists of control names and a timeout text
 * box, each on a row with its label. Each time it becomes visible it fills them from the main
 * window's current settings. The caller reads the three public fields after OK.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace VMS
{
	/// <summary>
	/// Preferences: the forward and back controls of the play form and the anti-bounce timeout.
	/// </summary>
	public class PreferencesDialog : Form
	{
		/// <summary>
		/// Free text: nothing here checks that it holds a number, so whoever reads this field has
		/// to parse it.
		/// </summary>
		public TextBox TimeoutBox;
		public ComboBox ForwardControlBox;
		public ComboBox BackControlBox;

		public PreferencesDialog()
		{
			ForwardControlBox = Choice(12);
			BackControlBox = Choice(42);
			TimeoutBox = new TextBox();
			TimeoutBox.SetBounds(170, 72, 160, 20);
			AddLabel("Forward control:", 12);
			AddLabel("Back control:", 42);
			AddLabel("Anti-bounce timeout (ms):", 72);
			Button ok = new Button();
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			ok.SetBounds(174, 106, 75, 23);
			Button cancel = new Button();
			cancel.Text = "Cancel";
			cancel.DialogResult = DialogResult.Cancel;
			cancel.SetBounds(255, 106, 75, 23);
			this.Controls.AddRange(new Control[] {TimeoutBox, ok, cancel});
			this.AcceptButton = ok;
			this.CancelButton = cancel;
			this.ClientSize = new Size(342, 141);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Preferences";
		}

		// The names the play form understands: mouse buttons and keys.
		private ComboBox Choice(int top)
		{
			ComboBox c = new ComboBox();
			// DropDownList stops free typing, so only the names listed below can be chosen.
			c.DropDownStyle = ComboBoxStyle.DropDownList;
			c.Items.AddRange(new object[] {"Left Mouse Button", "Right Mouse Button", "Middle Mouse Button",
				"Page Down", "Page Up", "Space", "Enter", "Down", "Up", "Right", "Left"});
			c.SetBounds(170, top, 160, 20);
			Controls.Add(c);
			return c;
		}

		private void AddLabel(string text, int top)
		{
			Label l = new Label();
			l.Text = text;
			// Set 2 pixels lower so the label text lines up with the control at the same top.
			l.SetBounds(12, top + 2, 155, 20);
			Controls.Add(l);
		}

		// Opens with the settings in force.
		protected override void OnVisibleChanged(EventArgs e)
		{
			// This also runs when the dialog hides, but only showing it refills the boxes, so
			// values typed before a Cancel are gone at the next opening.
			if(Visible)
			{
				ForwardControlBox.Text = Program.MainWindow.ForwardControl;
				BackControlBox.Text = Program.MainWindow.BackControl;
				TimeoutBox.Text = Program.MainWindow.AntiBounceTimeout.ToString();
			}
			base.OnVisibleChanged(e);
		}
	}
}
