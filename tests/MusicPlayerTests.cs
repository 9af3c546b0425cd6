/*
 * Drives the music player opened from File > Open Music File on a score that already holds a track
 * and sections. The tests cover browsing for a track, play, pause, stop, seek and rate, recording
 * sections with the LED, playing sections, naming and deleting sections, and saving them with the
 * score. Tracks are silent WAV files from Wav, so timing is checked against the player's reported
 * position with tolerances. The helpers read controls by field name on the UI thread through
 * Ui.Run. The dialog is held in p and its opening task in shown, so Close can wait for the menu
 * click to return.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using AxWMPLib;
using Xunit;

namespace VMS.Tests
{
	public class MusicPlayerTests
	{
		Form p;
		Task shown;

		/// <summary>
		/// Writes a silent mono PCM WAV at 8000 samples per second and 16 bits per sample. For
		/// example, 2 s gives 16000 samples, n = 32000 data bytes and a RIFF size of 36 + n. The
		/// byte rate of 16000 and block align of 2 follow from one 2-byte channel.
		/// </summary>
		static string Wav(string name, double seconds)
		{
			string path = Path.Combine(Ui.Temp, name);
			int n = (int)(8000 * seconds) * 2;
			using(BinaryWriter w = new BinaryWriter(File.Create(path)))
			{
				w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + n); w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
				w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(16000); w.Write((short)2); w.Write((short)16);
				w.Write(Encoding.ASCII.GetBytes("data")); w.Write(n); w.Write(new byte[n]);
			}
			return path;
		}

		// A new score holding the track and sections (as a loaded score hands them over), then File > Open Music File.
		string Open(string wav, params double[] sections)
		{
			string folder = Ui.NewScore("Song");
			Ui.Run(delegate
			{
				Ui.Main.SelectedScore.AudioFile = wav;
				// Values are taken in pairs, one Section per pair; an odd last value is dropped by
				// the i + 1 bound.
				for(int i = 0; i + 1 < sections.Length; i += 2)
					Ui.Main.SelectedScore.SectionAdd(new Section { A37 = sections[i], B37 = sections[i + 1] });
				Ui.Main.LoadMusicSections();
			});
			Show();
			return folder;
		}

		void Show()
		{
			// The menu click runs on a task because it does not return while the player is open;
			// Close waits on it.
			shown = Ui.Start(() => Ui.FindMenu("File", "Open Music File").PerformClick());
			p = Ui.Dialog("frmMusicPlayer");
		}

		void Close()
		{
			Click("btnClose");
			Ui.Wait(shown);
		}

		T F<T>(string name) { return Ui.Run(() => Ui.Field<T>(p, name)); }
		AxWindowsMediaPlayer M { get { return F<AxWindowsMediaPlayer>("mediaPlayer"); } }
		double Pos { get { return Ui.Run(() => M.Ctlcontrols.currentPosition); } }
		/// <summary>
		/// Windows Media Player play states as used here: 1 stopped, 2 paused, 3 playing.
		/// </summary>
		int State { get { return Ui.Run(() => (int)M.playState); } }
		bool On(string name) { return Ui.Run(() => F<Control>(name).Enabled); }
		void Click(string name) { Ui.Run(() => F<Button>(name).PerformClick()); }
		/// <summary>
		/// The pause buttons are check boxes, so flipping Checked is what presses or releases them.
		/// </summary>
		void Toggle(string name) { Ui.Run(() => { CheckBox c = F<CheckBox>(name); c.Checked = !c.Checked; }); }
		/// <summary>
		/// The LED must be enabled before its click handler is raised directly.
		/// </summary>
		void Led() { Assert.True(On("imgLED")); Ui.Call(p, "imgLED_Click", F<PictureBox>("imgLED"), EventArgs.Empty); }
		ArrayList ScoreSections { get { return Ui.Run(() => Ui.Field<ArrayList>(Ui.Main.SelectedScore, "sections")); } }
		string[] Items { get { return Ui.Run(() => { ListBox l = F<ListBox>("lbSections"); string[] s = new string[l.Items.Count]; l.Items.CopyTo(s, 0); return s; }); } }

		/// <summary>
		/// Polls done every 40 ms and fails with "timed out" once ms milliseconds have passed.
		/// </summary>
		static void Until(Func<bool> done, int ms = 5000)
		{
			DateTime end = DateTime.Now.AddMilliseconds(ms);
			while(!done())
			{
				Assert.True(DateTime.Now < end, "timed out");
				Thread.Sleep(40);
			}
		}

		/// <summary>
		/// Positions are compared within 0.12 s by default to absorb playback latency.
		/// </summary>
		static void Near(double expected, double actual, double tolerance = 0.12)
		{
			Assert.InRange(actual, expected - tolerance, expected + tolerance);
		}

		[Fact]
		public void BrowseCopiesTheTrackIntoTheScoreFolder()
		{
			Ui.Reset();
			string folder = Open(null);
			string copy = Path.Combine(folder, "Song", "browse.wav");
			// The first pass picks a track outside the score folder and answers Yes to copying it
			// in. The second pass picks the copy itself, which is used without asking. Both end
			// with the copy as the score's track and the player's URL.
			foreach(string file in new string[] { Wav("browse.wav", 1), copy })
			{
				Task b = Ui.Start(() => Ui.Call(p, "btnBrowse_Click", null, EventArgs.Empty));
				Form d = Ui.Dialog("Open Music File");
				Ui.Run(() => Ui.Field<ComboBox>(F<OpenFileDialog>("openFileDialog1"), "fileNameComboBox").Text = file);
				Ui.Click(d, "Open");
				if(file != copy)
					Assert.Contains("copy this file", Ui.Answer("Yes"));
				Ui.Wait(b);
				Assert.True(File.Exists(copy));
				Assert.Equal(copy, Ui.Run(() => Ui.Main.SelectedScore.AudioFile));
				Assert.Equal(copy, Ui.Run(() => M.URL));
				Assert.True(On("btnPlay"));
			}
			Close();
		}

		[Fact]
		public void PlayPauseStopPositionAndRate()
		{
			Ui.Reset();
			Open(Wav("play.wav", 2));
			// a score with no track stored hands over none
			Ui.Run(() => ((frmMusicPlayer)p).MediaFile = null);
			Assert.True(On("btnPlay"));
			Assert.False(On("btnPause"));
			Click("btnPlay");
			Assert.Equal(3, State);
			Thread.Sleep(600);
			Toggle("btnPause");
			Assert.Equal(2, State);
			// Pausing after about 600 ms holds the position, which has not moved 300 ms later.
			double at = Pos;
			Near(0.6, at);
			Thread.Sleep(300);
			Assert.Equal(at, Pos);
			Click("btnStop");
			Assert.Equal(1, State);
			// Play after Stop resumes near the paused position, within 0.3 s, rather than from 0.
			Click("btnPlay");
			Assert.Equal(3, State);
			Near(at, Pos, 0.3);
			Assert.True(On("btnPause"));
			// A rate trackbar value of 5 gives rate 0.5, so 400 ms of playing moves about 0.2 s.
			Ui.Run(() => F<TrackBar>("trackBarRate").Value = 5);
			Assert.Equal(0.5, Ui.Run(() => M.settings.rate));
			double a = Pos;
			Thread.Sleep(400);
			Near(0.2, Pos - a, 0.08);
			// The seek change is bracketed by the mouse-down and mouse-up handlers; a value of 25
			// on this 2 s track lands near 0.5 s.
			MouseEventArgs right = new MouseEventArgs(MouseButtons.Right, 1, 0, 0, 0);
			Ui.Call(p, "trackBarFilePos_MouseDown", null, right);
			Ui.Run(() => F<TrackBar>("trackBarFilePos").Value = 25);
			Ui.Call(p, "trackBarFilePos_MouseUp", null, right);
			Near(0.5, Pos, 0.1);
			Click("btnStop");
			Assert.Equal(1, State);
			Assert.False(On("btnPause"));
			Close();
		}

		[Fact]
		public void RecordsSectionsWithTheLed()
		{
			Ui.Reset();
			Open(Wav("record.wav", 2));
			Assert.False(On("imgLED"));
			// A player shows the (off) LED from its resources before any score hands it a track.
			Assert.True(Ui.Run(() => { using(frmMusicPlayer fresh = new frmMusicPlayer()) return Ui.Field<PictureBox>(fresh, "imgLED").Image != null; }));
			// The first LED press, at about 0.4 s, starts recording: the label shows and Stop is
			// disabled. The second press, near 0.9 s, ends it. The third leaves play running to
			// the end of the 2 s track.
			Click("btnPlay");
			Until(() => Pos > 0.3);
			Led();
			Assert.True(F<Label>("lblRec").Visible);
			Assert.False(On("btnStop"));
			Until(() => Pos > 0.8);
			Led();
			Assert.False(F<Label>("lblRec").Visible);
			Assert.True(On("btnStop"));
			Led();
			Until(() => State == 1);
			// Two sections result: the first within 0.15 s of the presses, the second with B37 at
			// 2.0, the track length. The player's list equals the score's.
			ArrayList s = ScoreSections;
			Assert.Equal(2, s.Count);
			Near(0.4, ((Section)s[0]).A37, 0.15);
			Near(0.9, ((Section)s[0]).B37, 0.15);
			Assert.Equal(2.0, ((Section)s[1]).B37);
			Assert.Equal(s.ToArray(), Ui.Run(() => ((frmMusicPlayer)p).Sections.ToArray()));
			Assert.Equal(2, Items.Length);
			Assert.EndsWith(" : 2", Items[1]);
			Assert.False(F<Label>("lblRec").Visible);
			Close();
		}

		[Fact]
		public void PlaysSectionsPreviousNextPauseAndStop()
		{
			Ui.Reset();
			// Sections from 0.2 to 0.6 and from 1.0 to 1.5 on a 3 s track.
			Open(Wav("sections.wav", 3), 0.2, 0.6, 1.0, 1.5);
			Ui.Run(() => F<ListBox>("lbSections").SelectedIndex = 0);
			Click("btnSecPlay");
			Assert.Equal(3, State);
			Near(0.2, Pos);
			Assert.False(On("btnPlay"));
			// Next jumps from the first section to the start of the second, at 1.0 s.
			Click("btnSecNext");
			Assert.Equal(3, State);
			Near(1.0, Pos);
			Assert.True(On("btnSecPause"));
			Assert.False(On("btnPlay"));
			Toggle("btnSecPause");
			Assert.Equal(2, State);
			Thread.Sleep(900);
			Assert.Equal(2, State);
			// Released from pause with about 0.5 s of the section left, play stops by itself
			// within 0.3 to 1.2 s, and Play is enabled again.
			Toggle("btnSecPause");
			DateTime resumed = DateTime.Now;
			Until(() => State == 1);
			Assert.InRange((DateTime.Now - resumed).TotalSeconds, 0.3, 1.2);
			Assert.True(On("btnPlay"));
			Click("btnSecPrev");
			Near(0.2, Pos);
			Toggle("btnSecPause");
			// After Prev and a pause, section Stop still gives the stopped state; playing again
			// starts the selected section at 0.2 s and ends within 1.5 s.
			Click("btnSecStop");
			Assert.Equal(1, State);
			Click("btnSecPlay");
			Assert.Equal(3, State);
			Near(0.2, Pos);
			Until(() => State == 1, 1500);
			Close();
		}

		[Fact]
		public void NamesAndDeletesSectionsFromTheMenu()
		{
			Ui.Reset();
			Open(Wav("names.wav", 2), 0.5, 1.25, 1.0, 1.5);
			// A right press at (5, 3) falls on the first item, which the menu then acts on.
			Ui.Call(p, "lbSections_MouseDown", null, new MouseEventArgs(MouseButtons.Right, 1, 5, 3, 0));
			Ui.Call(p, "sectionMenu_Popup", null, EventArgs.Empty);
			Task t = Ui.Start(() => F<MenuItem>("menuName").PerformClick());
			Form d = Ui.Dialog("SectionNameDialog");
			Assert.Equal("0.5 s", Ui.Run(() => Ui.Field<Label>(d, "lblStart").Text));
			Ui.Run(() => Ui.Field<TextBox>(d, "txtName").Text = "Intro");
			Ui.Click(d, "OK");
			Ui.Wait(t);
			// A named section is listed by its name, and an unnamed one by its two values, as in
			// "1 : 1.5". Naming also marks the score modified.
			Assert.Equal(new[] { "Intro", "1 : 1.5" }, Items);
			Assert.Equal("Intro", ((Section)ScoreSections[0]).C37);
			Assert.True(Ui.Run(() => Ui.Main.SelectedScore.Modified));
			// Delete removes the named first section from the list, the score and the player
			// alike.
			Ui.Run(() => F<MenuItem>("menuDelete").PerformClick());
			Assert.Equal(new[] { "1 : 1.5" }, Items);
			Assert.Equal(1.0, ((Section)ScoreSections[0]).A37);
			Assert.Single(Ui.Run(() => ((frmMusicPlayer)p).Sections));
			Close();
		}

		[Fact]
		public void TrackAndSectionsAreSavedWithTheScoreAndResetByAnotherScore()
		{
			Ui.Reset();
			string wav = Wav("saved.wav", 2);
			string a = Path.Combine(Open(wav, 0.5, 1.25), "Song.vms");
			Close();
			// The name is set on the score after the player closes, then saved into Song.vms.
			Ui.Run(() => Ui.Main.SelectedScore.SectionNameChanged(0, "Intro"));
			Ui.Menu("File", "Save Score");
			Ui.Reset();
			string b = Path.Combine(Open(Wav("other.wav", 2)), "Song.vms");
			// A single LED press while playing, followed by closing, leaves the second score with
			// no saved section.
			Click("btnPlay");
			Led();
			Close();
			Ui.Menu("File", "Save Score");
			Ui.Reset();
			// Reloading the first score restores the track path, the named section and its 1.25
			// value, in the stopped state.
			Ui.Call(Ui.Main, "LoadScore", a);
			Show();
			Assert.Equal(1, State);
			Assert.Equal(wav, F<TextBox>("txtFile").Text);
			Assert.Equal(new[] { "Intro" }, Items);
			Assert.Equal(1.25, ((Section)F<ArrayList>("sections")[0]).B37);
			Assert.False(F<Label>("lblRec").Visible);
			Click("btnPlay");
			Toggle("btnPause");
			Close();
			Ui.Reset();
			// Loading the second score replaces the first score's sections, and its track still
			// plays.
			Ui.Call(Ui.Main, "LoadScore", b);
			Show();
			Assert.Empty(Items);
			Click("btnPlay");
			Assert.Equal(3, State);
			Assert.True(On("btnPause"));
			Close();
		}
	}
}
