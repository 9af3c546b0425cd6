// Stand-in for the TWAIN source manager and a scanner: these machines have neither. It offers one source,
// "Stand-in Scanner" (none when the environment variable VMS_SCANNER is "none"). Acquiring draws a white
// page with staves, holds it as a DIB (BITMAPINFOHEADER and 24-bit bottom-up pixels, Marshal.AllocHGlobal;
// the receiver frees it with Marshal.FreeHGlobal) and posts the transfer-ready event to the window, which
// reaches the application's message filters as a posted window message would.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Twain
{
	public class SourceManager
	{
		const int XferReadyMessage = 0x0400 + 0x101;
		IntPtr window;
		IntPtr image;

		public SourceManager(IntPtr hwnd)
		{
			window = hwnd;
		}

		public string[] Sources()
		{
			return Environment.GetEnvironmentVariable("VMS_SCANNER") == "none" ? new string[0] : new string[] { "Stand-in Scanner" };
		}

		public string DefaultSource()
		{
			string[] sources = Sources();
			return sources.Length > 0 ? sources[0] : null;
		}

		// The source selection dialog; null when there is no source or the user cancels.
		public string UserSelect()
		{
			string[] sources = Sources();
			if(sources.Length == 0)
				return null;
			using(Form form = new Form())
			{
				ListBox list = new ListBox();
				list.Items.AddRange(sources);
				list.SelectedIndex = 0;
				list.SetBounds(10, 10, 240, 80);
				Button select = new Button();
				select.Text = "Select";
				select.DialogResult = DialogResult.OK;
				select.SetBounds(90, 100, 75, 25);
				Button cancel = new Button();
				cancel.Text = "Cancel";
				cancel.DialogResult = DialogResult.Cancel;
				cancel.SetBounds(175, 100, 75, 25);
				form.Text = "Select Source";
				form.FormBorderStyle = FormBorderStyle.FixedDialog;
				form.MinimizeBox = form.MaximizeBox = form.ShowInTaskbar = false;
				form.StartPosition = FormStartPosition.CenterParent;
				form.ClientSize = new Size(260, 135);
				form.Controls.AddRange(new Control[] { list, select, cancel });
				form.AcceptButton = select;
				form.CancelButton = cancel;
				return form.ShowDialog(Control.FromHandle(window)) == DialogResult.OK ? (string)list.SelectedItem : null;
			}
		}

		// Scans one page and posts the transfer-ready event to the window.
		public void Acquire()
		{
			image = Page();
			Control.FromHandle(window).BeginInvoke((MethodInvoker)delegate
			{
				Message m = Message.Create(window, XferReadyMessage, IntPtr.Zero, IntPtr.Zero);
				Application.FilterMessage(ref m);
			});
		}

		// Is the window message this source's transfer-ready event?
		public bool XferReady(ref Message m)
		{
			return m.Msg == XferReadyMessage && m.HWnd == window && image != IntPtr.Zero;
		}

		// Native transfer: the DIB now belongs to the caller.
		public IntPtr Transfer()
		{
			IntPtr dib = image;
			image = IntPtr.Zero;
			return dib;
		}

		public void Close()
		{
			if(image != IntPtr.Zero)
				Marshal.FreeHGlobal(image);
			image = IntPtr.Zero;
		}

		static IntPtr Page()
		{
			int width = 827, height = 1169, stride = (width * 3 + 3) & ~3;
			IntPtr dib = Marshal.AllocHGlobal(40 + stride * height);
			// BITMAPINFOHEADER: size, width, height, planes 1 and 24 bits, no compression, image size, 100 dpi.
			Marshal.Copy(new int[] { 40, width, height, 1 | 24 << 16, 0, stride * height, 3937, 3937, 0, 0 }, 0, dib, 10);
			using(Bitmap page = new Bitmap(width, height, PixelFormat.Format24bppRgb))
			{
				using(Graphics g = Graphics.FromImage(page))
				{
					g.Clear(Color.White);
					for(int y = 120; y < height - 100; y += 130)
						for(int line = 0; line < 5; line++)
							g.DrawLine(Pens.Black, 60, y + line * 12, width - 60, y + line * 12);
				}
				BitmapData data = page.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
				byte[] row = new byte[stride];
				for(int y = 0; y < height; y++)
				{
					Marshal.Copy(data.Scan0 + y * data.Stride, row, 0, stride);
					Marshal.Copy(row, 0, dib + 40 + (height - 1 - y) * stride, stride);
				}
				page.UnlockBits(data);
			}
			return dib;
		}
	}
}
