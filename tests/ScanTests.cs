/*
 * Checks scanning from the File > Scan menu: choosing a device, scanning pages into the score
 * folder, and the evaluation limit of two pages. Select Device enables Scan Music. Pages arrive
 * after the menu call returns, so Scan polls the page count for up to 20 s.
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace VMS.Tests
{
	public class ScanTests
	{
		static void SelectDevice()
		{
			Task t = Ui.Start(() => Ui.Menu("File", "Scan", "Select Device"));
			Ui.Click(Ui.Dialog("Select Source"), "Select");
			Ui.Wait(t);
		}

		static void Scan(int pages)
		{
			Assert.True(Ui.Run(() => Ui.FindMenu("File", "Scan", "Scan Music").Enabled));
			Ui.Menu("File", "Scan", "Scan Music");
			DateTime end = DateTime.Now.AddSeconds(20);
			while(Ui.Run(() => Ui.Main.SelectedScore.NumberOfPages) < pages && DateTime.Now < end)
				Thread.Sleep(100);
			Assert.Equal(pages, Ui.Run(() => Ui.Main.SelectedScore.NumberOfPages));
		}

		[Fact]
		public void SelectDeviceEnablesScanningOrSaysThereIsNoScanner()
		{
			Ui.Reset();
			Ui.NewScore("select");
			SelectDevice();
			Assert.True(Ui.Run(() => Ui.FindMenu("File", "Scan", "Scan Music").Enabled));

			// With VMS_SCANNER set to none, selection reports no scanner and disables Scan Music;
			// the variable is cleared afterwards so other tests find a scanner.
			Environment.SetEnvironmentVariable("VMS_SCANNER", "none");
			try
			{
				Task t = Ui.Start(() => Ui.Menu("File", "Scan", "Select Device"));
				Assert.Equal("Unable to find a scanner", Ui.Answer("OK"));
				Ui.Wait(t);
				Assert.False(Ui.Run(() => Ui.FindMenu("File", "Scan", "Scan Music").Enabled));
			}
			finally
			{
				Environment.SetEnvironmentVariable("VMS_SCANNER", null);
			}
		}

		[Fact]
		public void ScanMusicSavesThePageIntoTheScoreFolderAndShowsIt()
		{
			Ui.Reset();
			string folder = Ui.NewScore("scanned");
			SelectDevice();
			Scan(1);
			// The first scan is saved in the score's folder as scanned_scan1.png and shown as page
			// 0, as wide as the screen's working area.
			string file = Path.Combine(folder, "scanned", "scanned_scan1.png");
			Assert.Equal(file, Ui.Run(() => ((Page)Ui.Main.SelectedScore.GetFilesList()[0]).GetPath()));
			Assert.Equal(0, Ui.Field<int>(Ui.Main.SelectedScore, "displayedPage"));
			using(Bitmap page = new Bitmap(file))
			{
				Assert.Equal(Ui.Run(() => SystemInformation.WorkingArea.Width), page.Width);
				// The stand-in's top staff line (y 120 of 827 wide, stored bottom-up) stays at the top.
				int y = 0;
				while(page.GetPixel(page.Width / 2, y).ToArgb() == Color.White.ToArgb())
					y++;
				Assert.InRange(y, 180, 192);
			}
			// After scanning, the message filter is off and the main form accepts input again.
			Assert.False(Ui.Field<bool>(Ui.Main, "messageFilterActive"));
			Assert.True(Ui.Run(() => Ui.Main.Enabled));
		}

		[Fact]
		public void EvaluationCopyRefusesAThirdScannedPage()
		{
			Ui.Reset();
			string folder = Ui.NewScore("eval");
			SelectDevice();
			Scan(1);
			Scan(2);
			// Two pages reach the evaluation limit and disable the menu, and calling ScanMusic
			// directly is still refused with a message.
			Assert.False(Ui.Run(() => Ui.FindMenu("File", "Scan", "Scan Music").Enabled));
			Task t = Ui.Start(() => Ui.Call(Ui.Main, "ScanMusic"));
			Assert.Contains("evaluation version", Ui.Answer("OK"));
			Ui.Wait(t);
			// A short wait lets any late scan land before checking that neither a page nor a file
			// was added.
			Thread.Sleep(500);
			Assert.Equal(2, Ui.Run(() => Ui.Main.SelectedScore.NumberOfPages));
			Assert.Equal(2, Directory.GetFiles(Path.Combine(folder, "eval")).Length);
		}
	}
}
