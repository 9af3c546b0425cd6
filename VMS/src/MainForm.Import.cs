/*
 * Imports image files into the selected score. The chosen files are sorted by path, each is copied
 * into the score's folder unless it is already there, and each is inserted as a page. The preview
 * is then refreshed and page 0 is shown. In an evaluation copy, PagesAllowed caps how many files
 * go in.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;

namespace VMS
{
	public partial class MainForm
	{
		private OpenFileDialog importImagesDialog;

		// Pages the selected score may still take: an evaluation copy holds two per score or suite.
		internal int PagesAllowed()
		{
			if(Usage != "Eval")
				return int.MaxValue;
			Suite suite = SelectedScore.GetSuite();
			// Example: a score outside any suite that has one page may take 1 more. In a suite,
			// A39 takes the place of the page count. The result can be 0 or negative, which
			// callers treat as no room.
			return 2 - (suite == null ? SelectedScore.NumberOfPages : suite.A39());
		}

		// Shows a page of the selected score that an import added, and its pages in the preview.
		internal void ShowImportedPage(int index)
		{
			SelectedScore.DisplayThisPage(index);
			previewWindow.SetPages(SelectedScore.GetFilesList());
			previewWindow.ShowItems();
			previewWindow.SelectPage(index);
		}

		// Import images
		private void OnImportImages(object sender, EventArgs e)
		{
			if(importImagesDialog == null)
			{
				importImagesDialog = new OpenFileDialog();
				importImagesDialog.Multiselect = true;
				importImagesDialog.Filter = "Image files (*.png;*.jpg;*.jpeg;*.bmp;*.gif;*.tif;*.tiff)|*.png;*.jpg;*.jpeg;*.bmp;*.gif;*.tif;*.tiff|All files (*.*)|*.*";
				importImagesDialog.Title = "Import Images";
			}
			if(importImagesDialog.ShowDialog() == DialogResult.OK)
			{
				if(Usage == "Eval")
				{
					MessageBox.Show("The evaluation version of Virtual Music Stand can import up to two images per score or suite.\nThere are no limits on fully licensed copies.", "Evaluation Version");
					if(PagesAllowed() <= 0)
						return;
				}
				if(!CreateScoreFolders(currentFolder, currentScoreName))
				{
					return;
				}
				this.Cursor = Cursors.WaitCursor;
				string folder = Path.Combine(currentFolder, currentScoreName);
				ArrayList files = new ArrayList(importImagesDialog.FileNames);
				files.Sort();
				int allowed = PagesAllowed();
				// allowed is read once before the loop, because each InsertPage raises the page
				// count and PagesAllowed would shrink as pages go in.
				for(int i = 0; i < files.Count && i < allowed; i++)
				{
					string file = Path.Combine(folder, Path.GetFileName((string)files[i]));
					// Comparing full paths keeps a file that is already in the score folder from
					// being copied onto itself; any other file with the same name there is
					// overwritten.
					if(Path.GetFullPath(file) != Path.GetFullPath((string)files[i]))
						File.Copy((string)files[i], file, true);
					SelectedScore.InsertPage(file);
				}
				ShowImportedPage(0);
				this.Cursor = Cursors.Default;
				UpdateMenus();
				this.BringToFront();
			}
		}
	}
}
