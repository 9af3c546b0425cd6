/*
 * Shows the file, start and end strings the caller passes in and returns the name typed into the
 * box; it does not format or check any of them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace VMS
{
	/// <summary>
	/// Asks for the name of a recorded section of the music file.
	/// </summary>
	public class SectionNameDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label lblFile;
		private System.Windows.Forms.Label lblStart;
		private System.Windows.Forms.Label lblEnd;
		/// <summary>
		/// TabIndex 0 puts the focus in this box when the dialog opens.
		/// </summary>
		private System.Windows.Forms.TextBox txtName;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;

		public SectionNameDialog()
		{
			this.InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.lblFile = new System.Windows.Forms.Label();
			this.lblStart = new System.Windows.Forms.Label();
			this.lblEnd = new System.Windows.Forms.Label();
			this.txtName = new System.Windows.Forms.TextBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 12);
			this.label1.Size = new System.Drawing.Size(48, 16);
			this.label1.Text = "File:";
			// 
			// lblFile
			// 
			this.lblFile.Location = new System.Drawing.Point(64, 12);
			this.lblFile.Size = new System.Drawing.Size(216, 16);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 36);
			this.label2.Size = new System.Drawing.Size(48, 16);
			this.label2.Text = "Start:";
			// 
			// lblStart
			// 
			this.lblStart.Location = new System.Drawing.Point(64, 36);
			this.lblStart.Size = new System.Drawing.Size(216, 16);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 60);
			this.label3.Size = new System.Drawing.Size(48, 16);
			this.label3.Text = "End:";
			// 
			// lblEnd
			// 
			this.lblEnd.Location = new System.Drawing.Point(64, 60);
			this.lblEnd.Size = new System.Drawing.Size(216, 16);
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(8, 88);
			this.label4.Size = new System.Drawing.Size(48, 16);
			this.label4.Text = "Name:";
			// 
			// txtName
			// 
			this.txtName.Location = new System.Drawing.Point(64, 86);
			this.txtName.Size = new System.Drawing.Size(216, 20);
			this.txtName.TabIndex = 0;
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(124, 120);
			this.btnOK.TabIndex = 1;
			this.btnOK.Text = "OK";
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(205, 120);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "Cancel";
			// 
			// SectionNameDialog
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(288, 154);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.lblFile);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.lblStart);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.lblEnd);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.txtName);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Section Name";
			this.ResumeLayout(false);
		}

		public void SetFile(string file)
		{
			this.lblFile.Text = file;
		}

		public void SetStart(string start)
		{
			this.lblStart.Text = start;
		}

		public void SetEnd(string end)
		{
			this.lblEnd.Text = end;
		}

		public string SectionName()
		{
			return this.txtName.Text;
		}
	}
}
