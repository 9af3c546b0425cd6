/*
 * An empty Form subclass that adds nothing to Form.
 */
using System.Windows.Forms;

namespace VMS
{
	public class AuxiliaryForm : Form
	{
	}
}
