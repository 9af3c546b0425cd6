using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace VMS
{
	public class T6 : Form
	{
		public string A22 { get { return ""; } }
		public Font TextEntryFont { get { return null; } }
	}
}
