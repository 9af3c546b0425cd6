using System.Windows.Forms;

namespace VMS
{
	public class E6 : Form
	{
	}
}
