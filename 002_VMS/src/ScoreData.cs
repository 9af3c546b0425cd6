using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace VMS
{
	[Serializable]
	public class ScoreData
	{
		public ArrayList A16 = new ArrayList();
		public ArrayList B16 = new ArrayList();
		public ArrayList C16 = new ArrayList();
		public string D16 = "2.0";
		public int E16;
		public int F16;
		public int G16;
		public bool H16;
		public bool I16;
		public int J16;
		public string K16 = "";
		public ArrayList M16 = new ArrayList();
		public double N16 = 1;
		public Annotation.PageAnnotationList O16 = new Annotation.PageAnnotationList();
		public int P16 = -1;
		public int Q16;
		public void Dispose() { }
	}
}
