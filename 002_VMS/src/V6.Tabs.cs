using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace VMS
{
	public partial class V6
	{
		private void O24(object sender, EventArgs e) { }
	}
}
