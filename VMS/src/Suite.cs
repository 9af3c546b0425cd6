using System;
using System.Collections;
using System.IO;

namespace VMS
{
	/// <summary>
	/// A suite: score files played one after another, kept in a .sui text file (one path a line).
	/// </summary>
	public class Suite
	{
		private ArrayList files = new ArrayList();
		private int selected;
		private int pageTotal;

		public void Load(string file)
		{
			files.Clear();
			foreach(string line in File.ReadAllLines(file))
			{
				if(line.Trim() != "")
					files.Add(line.Trim());
			}
			selected = 0;
		}

		public ArrayList GetScoreFiles()
		{
			return files;
		}

		// The score after the selected one, which becomes the selected one; null after the last.
		public string NextScore()
		{
			selected = Selected() + 1;
			return selected < files.Count ? (string)files[selected] : null;
		}

		public bool IsLastScore()
		{
			return Selected() >= files.Count - 1;
		}

		// The selected score is the one the main window shows, when it is in this suite.
		private int Selected()
		{
			string current = Normal(Program.MainWindow.SelectedScore.FilePath);
			for(int i = 0; i < files.Count; i++)
			{
				if(Normal((string)files[i]) == current)
					return i;
			}
			return selected;
		}

		private static string Normal(string path)
		{
			return path.Replace('\\', Path.DirectorySeparatorChar);
		}

		public int A39()
		{
			return pageTotal;
		}

		public void B39(int n)
		{
			pageTotal = n;
		}
	}
}
