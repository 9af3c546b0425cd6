/*
 * Checks the main window just after start: its evaluation title, six top menus, toolbar and
 * right-docked preview, that a lone "-d" argument sets debug mode without a start score, and that
 * the tab close button closes the score.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace VMS.Tests
{
	public class StartTests
	{
		[Fact]
		public void OpensAsEvaluationCopyWithMenusToolbarAndPreview()
		{
			Ui.Reset();
			Ui.Run(delegate
			{
				MainForm main = Ui.Main;
				Assert.Equal("Virtual Music Stand - Evaluation", main.Text);
				Assert.Equal(new[] { "File", "Edit", "View", "Play", "Recording", "Help" },
					main.Menu.MenuItems.Cast<MenuItem>().Select(m => m.Text.Replace("&", "")));
				Assert.False(Ui.FindMenu("File", "Save Score").Enabled);
				ToolBar toolBar = Ui.Field<ToolBar>(main, "toolBar");
				Assert.Equal(DockStyle.Top, toolBar.Dock);
				Control preview = main.PreviewWindow.Parent;
				Assert.Equal(DockStyle.Right, preview.Dock);
				Assert.True(preview.Visible);
				// The preview sits below the toolbar and in the right half of the window.
				Assert.True(preview.Top >= toolBar.Bottom && preview.Left > main.ClientSize.Width / 2);
			});
		}

		[Fact]
		public void TheDebugSwitchAloneOpensNoScore()
		{
			Ui.Reset();
			Ui.Run(delegate
			{
				// Set before building a second window, whose constructor reads the arguments; then
				// cleared so later windows start without them.
				Program.Arguments = new System.Collections.ArrayList { "-d" };
				using(MainForm started = new MainForm())
				{
					Assert.Null(Ui.Field<string>(started, "startupScoreFile"));
					Assert.True(Ui.Field<bool>(started, "debugMode"));
				}
				Program.Arguments = new System.Collections.ArrayList();
			});
		}

		[Fact]
		public void TabCloseButtonClosesTheScore()
		{
			Ui.Reset();
			Ui.NewScore("closing");
			Ui.Run(delegate
			{
				Crownwood.Magic.Controls.TabControl tabs = Ui.Main.ScoreDisplayControl;
				Assert.Equal("closing", tabs.TabPages[0].Title);
				Ui.Field<Button>(tabs, "closeButton").PerformClick();
				Assert.Equal(0, tabs.TabPages.Count);
				Assert.Null(Ui.Main.SelectedScore);
				// With its last page closed the tab control hides itself.
				Assert.False(tabs.Visible);
			});
		}
	}
}
