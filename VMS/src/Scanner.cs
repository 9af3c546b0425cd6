using System;
using System.Windows.Forms;
using Twain;

namespace VMS
{
	// The scanner: a TWAIN client of the source manager, working with the main window. MainForm's message
	// filter asks IsTransferReady about each window message while a scan runs and takes the image with Transfer.
	public class Scanner
	{
		private SourceManager manager;
		private string source;

		public void Open(IntPtr hwnd)
		{
			manager = new SourceManager(hwnd);
			source = manager.DefaultSource();
		}

		public void SelectSource()
		{
			source = manager.UserSelect();
		}

		public bool HasSource()
		{
			return source != null;
		}

		// The source has one page whether it comes from the flatbed or the feeder.
		public void Acquire(bool flatbed)
		{
			manager.Acquire();
		}

		public bool IsTransferReady(ref Message m)
		{
			return manager.XferReady(ref m);
		}

		// The transferred DIB: the caller frees it with Marshal.FreeHGlobal.
		public IntPtr Transfer()
		{
			return manager.Transfer();
		}

		public void Close()
		{
			manager.Close();
		}
	}
}
