using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace VMS
{
	public class C6 : Form
	{
		public C6(bool autoScroll, int startSnapshot) { }
	}
}
