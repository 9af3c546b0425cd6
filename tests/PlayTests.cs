/*
 * Plays generated scores through the play form. Its timer is stopped on opening, so each test
 * advances it by invoking the private Step method a set number of times. Clicks and keys go to its
 * OnMouseDown and OnKeyDown handlers, and results are read from its fields index, shownY, count,
 * flash and flashColor. The tests also cover recording and clearing timings, metronome setup,
 * scroll speed, forward and back control preferences, and building, opening and playing suites.
 * Each score is written to its own folder.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace VMS.Tests
{
	public class PlayTests
	{
		static MainForm M { get { return Ui.Main; } }
		static ScoreForm S { get { return Ui.Run(() => M.SelectedScore); } }

		// Writes a version 1.3 score of one page with three snapshots (0, -300, -600), these timings
		// and metronome options (beats per bar 4, tempo 120, seen, heard, no count-in).
		static string Write(string name, params uint[] timings)
		{
			// A new folder per call, so two scores with the same name never overwrite each other.
			string dir = Path.Combine(Ui.Temp, "play" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			// The page image is 400 by 1600 pixels; Ui.Image's result is the path written into the
			// score.
			ArrayList l = new ArrayList { "1.3", "1", Ui.Image(Path.Combine(dir, name + ".png"), 400, 1600),
				"3", "0", "0", "0", "-300", "0", "-600", "0", timings.Length > 0 ? "0" : "-1", timings.Length.ToString() };
			foreach(uint t in timings)
				l.Add(t.ToString());
			l.AddRange(new string[] { "4", "120", "0", "1", "0", "", "1" });
			string file = Path.Combine(dir, name + ".vms");
			File.WriteAllLines(file, (string[])l.ToArray(typeof(string)));
			return file;
		}

		static void Open(string name, params uint[] timings)
		{
			Ui.Reset();
			// Timing recording is switched off so that manual scrolling does not add timings to
			// the score.
			Ui.Run(() => M.RecordTiming = false);
			Ui.Call(M, "LoadScore", Write(name, timings));
		}

		// Opens the play form by the menu and stops its timer before it ticks: the test ticks it.
		internal static PlayForm Play(string item)
		{
			return Ui.Run(() =>
			{
				Ui.FindMenu("Play", item).PerformClick();
				PlayForm f = null;
				// The last PlayForm among the open forms is taken as the one just opened.
				foreach(Form x in Application.OpenForms)
					if(x is PlayForm)
						f = (PlayForm)x;
				// Stopped on the UI thread within the same call that opened the form, so no tick
				// can run first.
				Ui.Field<Timer>(f, "timer").Stop();
				return f;
			});
		}

		static void Tick(PlayForm f, int n)
		{
			MethodInfo m = typeof(PlayForm).GetMethod("Step", BindingFlags.NonPublic | BindingFlags.Instance);
			// All n steps run in one call on the UI thread; at 20 ms per count, 25 steps stand for
			// 500 ms.
			Ui.Run(() => { for(int i = 0; i < n; i++) m.Invoke(f, null); });
		}

		static void Click(PlayForm f, MouseButtons b) { Ui.Call(f, "OnMouseDown", f, new MouseEventArgs(b, 1, 5, 5, 0)); }
		static void Key(PlayForm f, Keys k) { Ui.Call(f, "OnKeyDown", f, new KeyEventArgs(k)); }
		static int At(PlayForm f) { return Ui.Run(() => Ui.Field<int>(f, "index")); }

		// Clicks a button of the dialog that opens a file dialog.
		static Task Press(Form d, string text)
		{
			// Runs on a task because the button opens a file dialog that Pick must fill in; every
			// control with that text is clicked as a Button.
			return Ui.Start(() => { foreach(Control c in d.Controls) if(c.Text == text) ((Button)c).PerformClick(); });
		}

		// Chooses a file in a Mono file dialog by typing its path.
		static void Pick(FileDialog d, string title, string file)
		{
			Ui.Dialog(title);
			// Types the path into the dialog's file name box and presses its open or save button.
			Ui.Run(() => { Ui.Field<ComboBox>(d, "fileNameComboBox").Text = file; Ui.Field<Button>(d, "openSaveButton").PerformClick(); });
		}

		[Fact]
		public void ManualScrollForwardAndBackWithAntiBounceAndEscape()
		{
			Open("manual");
			PlayForm f = Play("Manual Scroll");
			// The first left click slides to the second snapshot, at y -300. A second click
			// straight after falls within the 500 ms anti-bounce time and leaves index at 1.
			Click(f, MouseButtons.Left);
			Assert.Equal(-300f, Ui.Run(() => Ui.Field<float>(f, "shownY")));
			Click(f, MouseButtons.Left);
			Assert.Equal(1, At(f));
			// The anti-bounce timeout of 500 ms runs by the clock, however seldom the timer ticks.
			System.Threading.Thread.Sleep(520);
			// After 520 ms of real time, one tick lets the next click reach the last snapshot,
			// index 2.
			Ui.Call(f, "OnTick", f, EventArgs.Empty);
			Click(f, MouseButtons.Left);
			Assert.Equal(2, At(f));
			Tick(f, 25);
			// A forward click on the last snapshot stays there, while the right button goes back
			// one.
			Click(f, MouseButtons.Left);
			Assert.Equal(2, At(f));
			Tick(f, 25);
			Click(f, MouseButtons.Right);
			Assert.Equal(1, At(f));
			Assert.Equal(0, Ui.Run(() => S.AutoScrollData.Count));
			Key(f, Keys.Escape);
			Assert.True(Ui.Run(() => f.IsDisposed));
		}

		[Fact]
		public void RecordTimingThenAutoScrollReplaysIt()
		{
			Open("record");
			Ui.Run(() => M.MetronomeEnabled = false);
			// Record Timing first asks for metronome setup; OK turns on both timing recording and
			// the metronome.
			Task t = Ui.Start(() => Ui.FindMenu("Recording", "Record Timing").PerformClick());
			Ui.Click(Ui.Dialog("MetronomeSetupDialog"), "OK");
			Ui.Wait(t);
			Assert.True(Ui.Run(() => M.RecordTiming && M.MetronomeEnabled));
			PlayForm f = Play("Manual Scroll");
			Click(f, MouseButtons.Left);
			Tick(f, 40);
			Click(f, MouseButtons.Left);
			// Timings are stored in ticks: the first click at count 0, the second after 40 ticks.
			Assert.Equal(new uint[] { 0, 40 }, Ui.Run(() => S.AutoScrollData.ToArray(typeof(uint))));
			// Recorded timings enable Auto Scroll and mark the score modified.
			Assert.True(Ui.Run(() => Ui.FindMenu("Play", "Auto Scroll").Enabled && S.Modified));
			Key(f, Keys.Escape);
			// Auto Scroll turns timing recording off, and its left clicks do not advance.
			f = Play("Auto Scroll");
			Assert.False(Ui.Run(() => M.RecordTiming));
			Click(f, MouseButtons.Left);
			Assert.Equal(0, At(f));
			// A press before the first count (as in a count-in) is replayed at the first count.
			Tick(f, 1);
			Assert.Equal(1, At(f));
			// The second timing, 40, is replayed on the 41st tick. After that the form reports
			// finished, and the stored timings are unchanged.
			Tick(f, 39);
			Assert.Equal(1, At(f));
			Tick(f, 1);
			Assert.Equal(2, At(f));
			Assert.True(Ui.Run(() => Ui.Field<bool>(f, "finished")));
			Assert.Equal(2, Ui.Run(() => S.AutoScrollData.Count));
			Key(f, Keys.Escape);
		}

		[Fact]
		public void ClearAutoScrollTimings()
		{
			Open("clear", 10, 20);
			// Yes to the confirmation empties the timings and disables both menus that depend on
			// them.
			Task t = Ui.Start(() => Ui.FindMenu("Recording", "Clear Auto").PerformClick());
			Assert.Equal("Are you sure?", Ui.Answer("Yes"));
			Ui.Wait(t);
			Assert.Equal(0, Ui.Run(() => S.AutoScrollData.Count));
			Assert.False(Ui.Run(() => Ui.FindMenu("Play", "Auto Scroll").Enabled || Ui.FindMenu("Recording", "Clear Auto").Enabled));
		}

		[Fact]
		public void MetronomeSetupCountInBeatsAndEnable()
		{
			Open("metronome");
			Ui.Run(() => M.MetronomeEnabled = false);
			Task t = Ui.Start(() => Ui.FindMenu("Play", "Metronome", "Setup").PerformClick());
			Form d = Ui.Dialog("MetronomeSetupDialog");
			// The dialog starts from the score's tempo of 120.
			Assert.Equal(120, Ui.Run(() => ((MetronomeSetupDialog)d).Tempo));
			Ui.Run(() =>
			{
				Ui.Field<NumericUpDown>(d, "tempo").Value = 100;
				Ui.Field<NumericUpDown>(d, "beats").Value = 3;
				Ui.Field<NumericUpDown>(d, "countIn").Value = 1;
				Ui.Field<CheckBox>(d, "heard").Checked = false;
				Ui.Field<CheckBox>(d, "seen").Checked = true;
			});
			Ui.Click(d, "OK");
			Ui.Wait(t);
			// OK stores all five settings on the score, marks it modified, and enables the
			// metronome with its menu item checked.
			Assert.True(Ui.Run(() => S.MetronomeTempo == 100 && S.MetronomeBeats == 3 && S.MetronomeCountIn == 1 && S.MetronomeSeen && !S.MetronomeHeard && S.Modified));
			Assert.True(Ui.Run(() => M.MetronomeEnabled && Ui.FindMenu("Play", "Metronome", "Enable").Checked));
			PlayForm f = Play("Manual Scroll");
			// After one tick the flash colour is red; after 30 more, one 600 ms beat at 100 bpm,
			// it is white.
			Tick(f, 1);
			Assert.Equal(System.Drawing.Color.Red, Ui.Run(() => Ui.Field<System.Drawing.Color>(f, "flashColor")));
			Tick(f, 30);
			Assert.Equal(System.Drawing.Color.White, Ui.Run(() => Ui.Field<System.Drawing.Color>(f, "flashColor")));
			// 1 bar of 3 beats at 100 bpm = 90 counts of 20 ms before the timing counts
			Tick(f, 59);
			Assert.Equal(0u, Ui.Run(() => Ui.Field<uint>(f, "count")));
			// The 91st tick is the first to count.
			Tick(f, 1);
			Assert.Equal(1u, Ui.Run(() => Ui.Field<uint>(f, "count")));
			// Turning the metronome off from the menu stops the flashing: flash is 0 after 45 more
			// ticks.
			Ui.Menu("Play", "Metronome", "Enable");
			Assert.False(Ui.Run(() => M.MetronomeEnabled));
			Tick(f, 45);
			Assert.Equal(0, Ui.Run(() => Ui.Field<int>(f, "flash")));
			Key(f, Keys.Escape);
		}

		[Fact]
		public void ScrollSpeedSlidesToTheNextSnapshot()
		{
			Open("speed");
			Task t = Ui.Start(() => Ui.FindMenu("Play", "Scroll Speed").PerformClick());
			Form d = Ui.Dialog("ScrollSpeedDialog");
			// Every label in the dialog must be wide enough for its text.
			Assert.True(Ui.Run(() => { foreach(Control c in d.Controls) if(c is Label && c.PreferredSize.Width > c.Width) return false; return true; }));
			Ui.Run(() => Ui.Field<NumericUpDown>(d, "speed").Value = 30);
			Ui.Click(d, "OK");
			Ui.Wait(t);
			Assert.Equal(30, Ui.Run(() => S.ScrollSpeed));
			PlayForm f = Play("Manual Scroll");
			Click(f, MouseButtons.Left);
			// The click itself does not move the view; at speed 30, the 300 pixels to the next
			// snapshot are covered in two ticks of 150.
			Assert.Equal(0f, Ui.Run(() => Ui.Field<float>(f, "shownY")));
			Tick(f, 1);
			Assert.Equal(-150f, Ui.Run(() => Ui.Field<float>(f, "shownY")));
			Tick(f, 1);
			Assert.Equal(-300f, Ui.Run(() => Ui.Field<float>(f, "shownY")));
			Key(f, Keys.Escape);
		}

		static string Preferences(string forward, string back, string timeout, string answer)
		{
			Task t = Ui.Start(() => Ui.FindMenu("File", "Preferences").PerformClick());
			Form d = Ui.Dialog("PreferencesDialog");
			// Fills the three preference boxes, presses OK, and answers the message box when one
			// is expected. Returns the message text, or null when none is expected.
			Ui.Run(() => { PreferencesDialog p = (PreferencesDialog)d; p.ForwardControlBox.Text = forward; p.BackControlBox.Text = back; p.TimeoutBox.Text = timeout; });
			Ui.Click(d, "OK");
			string message = answer == null ? null : Ui.Answer(answer);
			Ui.Wait(t);
			return message;
		}

		[Fact]
		public void PreferencesRefuseSameControlsAndBadTimeoutThenKeysScroll()
		{
			Open("prefs");
			try
			{
				// Equal forward and back controls and a non-numeric timeout are both refused,
				// leaving the forward control on the left mouse button.
				Assert.Equal("Forwards and Backwards controls cannot be the same", Preferences("Page Up", "Page Up", "100", "OK"));
				Assert.Equal("Invalid timeout value", Preferences("Page Down", "Page Up", "abc", "OK"));
				Assert.Equal("Left Mouse Button", Ui.Run(() => M.ForwardControl));
				Assert.Null(Preferences("Page Down", "Page Up", "100", null));
				Assert.True(Ui.Run(() => M.ForwardControl == "Page Down" && M.BackControl == "Page Up" && M.AntiBounceTimeout == 100));
				// Accepted preferences are also written to the current user's registry key.
				Assert.Equal("Page Down", Registry.CurrentUser.OpenSubKey(Ui.Key).GetValue("ForwardControl"));
				PlayForm f = Play("Manual Scroll");
				// Page Down advances twice, and the left click no longer moves the score, so index
				// is 2; Page Up then goes back to 1.
				Key(f, Keys.PageDown);
				Tick(f, 5);
				Key(f, Keys.PageDown);
				Click(f, MouseButtons.Left);
				Assert.Equal(2, At(f));
				Tick(f, 5);
				Key(f, Keys.PageUp);
				Assert.Equal(1, At(f));
				Key(f, Keys.Escape);
			}
			finally
			{
				// Preferences persist on the main form and in the registry, so the defaults are
				// put back for later tests.
				Ui.Run(() => { M.ForwardControl = "Left Mouse Button"; M.BackControl = "Right Mouse Button"; M.AntiBounceTimeout = 500; });
			}
		}

		[Fact]
		public void NewAndEditSuiteSaveTheChosenScoresInOrder()
		{
			Ui.Reset();
			string a = Write("a"), b = Write("b");
			string first = Path.Combine(Ui.Temp, Guid.NewGuid().ToString("N") + ".sui"), second = first.Replace(".sui", "2.sui");
			Task t = Ui.Start(() => Ui.FindMenu("File", "New Suite").PerformClick());
			SuiteEditor d = (SuiteEditor)Ui.Dialog("New Suite");
			OpenFileDialog add = Ui.Field<OpenFileDialog>(d, "openDialog");
			// Adds a and b, removes the first, then adds a again, so the saved suite lists b
			// before a.
			foreach(string file in new string[] { a, b })
			{
				Task t2 = Press(d, "Add ...");
				Pick(add, "Add Scores", file);
				Ui.Wait(t2);
			}
			Ui.Run(() => Ui.Field<ListBox>(d, "list").SelectedIndex = 0);
			Ui.Click(d, "Remove");
			Task t3 = Press(d, "Add ...");
			Pick(add, "Add Scores", a);
			Ui.Wait(t3);
			// This Save task is not waited on by itself; t returns once the editor has closed.
			Press(d, "Save ...");
			Pick(Ui.Field<SaveFileDialog>(d, "saveDialog"), "Save Suite", first);
			Ui.Wait(t);
			// The suite file holds one score path per line, in list order.
			Assert.Equal(new string[] { b, a }, File.ReadAllLines(first));
			t = Ui.Start(() => Ui.FindMenu("File", "Edit Suite").PerformClick());
			Pick(Ui.Field<OpenFileDialog>(M, "openSuiteDialog"), "Open Suite", first);
			d = (SuiteEditor)Ui.Dialog("Edit Suite");
			Ui.Run(() => Ui.Field<ListBox>(d, "list").SelectedIndex = 1);
			// Moving the second entry up gives the order a, b.
			Ui.Click(d, "Up");
			Press(d, "Save ...");
			Pick(Ui.Field<SaveFileDialog>(d, "saveDialog"), "Save Suite", second);
			Ui.Wait(t);
			Assert.Equal(new string[] { a, b }, File.ReadAllLines(second));
		}

		[Fact]
		public void OpenSuiteThenPlayGoesOnIntoTheNextScoreAndCloseClosesTheSuite()
		{
			Ui.Reset();
			string a = Write("sa"), b = Write("sb"), suite = Path.Combine(Ui.Temp, Guid.NewGuid().ToString("N") + ".sui");
			// A blank line sits between the two score paths; A39 reports 2 for this file.
			File.WriteAllLines(suite, new string[] { a, "", b });
			Task t = Ui.Start(() => Ui.FindMenu("File", "Open Suite").PerformClick());
			Pick(Ui.Field<OpenFileDialog>(M, "openSuiteDialog"), "Open Suite", suite);
			Ui.Wait(t);
			Assert.Equal("sa", Ui.Run(() => S.ScoreName));
			Assert.Equal(2, Ui.Run(() => S.GetSuite().A39()));
			// Both rounds must behave the same, the second starting again from the first score's
			// tab.
			for(int round = 0; round < 2; round++)
			{
				PlayForm f = Play("Manual Scroll");
				// Four forward clicks, 25 ticks apart: the first two reach the end of sa, the
				// third moves into sb at its first snapshot, and the fourth reaches sb's second,
				// index 1.
				for(int i = 0; i < 4; i++)
				{
					Click(f, MouseButtons.Left);
					Tick(f, 25);
				}
				Assert.True(Ui.Run(() => Ui.Field<ScoreForm>(f, "score") == M.SelectedScore && M.SelectedScore.ScoreName == "sb"));
				Assert.Equal(1, At(f));
				Click(f, MouseButtons.Left);
				Assert.Equal(2, At(f));
				Tick(f, 25);
				// On the last snapshot of the last score, a forward click leaves the form open on
				// sb.
				Click(f, MouseButtons.Left);
				Assert.True(Ui.Run(() => !f.IsDisposed && S.ScoreName == "sb"));
				Key(f, Keys.Escape);
				// Selecting the first tab brings sa back for the next round.
				Ui.Run(() => M.ScoreDisplayControl.SelectedIndex = 0);
			}
			t = Ui.Start(() => Ui.FindMenu("File", "Close Score").PerformClick());
			// Closing a score that belongs to a suite asks first; Yes closes the suite and leaves
			// no score selected.
			Assert.Equal("This score is part of a suite. Close suite?", Ui.Answer("Yes"));
			Ui.Wait(t);
			Assert.Null(Ui.Run(() => M.SelectedScore));
		}
	}
}
