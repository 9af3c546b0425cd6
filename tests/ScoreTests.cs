/*
 * Tests how scores are created, saved, opened, closed and zoomed, by working the one shared main
 * window through the Ui helper. NewScore and FullScore build scores with pages, snapshots,
 * timings, metronome settings, audio and a section, and each test starts from Ui.Reset. A command
 * that opens a modal window is started with Ui.Start. The test then waits for that window with
 * Ui.Dialog or Ui.Answer, answers it, and calls Ui.Wait on the task. Each assert reads state on
 * the UI thread through Ui.Run, so a value is fetched after the commands before it have finished.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace VMS.Tests
{
	public class ScoreTests
	{
		static MainForm Main { get { return Ui.Main; } }
		/// <summary>
		/// Read again on each access, so after Reset or an open it refers to whichever score is
		/// selected then.
		/// </summary>
		static ScoreForm Score { get { return Ui.Run(() => Main.SelectedScore); } }
		static string Title { get { return Ui.Run(() => Main.GetScoreTitle()); } }
		/// <summary>
		/// Page paths are saved relative to the score folder with this separator, so the expected
		/// file lines use it too.
		/// </summary>
		static char S = Path.DirectorySeparatorChar;

		// a new score with pages in its own folder, added as the importers add them
		static string NewScore(string name, int pages)
		{
			// Reset first so the new score is the only open tab and Score refers to it.
			Ui.Reset();
			string folder = Ui.NewScore(name);
			// Pages go in a subfolder named after the score, which is what the saved file lists as
			// "Full" + S + "p1.png".
			Directory.CreateDirectory(Path.Combine(folder, name));
			for(int i = 1; i <= pages; i++)
				AddPage(Ui.Image(Path.Combine(folder, name, "p" + i + ".png"), 400, 600));
			return folder;
		}

		static void AddPage(string file)
		{
			// Runs as one UI-thread step. SetPages is called after InsertPage so the preview shows
			// the new page, and UpdateMenus runs last so the menus see the new page count.
			Ui.Run(delegate
			{
				Main.SelectedScore.InsertPage(file);
				Main.SelectedScore.DisplayThisPage(0);
				Main.PreviewWindow.SetPages(Main.SelectedScore.GetFilesList());
				Main.UpdateMenus();
			});
		}

		// picks a file in the program's open or save dialog
		static void PickFile(Func<FileDialog> dialog, string title, string file)
		{
			// Waits for the dialog's window by its title first. The dialog object is then fetched
			// again inside Ui.Run, so its private name box and open/save button are used on the UI
			// thread.
			Ui.Dialog(title);
			Ui.Run(delegate
			{
				Ui.Field<ComboBox>(dialog(), "fileNameComboBox").Text = file;
				Ui.Field<Button>(dialog(), "openSaveButton").PerformClick();
			});
		}

		static string NewScoreRefused(string folder, string name)
		{
			// Counts the open scores before trying, so a refused name can be shown to leave no tab
			// behind.
			int open = Ui.Run(() => Main.ScoreCount);
			// The menu command blocks on the modal NewScoreDialog and then on the refusal message,
			// so it runs as a task that finishes only after both are answered.
			Task t = Ui.Start(() => Ui.Menu("File", "New Score"));
			Form dialog = Ui.Dialog("NewScoreDialog");
			Ui.Run(delegate
			{
				Ui.Field<TextBox>(dialog, "folderBox").Text = folder;
				Ui.Field<TextBox>(dialog, "nameBox").Text = name;
			});
			Ui.Click(dialog, "OK");
			string message = Ui.Answer("OK");
			// Waiting here makes sure the command has returned before the score count is compared.
			Ui.Wait(t);
			Assert.Equal(open, Ui.Run(() => Main.ScoreCount));
			return message;
		}

		// a score with two pages, a snapshot, timings, metronome options, audio file and a section
		static string FullScore()
		{
			string folder = NewScore("Full", 2);
			// The audio file only has to exist, so one character is enough.
			File.WriteAllText(Path.Combine(folder, "song.wav"), "x");
			Ui.Run(delegate
			{
				ScoreForm s = Main.SelectedScore;
				// These two arguments become the lines "1" and "250" after the snapshot count in
				// the saved file.
				s.AddSnapshot(1, 250);
				s.AddAutoScrollPoint(1500);
				s.MetronomeBeats = 3; s.MetronomeTempo = 90; s.MetronomeSeen = true; s.MetronomeHeard = false; s.MetronomeCountIn = 2;
				s.AudioFile = Path.Combine(folder, "song.wav");
				s.SectionAdd(new Section { C37 = "Intro", A37 = 1.5, B37 = 12.25 });
			});
			return folder;
		}

		[Fact]
		public void NewScoreOpensAnEmptyScoreInATab()
		{
			Ui.Reset();
			string folder = Ui.NewScore("Song");
			Assert.Equal(1, Ui.Run(() => Main.ScoreCount));
			Assert.Equal("Song", Title);
			Assert.Equal(folder, Score.RootFolder);
			Assert.Equal(0, Ui.Run(() => Score.NumberOfPages));
			// Save Score is enabled even for a new score with no pages, while StartTests shows it
			// disabled with no score open.
			Assert.True(Ui.Run(() => Ui.FindMenu("File", "Save Score").Enabled));
		}

		[Fact]
		public void NewScoreRefusesMissingNamesSlashesAndAnExistingScore()
		{
			Ui.Reset();
			string folder = Ui.NewScore("Old");
			// Writing Old.vms is what makes the last attempt below find an existing score.
			Ui.Run(() => Main.SelectedScore.Save());
			Assert.Equal("Invalid folder or score name.", NewScoreRefused("", "Song"));
			Assert.Equal("Invalid folder or score name.", NewScoreRefused(folder, ""));
			Assert.Equal("Invalid score name", NewScoreRefused(folder, "a/b"));
			Assert.Equal("Score already exists", NewScoreRefused(folder, "Old"));
		}

		[Fact]
		public void SaveWritesTheVersion13File()
		{
			string folder = FullScore();
			Ui.Menu("File", "Save Score");
			string[] lines = File.ReadAllLines(Path.Combine(folder, "Full.vms"));
			// Expected lines in order: the version, the page count, two relative page paths, the
			// snapshot count with the 1 and 250 given to AddSnapshot, two zeros, the timing count
			// and 1500, and the metronome values with true and false as 1 and 0. After those come
			// the audio path and "1", the section's name and numbers formatted in the current
			// culture, and a final "1".
			Assert.Equal(new string[] { "1.3", "2", "Full" + S + "p1.png", "Full" + S + "p2.png", "1", "1", "250", "0", "0", "1", "1500",
				"3", "90", "1", "0", "2", Path.Combine(folder, "song.wav"), "1", "Intro", 1.5.ToString(), 12.25.ToString(), "1" }, lines);
			Assert.Equal("Full", Title);
		}

		[Fact]
		public void CtrlSSavesAndTheScoreClosesAfterwards()
		{
			string folder = NewScore("Keys", 1);
			// Calls the score's private key-up handler directly, as if Control+S had been released
			// over it.
			Ui.Call(Score, "OnKeyUp", Score, new KeyEventArgs(Keys.Control | Keys.S));
			Assert.True(File.Exists(Path.Combine(folder, "Keys.vms")));
			Assert.False(Ui.Run(() => Score.Modified));
			// With Modified cleared, Close Score opens no prompt; a prompt here would block this
			// synchronous menu call.
			Ui.Menu("File", "Close Score");
			Assert.Equal(0, Ui.Run(() => Main.ScoreCount));
		}

		[Fact]
		public void TheTabTitleHasAStarWhileChangesAreUnsaved()
		{
			string folder = NewScore("Star", 0);
			Assert.Equal("Star", Title);
			AddPage(Ui.Image(Path.Combine(folder, "Star", "p.png"), 400, 600));
			Assert.Equal("Star*", Title);
			Ui.Menu("File", "Save Score");
			Assert.Equal("Star", Title);
		}

		[Fact]
		public void OpenScoreReadsBackWhatSaveWrote()
		{
			string folder = FullScore();
			// The start snapshot is kept by the preview panel and is written into the file by the
			// save below.
			Ui.Run(() => Main.PreviewWindow.SetStartSnapshot(1));
			// Zoom Out scales the snapshot too: 250 × 0.9 is the 225 expected after reopening.
			Ui.Menu("View", "Zoom Out");
			Ui.Menu("File", "Save Score");
			// Closes the score without asking, so the open below really reads it back from the
			// file rather than reselecting a tab.
			Ui.Reset();
			string file = Path.Combine(folder, "Full.vms");
			Task t = Ui.Start(() => Ui.Menu("File", "Open Score"));
			PickFile(() => Ui.Field<OpenFileDialog>(Main, "openScoreDialog"), "VMS Scores", file);
			Ui.Wait(t);
			ScoreForm s = Score;
			Assert.Equal("Full", Title);
			Assert.Equal(2, Ui.Run(() => s.NumberOfPages));
			// pages are kept by their full path, not by one the working folder of the next score opened changes
			Assert.Equal(Path.Combine(folder, "Full", "p1.png"), Ui.Run(() => ((Page)s.GetFilesList()[0]).GetPath()));
			Assert.Equal(1, Ui.Run(() => s.SnapshotCount()));
			Assert.Equal(1, Ui.Run(() => s.GetScrollData(0).A15));
			Assert.Equal(225, Ui.Run(() => s.GetScrollData(0).B15));
			// The start read back lands in the preview panel, while the score's own
			// StartingSnapshot stays 0.
			Assert.Equal(1, Ui.Run(() => Main.PreviewWindow.GetStartSnapshot()));
			Assert.Equal(0, Ui.Run(() => s.StartingSnapshot));
			Assert.Equal(new ArrayList { 1500u }, Ui.Run(() => s.AutoScrollData));
			Assert.Equal(new object[] { 3, 90, true, false, 2 }, Ui.Run(() => new object[] { s.MetronomeBeats, s.MetronomeTempo, s.MetronomeSeen, s.MetronomeHeard, s.MetronomeCountIn }));
			// Opening the score also copies its metronome settings into the main window's
			// metronome dialog; the values are the same, listed in the dialog's property order.
			Assert.Equal(new object[] { 90, 3, false, true, 2 }, Ui.Run(() => new object[] { Main.MetronomeDialog.Tempo, Main.MetronomeDialog.Beats, Main.MetronomeDialog.Heard, Main.MetronomeDialog.Seen, Main.MetronomeDialog.CountIn }));
			Assert.Equal(Path.Combine(folder, "song.wav"), Ui.Run(() => s.AudioFile));
			Section intro = (Section)Ui.Field<ArrayList>(s, "sections")[0];
			Assert.Equal(new object[] { "Intro", 1.5, 12.25 }, new object[] { intro.C37, intro.A37, intro.B37 });
			Assert.Equal(0.9, Ui.Run(() => s.ScoreScale), 6);
			// Loading a file leaves the score marked as unchanged.
			Assert.False(Ui.Run(() => s.Modified));
		}

		[Fact]
		public void AnOlderBinaryScoreOpens()
		{
			Ui.Reset();
			string folder = Path.Combine(Ui.Temp, "binary");
			Directory.CreateDirectory(folder);
			// The score data is built directly and written with BinaryFormatter, as an older
			// binary file rather than the text format.
			ScoreData d = new ScoreData();
			for(int i = 1; i <= 3; i++)
				d.A16.Add(Ui.Image(Path.Combine(folder, "b" + i + ".png"), 300, 500));
			d.B16.Add(new ScrollData { A15 = 1, B15 = 40 });
			d.F16 = 120; d.G16 = 4; d.H16 = true; d.I16 = true; d.J16 = 2; d.N16 = 0.81; d.P16 = 0;
			d.C16.Add(900u);
			string file = Path.Combine(folder, "Old.vms");
			using(FileStream fs = File.Create(file))
				new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(fs, d);
			// LoadScore is called directly, which skips the open dialog.
			Ui.Call(Main, "LoadScore", file);
			ScoreForm s = Score;
			Assert.Equal("Old", Title);
			// an evaluation copy loads two pages
			Assert.Equal(2, Ui.Run(() => s.NumberOfPages));
			Assert.Equal(40, Ui.Run(() => s.GetScrollData(0).B15));
			Assert.Equal(new object[] { 120, 4, true, true, 2 }, Ui.Run(() => new object[] { s.MetronomeBeats, s.MetronomeTempo, s.MetronomeSeen, s.MetronomeHeard, s.MetronomeCountIn }));
			// Compared without tolerance, so the value must come back exactly as assigned.
			Assert.Equal(0.81, Ui.Run(() => s.ScoreScale));
			Assert.Equal(new ArrayList { 900u }, Ui.Run(() => s.AutoScrollData));
			// a binary score holding any other kind of object is refused
			d.C16.Add(new Version(1, 0));
			file = Path.Combine(folder, "Other.vms");
			using(FileStream fs = File.Create(file))
				new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(fs, d);
			// The refusal shows a message box naming the type, so the load runs as a task until
			// that box is answered.
			Task t = Ui.Start(() => Ui.Call(Main, "LoadScore", file));
			Assert.Contains("System.Version", Ui.Answer("OK"));
			Ui.Wait(t);
			// The selected score afterward holds no timings, not even the 900 that came before the
			// refused object.
			Assert.Empty(Ui.Run(() => Score.AutoScrollData));
		}

		[Fact]
		public void SaveAsCopiesThePagesToTheNewFolder()
		{
			string folder = NewScore("First", 2);
			string target = Path.Combine(Ui.Temp, "saveas");
			// a page file of the same name already in the folder is replaced
			Directory.CreateDirectory(Path.Combine(target, "Copy"));
			// A 10×10 picture under the name the first page will be copied to, so the copy must
			// replace it.
			Ui.Image(Path.Combine(target, "Copy", "p1.png"), 10, 10);
			Task t = Ui.Start(() => Ui.Menu("File", "Save Score As"));
			PickFile(() => Ui.Field<SaveFileDialog>(Main.SelectedScore, "saveFileDialog"), "Save Score As", Path.Combine(target, "Copy.vms"));
			Assert.Equal("Score saved as 'Copy'", Ui.Answer("OK"));
			Ui.Wait(t);
			Assert.True(File.Exists(Path.Combine(target, "Copy", "p1.png")));
			Assert.Equal(File.ReadAllBytes(Path.Combine(folder, "First", "p1.png")), File.ReadAllBytes(Path.Combine(target, "Copy", "p1.png")));
			Assert.True(File.Exists(Path.Combine(target, "Copy", "p2.png")));
			// Index 3 is the second page path: version, page count, then the first page come
			// before it.
			Assert.Equal("Copy" + S + "p2.png", File.ReadAllLines(Path.Combine(target, "Copy.vms"))[3]);
			Assert.Equal("Copy", Title);
			// The open score now refers to the copied pages, not the originals.
			Assert.Equal(Path.Combine(target, "Copy", "p1.png"), Ui.Run(() => ((Page)Main.SelectedScore.GetFilesList()[0]).GetPath()));
			// The main window goes on with the saved file: its folder and name, and opening it reselects the tab.
			Assert.Equal(target + "|Copy", Ui.Field<string>(Main, "currentFolder") + "|" + Ui.Field<string>(Main, "currentScoreName"));
			// Opening the file just saved reselects its tab instead of adding a second one.
			Ui.Call(Main, "LoadScore", Path.Combine(target, "Copy.vms"));
			Assert.Equal(1, Ui.Run(() => Main.ScoreCount));
			// Save As the same name again keeps the pages
			t = Ui.Start(() => Ui.Menu("File", "Save Score As"));
			Ui.Dialog("Save Score As");
			// Clicking save on an existing file raises an "already exists" message, which is
			// modal, so the click itself runs as a task.
			Task click = Ui.Start(() => PickFile(() => Ui.Field<SaveFileDialog>(Main.SelectedScore, "saveFileDialog"), "Save Score As", Path.Combine(target, "Copy.vms")));
			Assert.Contains("already exists", Ui.Answer("OK"));
			Ui.Wait(click);
			Assert.Equal("Score saved as 'Copy'", Ui.Answer("OK"));
			Ui.Wait(t);
			// Saving over its own page files keeps their content, still equal to the first score's
			// page.
			Assert.Equal(File.ReadAllBytes(Path.Combine(folder, "First", "p1.png")), File.ReadAllBytes(Path.Combine(target, "Copy", "p1.png")));
		}

		[Fact]
		public void CloseScoreAsksToSaveAChangedScore()
		{
			string folder = NewScore("Closing", 1);
			Task t = Ui.Start(() => Ui.Menu("File", "Close Score"));
			// Cancel keeps the score open.
			Assert.Equal("You have unsaved changes. Do you want to save your score?", Ui.Answer("Cancel"));
			Ui.Wait(t);
			Assert.Equal(1, Ui.Run(() => Main.ScoreCount));
			t = Ui.Start(() => Ui.Menu("File", "Close Score"));
			Ui.Answer("Yes");
			Assert.Equal("Score Saved", Ui.Answer("OK"));
			Ui.Wait(t);
			Assert.Equal(0, Ui.Run(() => Main.ScoreCount));
			Assert.True(File.Exists(Path.Combine(folder, "Closing.vms")));
		}

		[Fact]
		public void ExitAsksToSaveAChangedScore()
		{
			string folder = NewScore("Leaving", 1);
			// Calls the main window's closing handler directly with fresh event arguments, as when
			// the program is about to exit.
			Task t = Ui.Start(() => Ui.Call(Main, "OnFormClosing", Main, new CancelEventArgs()));
			Assert.Equal("Save changes to 'Leaving'?", Ui.Answer("Yes"));
			Assert.Equal("Score saved", Ui.Answer("OK"));
			Ui.Wait(t);
			Assert.True(File.Exists(Path.Combine(folder, "Leaving.vms")));
		}

		[Fact]
		public void AScoreGivenOnTheCommandLineOpensAtStart()
		{
			string folder = NewScore("Start", 2);
			Ui.Menu("File", "Save Score");
			Ui.Reset();
			string file = Path.Combine(folder, "Start.vms");
			Ui.Run(delegate
			{
				// Sets the private start-up file by reflection, as if the score had been given on
				// the command line, and then loads it the same way the window does.
				typeof(MainForm).GetField("startupScoreFile", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(Main, file);
			});
			Ui.Call(Main, "LoadScore", Ui.Field<string>(Main, "startupScoreFile"));
			Assert.Equal("Start", Title);
			Assert.Equal(2, Ui.Run(() => Score.NumberOfPages));
			// closed and opened again
			Ui.Menu("File", "Close Score");
			Ui.Call(Main, "LoadScore", file);
			// Loading the file of a score just closed opens exactly one tab again.
			Assert.Equal(1, Ui.Run(() => Main.ScoreCount));
		}

		[Fact]
		public void ZoomInAndOutScaleTheScoreAndItsSnapshots()
		{
			NewScore("Zoom", 1);
			Ui.Run(() => Main.SelectedScore.AddSnapshot(0, 900));
			// Saving first makes the star after zooming come from the zoom alone.
			Ui.Menu("File", "Save Score");
			Ui.Menu("View", "Zoom In");
			// One Zoom In from scale 1 gives 1/0.9 and moves the snapshot from 900 to 900 / 0.9 =
			// 1000; Zoom In is then disabled.
			Assert.Equal(1 / 0.9, Ui.Run(() => Score.ScoreScale), 6);
			Assert.Equal(1000, Ui.Run(() => Score.GetScrollData(0).B15));
			Assert.False(Ui.Run(() => Ui.FindMenu("View", "Zoom In").Enabled));
			Assert.Equal("Zoom*", Title);
			// Zoom Out returns the scale to 1 and the snapshot to 900, and Zoom In is enabled
			// again.
			Ui.Menu("View", "Zoom Out");
			Assert.Equal(1, Ui.Run(() => Score.ScoreScale), 6);
			Assert.Equal(900, Ui.Run(() => Score.GetScrollData(0).B15));
			Assert.True(Ui.Run(() => Ui.FindMenu("View", "Zoom In").Enabled));
		}
	}
}
