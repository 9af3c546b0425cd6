using System;
using System.Windows.Forms;
using Twain;

namespace VMS.A8
{
	// The scanner: a TWAIN client of the source manager, working with the main window. V6's message
	// filter asks E19 about each window message while a scan runs and takes the image with F19.
	public class T8
	{
		private SourceManager manager;
		private string source;

		public void A19(IntPtr hwnd)
		{
			manager = new SourceManager(hwnd);
			source = manager.DefaultSource();
		}

		public void B19()
		{
			source = manager.UserSelect();
		}

		public bool C19()
		{
			return source != null;
		}

		// The source has one page whether it comes from the flatbed or the feeder.
		public void D19(bool flatbed)
		{
			manager.Acquire();
		}

		public bool E19(ref Message m)
		{
			return manager.XferReady(ref m);
		}

		// The transferred DIB: the caller frees it with Marshal.FreeHGlobal.
		public IntPtr F19()
		{
			return manager.Transfer();
		}

		public void H19()
		{
			manager.Close();
		}
	}
}
