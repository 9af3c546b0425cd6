using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace VMS
{
	public partial class V6
	{
		public bool PreFilterMessage(ref Message m) { return false; }
		private void a87b24() { }
	}
}
