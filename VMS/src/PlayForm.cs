/*
 * Plays the selected score on the whole primary screen, snapshot by snapshot. Snapshots change on
 * forward and back input, or in auto-scroll at recorded counts. OnTick catches up with a Stopwatch
 * in fixed steps. Each Step sounds or flashes the metronome, slides the page toward the current
 * snapshot, and after the count-in advances count. count is stored with each forward press while
 * recording and compared with the auto-scroll points during auto-scroll. At the last snapshot,
 * Forward asks the main window for the next suite score, and Begin starts over on it.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Media;
using System.Windows.Forms;

namespace VMS
{
	/// <summary>
	/// The play form: the selected score's snapshots one after another over the whole screen.
	/// </summary>
	public class PlayForm : Form
	{
		// One count in ms of the clock; recorded and replayed auto-scroll points count in it.
		private const int Unit = 20;
		private Timer timer;
		private System.Diagnostics.Stopwatch clock = new System.Diagnostics.Stopwatch();
		private bool autoScroll;
		private ScoreForm score;
		private int index;
		private int page;
		private float shownY;
		private float slideStep;
		/// <summary>
		/// Counts elapsed after the count-in and starts again from 0 for each score; it is the
		/// value recorded and replayed as auto-scroll points.
		/// </summary>
		private UInt32 count;
		private int ticks;
		private int countIn;
		/// <summary>
		/// Starts far in the past so the first press always passes the anti-bounce check.
		/// </summary>
		private int lastInput = -1000000;
		private bool finished;
		/// <summary>
		/// Counts per beat, kept fractional; 0 means the score has no tempo and no beat is given.
		/// </summary>
		private double beatTicks;
		/// <summary>
		/// The count at which the next beat falls, kept fractional so rounding does not make the
		/// beats drift.
		/// </summary>
		private double nextBeat;
		private int beat;
		private int flash;
		private Color flashColor;
		private MouseButtons forwardButton;
		private MouseButtons backButton;
		private Keys forwardKey;
		private Keys backKey;

		public PlayForm(bool autoScroll, int startSnapshot)
		{
			this.autoScroll = autoScroll;
			this.BackColor = Color.Black;
			this.FormBorderStyle = FormBorderStyle.None;
			this.StartPosition = FormStartPosition.Manual;
			this.Bounds = Screen.PrimaryScreen.Bounds;
			this.WindowState = FormWindowState.Maximized;
			this.ShowInTaskbar = false;
			this.Text = "Play";
			this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer, true);
			ReadControl(Program.MainWindow.ForwardControl, out forwardButton, out forwardKey);
			ReadControl(Program.MainWindow.BackControl, out backButton, out backKey);
			this.MouseDown += new MouseEventHandler(OnMouseDown);
			this.KeyDown += new KeyEventHandler(OnKeyDown);
			this.Paint += new PaintEventHandler(OnPaint);
			this.Closed += new EventHandler(OnClosed);
			timer = new Timer();
			timer.Interval = Unit;
			timer.Tick += new EventHandler(OnTick);
			Begin(startSnapshot);
			clock.Start();
			timer.Start();
		}

		// "Left Mouse Button" and the like name a mouse button; other names are keys ("Page Down").
		private static void ReadControl(string name, out MouseButtons button, out Keys key)
		{
			button = MouseButtons.None;
			key = Keys.None;
			// Example: "Left Mouse Button" gives MouseButtons.Left, and "Page Down" becomes
			// "PageDown" for KeysConverter.
			if(name.EndsWith("Mouse Button"))
				button = (MouseButtons)Enum.Parse(typeof(MouseButtons), name.Split(' ')[0]);
			else
				key = (Keys)new KeysConverter().ConvertFromString(name.Replace(" ", ""));
		}

		// Starts the selected score at this snapshot, with its metronome options and count-in.
		private void Begin(int start)
		{
			score = Program.MainWindow.SelectedScore;
			count = 0;
			finished = false;
			beat = 0;
			// ticks keeps running across the scores of a suite, so beats and the count-in are
			// measured from its present value.
			nextBeat = ticks;
			// Example: a tempo of 120 gives 60000 / 120 / 20 = 25 counts per beat.
			beatTicks = score.MetronomeTempo > 0 ? 60000.0 / score.MetronomeTempo / Unit : 0;
			// Example: one count-in bar of 4 beats at 25 counts each ends the count-in 100 counts
			// (2 s) from now.
			countIn = ticks + (int)(score.MetronomeCountIn * score.MetronomeBeats * beatTicks);
			Goto(start, true);
		}

		private void Goto(int i, bool jump)
		{
			ScrollData sd = score.GetScrollData(i);
			index = i;
			// Jumps at the start, when scroll speed is 0, or when the snapshot is on another page;
			// otherwise it slides within the page.
			if(jump || score.ScrollSpeed == 0 || sd.A15 != page)
			{
				page = sd.A15;
				shownY = sd.B15;
				slideStep = 0;
			}
			else
			{
				// Example: speed 30 covers the distance in (31 - 30) * 2 = 2 steps, and speed 1
				// covers it in 60.
				slideStep = (sd.B15 - shownY) / ((31 - score.ScrollSpeed) * 2);
			}
			Invalidate();
		}

		private void Forward()
		{
			if(index < score.SnapshotCount() - 1)
			{
				Record();
				Goto(index + 1, false);
			}
			else if(Program.MainWindow.NextScoreExists())
			{
				Record();
				int start = 0;
				// start is filled with the snapshot to begin at in the next score; a false result
				// closes the play form.
				if(Program.MainWindow.GoToNextSuiteScore(ref start, autoScroll))
					Begin(start);
				else
					Close();
			}
		}

		private void Record()
		{
			// count is stored as an auto-scroll point only while recording, and never in
			// auto-scroll.
			if(!autoScroll && Program.MainWindow.RecordTiming)
				score.AddAutoScrollPoint(count);
		}

		// Forward / back from the pedal or mouse, ignored within the anti-bounce timeout.
		private void Input(bool forward)
		{
			// Example: with a 200 ms timeout, a press 9 counts (180 ms) after the last accepted
			// one is dropped.
			if((ticks - lastInput) * Unit < Program.MainWindow.AntiBounceTimeout)
				return;
			lastInput = ticks;
			if(forward)
				Forward();
			else if(index > 0)
				Goto(index - 1, false);
		}

		private void OnMouseDown(object sender, MouseEventArgs e)
		{
			if(!autoScroll && e.Button == forwardButton)
				Input(true);
			else if(!autoScroll && e.Button == backButton)
				Input(false);
		}

		private void OnKeyDown(object sender, KeyEventArgs e)
		{
			if(e.KeyCode == Keys.Escape)
				Close();
			else if(!autoScroll && e.KeyCode == forwardKey)
				Input(true);
			else if(!autoScroll && e.KeyCode == backKey)
				Input(false);
		}

		// The timer ticks late and unevenly: steps of one count are taken as the clock has gone on.
		private void OnTick(object sender, EventArgs e)
		{
			// Example: if ticks is 0 and the clock reads 65 ms, 65 / 20 = 3 steps are taken at
			// once.
			while(!IsDisposed && ticks < clock.ElapsedMilliseconds / Unit)
				Step();
		}

		private void Step()
		{
			ticks++;
			if(beatTicks > 0 && ticks >= nextBeat)
			{
				Beat();
				nextBeat += beatTicks;
			}
			if(flash > 0 && --flash == 0)
				Invalidate(Square());
			if(slideStep != 0)
			{
				shownY += slideStep;
				float target = score.GetScrollData(index).B15;
				// The slide stops once the target is reached or passed in the direction of travel,
				// and snaps to it so it never overshoots.
				if((slideStep > 0) == (shownY >= target))
				{
					shownY = target;
					slideStep = 0;
				}
				Invalidate();
			}
			if(ticks <= countIn)
				return;
			// A press in the count-in is recorded as 0: each count is compared before counting on.
			UInt32 now = count++;
			if(!autoScroll || finished)
				return;
			bool last = score.IsLastAutoScrollPoint(now);
			if(last || score.IsEarlierAutoScrollPoint(now))
			{
				ScoreForm playing = score;
				Forward();
				// finished is set only when Forward stayed in the same score; after a move to the
				// next suite score, Begin has already reset it for that score.
				finished = last && score == playing;
			}
		}

		private void Beat()
		{
			// beat counts from 0, so the first beat of each bar (0, 4, 8 with 4 beats) is
			// accented. Max stops a beats value of 0 from dividing by zero. Beats are counted even
			// while the metronome is off, so the bar stays in step.
			bool first = beat++ % Math.Max(1, score.MetronomeBeats) == 0;
			if(!Program.MainWindow.MetronomeEnabled)
				return;
			if(score.MetronomeHeard && Sound.DeviceExists)
				(first ? SystemSounds.Exclamation : SystemSounds.Beep).Play();
			if(score.MetronomeSeen)
			{
				// The flash lasts half a beat and at least one count: 12 counts (240 ms) at tempo
				// 120.
				flash = Math.Max(1, (int)(beatTicks / 2));
				flashColor = first ? Color.Red : Color.White;
				Invalidate(Square());
			}
		}

		private Rectangle Square()
		{
			// A 40-pixel square, 20 pixels from the top and right edges.
			return new Rectangle(ClientSize.Width - 60, 20, 40, 40);
		}

		private void OnPaint(object sender, PaintEventArgs e)
		{
			ArrayList pages = score.GetFilesList();
			if(page >= 0 && page < pages.Count)
			{
				Image image = ((Page)pages[page]).GetImage();
				// The page is scaled to ScoreScale times the screen width and centred, with its
				// height kept in proportion and its top at shownY.
				float width = ClientSize.Width * (float)score.ScoreScale;
				e.Graphics.DrawImage(image, (ClientSize.Width - width) / 2, shownY, width, image.Height * width / image.Width);
			}
			if(flash > 0)
			{
				using(Brush b = new SolidBrush(flashColor))
					e.Graphics.FillRectangle(b, Square());
			}
		}

		private void OnClosed(object sender, EventArgs e)
		{
			// Stopping the timer on close means no more ticks reach the form.
			timer.Stop();
			timer.Dispose();
		}
	}
}
