using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace VMS.Annotation
{
	[Serializable]
	public class PageAnnotation
	{
		public void B5(Graphics g) { }
		public void C5() { }
		public void Dispose() { }
	}

	[Serializable]
	public class PageAnnotationList
	{
		ArrayList pages = new ArrayList();
		public void A4(PageAnnotation pa) { pages.Add(pa); }
		public PageAnnotation B4(int i) { return (PageAnnotation)pages[i]; }
		public void D4(int i) { pages.RemoveAt(i); }
	}
}
