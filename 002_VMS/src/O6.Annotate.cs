using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace VMS
{
	public partial class O6
	{
		private void OnPictureMouseMove(object sender, MouseEventArgs e) { }
		private void OnPictureMouseUp(object sender, MouseEventArgs e) { }
		public void RemoveShapesAt(Point topLeft, Point bottomRight) { }
	}
}
