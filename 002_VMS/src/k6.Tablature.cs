using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace VMS
{
	public class k6
	{
		public void B40(string tablature) { }
		public void C40(Font font, string folder) { }
	}
}
