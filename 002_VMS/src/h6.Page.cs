using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace VMS
{
	public class h6
	{
		public h6(string file) { throw new NotImplementedException(); }
		public string C36() { throw new NotImplementedException(); }
		public void D36(string path) { throw new NotImplementedException(); }
		public int B36() { throw new NotImplementedException(); }
		public int E36() { throw new NotImplementedException(); }
		public int F36() { throw new NotImplementedException(); }
		public Image H36() { throw new NotImplementedException(); }
		public void A36() { throw new NotImplementedException(); }
		public void Dispose() { }
	}
}
