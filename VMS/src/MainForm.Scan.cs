using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace VMS
{
	public partial class MainForm
	{
		public bool PreFilterMessage(ref Message m)
		{
			if(!scanner.IsTransferReady(ref m))
				return false;
			OnScanTransfer(this, EventArgs.Empty);
			return true;
		}

		// Adds the scanned page to the selected score.
		private void AddScannedPage()
		{
			// The DIB comes in fixed memory, so its handle is its address.
			bitmapHandle = scanner.Transfer();
			infoPointer = bitmapHandle;
			pixelPointer = GetPixelInfo(infoPointer);
			// A BITMAPFILEHEADER in front of the DIB makes a .bmp the Bitmap class reads.
			int offset = 14 + (int)((long)pixelPointer - (long)infoPointer);
			byte[] bmp = new byte[offset + bitmapInfo.biSizeImage];
			bmp[0] = (byte)'B';
			bmp[1] = (byte)'M';
			BitConverter.GetBytes(bmp.Length).CopyTo(bmp, 2);
			BitConverter.GetBytes(offset).CopyTo(bmp, 10);
			Marshal.Copy(infoPointer, bmp, 14, bmp.Length - 14);
			Marshal.FreeHGlobal(bitmapHandle);

			string folder = Path.Combine(currentFolder, currentScoreName);
			string file;
			int n = 1;
			while(File.Exists(file = Path.Combine(folder, currentScoreName + "_scan" + n + ".png")))
				n++;
			using(Bitmap dib = new Bitmap(new MemoryStream(bmp)))
			using(Bitmap page = ResizeForAutoScroll(dib))
				page.Save(file, ImageFormat.Png);
			SelectedScore.InsertPage(file);
			ShowImportedPage(SelectedScore.NumberOfPages - 1);
			EndScan();
		}
	}
}
