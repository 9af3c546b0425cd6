using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace VMS
{
	public class H6 : Form
	{
		public string FolderName { get { return null; } }
		public string ScoreName { get { return null; } }
	}
}
