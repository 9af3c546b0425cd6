using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace VMS.A4
{
	public delegate void C4(int min, int max, int value);

	public class B4
	{
		public static void E1(string licFile, string outFile, string key, C4 progress) { throw new NotImplementedException(); }
	}
}
