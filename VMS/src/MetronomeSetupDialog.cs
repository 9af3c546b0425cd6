/*
 * A fixed dialog built in code, with three number boxes and two check boxes, each number box on
 * the same row as its label. The caller sets the properties from a score before showing it and
 * reads them back after OK. The number setters clamp values into each box's range.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace VMS
{
	/// <summary>
	/// Metronome setup: tempo, beats per bar, count-in bars, and whether it is heard and / or seen.
	/// </summary>
	public class MetronomeSetupDialog : Form
	{
		private NumericUpDown tempo;
		private NumericUpDown beats;
		private NumericUpDown countIn;
		private CheckBox heard;
		private CheckBox seen;

		public MetronomeSetupDialog()
		{
			// Ranges: tempo 1 to 300 with 120 preset, beats 1 to 16 with 4, and count-in 0 to 8
			// with 0. The last argument is the row's top, which the matching AddLabel call shares.
			tempo = Number(1, 300, 120, 12);
			beats = Number(1, 16, 4, 42);
			countIn = Number(0, 8, 0, 72);
			AddLabel("Tempo (beats per minute):", 12);
			AddLabel("Beats per bar:", 42);
			AddLabel("Count-in bars:", 72);
			heard = new CheckBox();
			heard.Text = "Heard (beep)";
			// Heard starts checked and Seen unchecked until the caller sets them from a score.
			heard.Checked = true;
			heard.SetBounds(12, 102, 130, 20);
			seen = new CheckBox();
			seen.Text = "Seen (flash)";
			seen.SetBounds(150, 102, 130, 20);
			Button ok = new Button();
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			ok.SetBounds(122, 136, 75, 23);
			Button cancel = new Button();
			cancel.Text = "Cancel";
			cancel.DialogResult = DialogResult.Cancel;
			cancel.SetBounds(205, 136, 75, 23);
			this.Controls.AddRange(new Control[] {heard, seen, ok, cancel});
			this.AcceptButton = ok;
			this.CancelButton = cancel;
			this.ClientSize = new Size(292, 171);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Metronome Setup";
		}

		private NumericUpDown Number(int min, int max, int value, int top)
		{
			NumericUpDown n = new NumericUpDown();
			n.Minimum = min;
			n.Maximum = max;
			n.Value = value;
			n.SetBounds(200, top, 80, 20);
			Controls.Add(n);
			return n;
		}

		private void AddLabel(string text, int top)
		{
			Label l = new Label();
			l.Text = text;
			// The label sits two pixels below its number box's top.
			l.SetBounds(12, top + 2, 185, 20);
			Controls.Add(l);
		}

		// A score's stored value may be outside the range (0 when never set up).
		private static void Set(NumericUpDown n, int value)
		{
			// Example: a stored tempo of 0 becomes 1, and 400 becomes 300. Assigning an
			// out-of-range Value directly would throw ArgumentOutOfRangeException.
			n.Value = Math.Max(n.Minimum, Math.Min(n.Maximum, value));
		}

		public int Tempo { get { return (int)tempo.Value; } set { Set(tempo, value); } }
		public int Beats { get { return (int)beats.Value; } set { Set(beats, value); } }
		public bool Heard { get { return heard.Checked; } set { heard.Checked = value; } }
		public bool Seen { get { return seen.Checked; } set { seen.Checked = value; } }
		public int CountIn { get { return (int)countIn.Value; } set { Set(countIn, value); } }
	}
}
