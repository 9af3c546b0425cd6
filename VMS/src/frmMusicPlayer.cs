using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.CodeDom;
using System.IO;
using System.Windows.Forms;

namespace VMS
{
	/// <summary>
	/// Music player used to play a track and record sections of it.
	/// </summary>
	public class frmMusicPlayer : System.Windows.Forms.Form
	{
		private AxWMPLib.AxWindowsMediaPlayer mediaPlayer;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.TextBox txtFile;
		private System.Windows.Forms.Button btnBrowse;
		private System.Windows.Forms.TrackBar trackBarRate;
		private System.Windows.Forms.TrackBar trackBarFilePos;

		private System.Windows.Forms.Button btnStop;
		private System.Windows.Forms.Button btnPlay;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.Windows.Forms.Label lblRec;
		private System.Windows.Forms.PictureBox imgLED;
		private bool recording=false;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.ComponentModel.IContainer components;
		private ArrayList sections = new ArrayList();
		private System.Windows.Forms.ListBox lbSections;
		private System.Windows.Forms.Button btnSecNext;
		private System.Windows.Forms.Button btnSecPrev;
		private System.Windows.Forms.Button btnSecStop;
		private System.Windows.Forms.Button btnSecPlay;
		private System.Windows.Forms.Timer sectionTimer;
		private double sectionCounter=0; // Counter used for keeping track of section play length.
		private double sectionEnd=0; // Position at which the current section should stop playing.
		private System.Windows.Forms.Timer positionTimer;
		private ContextMenu sectionMenu;
		private bool paused=false;
		private bool sectionPaused=false;
		private System.Windows.Forms.CheckBox btnPause;
		private System.Windows.Forms.CheckBox btnSecPause;
		private System.Windows.Forms.MenuItem menuName;
		private System.Windows.Forms.MenuItem menuDelete;
		private bool dragging=false;
		private bool sectionPlaying;
		private Section currentSection;

		public frmMusicPlayer()
		{
			//
			// Required for Windows Form Designer support
			//
			this.InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new
				System.Resources.ResourceManager(typeof(frmMusicPlayer));
			this.mediaPlayer = new AxWMPLib.AxWindowsMediaPlayer();
			this.btnClose = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.btnPause = new System.Windows.Forms.CheckBox();
			this.imgLED = new System.Windows.Forms.PictureBox();
			this.lblRec = new System.Windows.Forms.Label();
			this.trackBarFilePos = new System.Windows.Forms.TrackBar();
			this.txtFile = new System.Windows.Forms.TextBox();
			this.btnBrowse = new System.Windows.Forms.Button();
			this.btnStop = new System.Windows.Forms.Button();
			this.btnPlay = new System.Windows.Forms.Button();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.label6 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.trackBarRate = new System.Windows.Forms.TrackBar();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.btnSecNext = new System.Windows.Forms.Button();
			this.btnSecPrev = new System.Windows.Forms.Button();
			this.btnSecStop = new System.Windows.Forms.Button();
			this.btnSecPlay = new System.Windows.Forms.Button();
			this.lbSections = new System.Windows.Forms.ListBox();
			this.sectionMenu = new System.Windows.Forms.ContextMenu();
			this.menuName = new System.Windows.Forms.MenuItem();
			this.menuDelete = new System.Windows.Forms.MenuItem();
			this.btnSecPause = new System.Windows.Forms.CheckBox();
			this.sectionTimer = new System.Windows.Forms.Timer(this.components);
			this.positionTimer = new System.Windows.Forms.Timer(this.components);
			((System.ComponentModel.ISupportInitialize)(this.mediaPlayer)).BeginInit();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.trackBarFilePos)).BeginInit();
			this.groupBox2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.trackBarRate)).BeginInit();
			this.groupBox3.SuspendLayout();
			this.SuspendLayout();
			// 
			// mediaPlayer
			// 
			this.mediaPlayer.Enabled = true;
			this.mediaPlayer.Location = new System.Drawing.Point(324, 474);
			this.mediaPlayer.Name = "mediaPlayer";
			this.mediaPlayer.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("mediaPlayer.OcxState")));
			this.mediaPlayer.Size = new System.Drawing.Size(1, 1);
			this.mediaPlayer.TabIndex = 0;
			this.mediaPlayer.PlayStateChange += new AxWMPLib._WMPOCXEvents_PlayStateChangeEventHandler(this.mediaPlayer_PlayStateChange);
			// 
			// btnClose
			// 
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnClose.Location = new System.Drawing.Point(168, 474);
			this.btnClose.Name = "btnClose";
			this.btnClose.TabIndex = 7;
			this.btnClose.Text = "Close";
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.btnPause);
			this.groupBox1.Controls.Add(this.imgLED);
			this.groupBox1.Controls.Add(this.lblRec);
			this.groupBox1.Controls.Add(this.trackBarFilePos);
			this.groupBox1.Controls.Add(this.txtFile);
			this.groupBox1.Controls.Add(this.btnBrowse);
			this.groupBox1.Controls.Add(this.btnStop);
			this.groupBox1.Controls.Add(this.btnPlay);
			this.groupBox1.Location = new System.Drawing.Point(8, 10);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(392, 136);
			this.groupBox1.TabIndex = 8;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Playback";
			// 
			// btnPause
			// 
			this.btnPause.Appearance = System.Windows.Forms.Appearance.Button;
			this.btnPause.Enabled = false;
			this.btnPause.Image = ((System.Drawing.Image)(resources.GetObject("btnPause.Image")));
			this.btnPause.Location = new System.Drawing.Point(74, 50);
			this.btnPause.Name = "btnPause";
			this.btnPause.Size = new System.Drawing.Size(26, 26);
			this.btnPause.TabIndex = 15;
			this.btnPause.CheckedChanged += new System.EventHandler(this.btnPause_CheckedChanged);
			// 
			// imgLED
			// 
			this.imgLED.Enabled = false;
			this.imgLED.Image = ((System.Drawing.Image)(resources.GetObject("imgLED.Image")));
			this.imgLED.Location = new System.Drawing.Point(266, 50);
			this.imgLED.Name = "imgLED";
			this.imgLED.Size = new System.Drawing.Size(32, 32);
			this.imgLED.TabIndex = 14;
			this.imgLED.TabStop = false;
			this.imgLED.Click += new System.EventHandler(this.imgLED_Click);
			// 
			// lblRec
			// 
			this.lblRec.ForeColor = System.Drawing.Color.Red;
			this.lblRec.Location = new System.Drawing.Point(204, 58);
			this.lblRec.Name = "lblRec";
			this.lblRec.Size = new System.Drawing.Size(56, 16);
			this.lblRec.TabIndex = 13;
			this.lblRec.Text = "Recording";
			this.lblRec.Visible = false;
			// 
			// trackBarFilePos
			// 
			this.trackBarFilePos.Enabled = false;
			this.trackBarFilePos.Location = new System.Drawing.Point(8, 84);
			this.trackBarFilePos.Maximum = 100;
			this.trackBarFilePos.Name = "trackBarFilePos";
			this.trackBarFilePos.Size = new System.Drawing.Size(376, 45);
			this.trackBarFilePos.TabIndex = 11;
			this.trackBarFilePos.TickStyle = System.Windows.Forms.TickStyle.None;
			this.trackBarFilePos.MouseUp += new System.Windows.Forms.MouseEventHandler(this.trackBarFilePos_MouseUp);
			this.trackBarFilePos.ValueChanged += new System.EventHandler(this.trackBarFilePos_ValueChanged);
			this.trackBarFilePos.MouseDown += new System.Windows.Forms.MouseEventHandler(this.trackBarFilePos_MouseDown);
			// 
			// txtFile
			// 
			this.txtFile.Location = new System.Drawing.Point(8, 24);
			this.txtFile.Name = "txtFile";
			this.txtFile.Size = new System.Drawing.Size(288, 20);
			this.txtFile.TabIndex = 7;
			this.txtFile.Text = "";
			// 
			// btnBrowse
			// 
			this.btnBrowse.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.btnBrowse.Location = new System.Drawing.Point(304, 24);
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.TabIndex = 6;
			this.btnBrowse.Text = "Browse ...";
			this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
			// 
			// btnStop
			// 
			this.btnStop.Enabled = false;
			this.btnStop.Image = ((System.Drawing.Image)(resources.GetObject("btnStop.Image")));
			this.btnStop.Location = new System.Drawing.Point(41, 50);
			this.btnStop.Name = "btnStop";
			this.btnStop.Size = new System.Drawing.Size(26, 26);
			this.btnStop.TabIndex = 9;
			this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
			// 
			// btnPlay
			// 
			this.btnPlay.Enabled = false;
			this.btnPlay.Image = ((System.Drawing.Image)(resources.GetObject("btnPlay.Image")));
			this.btnPlay.Location = new System.Drawing.Point(8, 50);
			this.btnPlay.Name = "btnPlay";
			this.btnPlay.Size = new System.Drawing.Size(26, 26);
			this.btnPlay.TabIndex = 8;
			this.btnPlay.Click += new System.EventHandler(this.btnPlay_Click);
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.label6);
			this.groupBox2.Controls.Add(this.label5);
			this.groupBox2.Controls.Add(this.label4);
			this.groupBox2.Controls.Add(this.label2);
			this.groupBox2.Controls.Add(this.label3);
			this.groupBox2.Controls.Add(this.label1);
			this.groupBox2.Controls.Add(this.trackBarRate);
			this.groupBox2.Location = new System.Drawing.Point(8, 374);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(392, 88);
			this.groupBox2.TabIndex = 9;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Playback Rate";
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(17, 56);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(40, 15);
			this.label6.TabIndex = 14;
			this.label6.Text = "0.5";
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(81, 56);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(24, 15);
			this.label5.TabIndex = 13;
			this.label5.Text = "0.6";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(152, 56);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(24, 15);
			this.label4.TabIndex = 12;
			this.label4.Text = "0.7";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(221, 56);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(24, 15);
			this.label2.TabIndex = 11;
			this.label2.Text = "0.8";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(290, 56);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(24, 15);
			this.label3.TabIndex = 10;
			this.label3.Text = "0.9";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(360, 56);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(24, 23);
			this.label1.TabIndex = 8;
			this.label1.Text = "1.0";
			// 
			// trackBarRate
			// 
			this.trackBarRate.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.trackBarRate.LargeChange = 1;
			this.trackBarRate.Location = new System.Drawing.Point(8, 24);
			this.trackBarRate.Minimum = 5;
			this.trackBarRate.Name = "trackBarRate";
			this.trackBarRate.Size = new System.Drawing.Size(376, 45);
			this.trackBarRate.TabIndex = 7;
			this.trackBarRate.Value = 10;
			this.trackBarRate.ValueChanged += new System.EventHandler(this.trackBarRate_ValueChanged);
			// 
			// openFileDialog1
			// 
			this.openFileDialog1.Filter = "All supported music files|*.mp3;*.wav;*.wma|MP3 Files (*.mp3)|*.mp3|WAV Files (*" +
				".wav)|*.wav|Windows Media Audio (*.wma)|*.wma";
			this.openFileDialog1.Title = "Open Music File";
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.btnSecNext);
			this.groupBox3.Controls.Add(this.btnSecPrev);
			this.groupBox3.Controls.Add(this.btnSecStop);
			this.groupBox3.Controls.Add(this.btnSecPlay);
			this.groupBox3.Controls.Add(this.lbSections);
			this.groupBox3.Controls.Add(this.btnSecPause);
			this.groupBox3.Location = new System.Drawing.Point(8, 152);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(392, 216);
			this.groupBox3.TabIndex = 10;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "Recorded Sections";
			// 
			// btnSecNext
			// 
			this.btnSecNext.Enabled = false;
			this.btnSecNext.Image = ((System.Drawing.Image)(resources.GetObject("btnSecNext.Image")));
			this.btnSecNext.Location = new System.Drawing.Point(142, 180);
			this.btnSecNext.Name = "btnSecNext";
			this.btnSecNext.Size = new System.Drawing.Size(26, 26);
			this.btnSecNext.TabIndex = 15;
			this.btnSecNext.Click += new System.EventHandler(this.btnSecNext_Click);
			// 
			// btnSecPrev
			// 
			this.btnSecPrev.Enabled = false;
			this.btnSecPrev.Image = ((System.Drawing.Image)(resources.GetObject("btnSecPrev.Image")));
			this.btnSecPrev.Location = new System.Drawing.Point(109, 180);
			this.btnSecPrev.Name = "btnSecPrev";
			this.btnSecPrev.Size = new System.Drawing.Size(26, 26);
			this.btnSecPrev.TabIndex = 14;
			this.btnSecPrev.Click += new System.EventHandler(this.btnSecPrev_Click);
			// 
			// btnSecStop
			// 
			this.btnSecStop.Enabled = false;
			this.btnSecStop.Image = ((System.Drawing.Image)(resources.GetObject("btnSecStop.Image")));
			this.btnSecStop.Location = new System.Drawing.Point(43, 180);
			this.btnSecStop.Name = "btnSecStop";
			this.btnSecStop.Size = new System.Drawing.Size(26, 26);
			this.btnSecStop.TabIndex = 12;
			this.btnSecStop.Click += new System.EventHandler(this.btnSecStop_Click);
			// 
			// btnSecPlay
			// 
			this.btnSecPlay.Enabled = false;
			this.btnSecPlay.Image = ((System.Drawing.Image)(resources.GetObject("btnSecPlay.Image")));
			this.btnSecPlay.Location = new System.Drawing.Point(10, 180);
			this.btnSecPlay.Name = "btnSecPlay";
			this.btnSecPlay.Size = new System.Drawing.Size(26, 26);
			this.btnSecPlay.TabIndex = 11;
			this.btnSecPlay.Click += new System.EventHandler(this.btnSecPlay_Click);
			// 
			// lbSections
			// 
			this.lbSections.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.lbSections.ContextMenu = this.sectionMenu;
			this.lbSections.Location = new System.Drawing.Point(10, 24);
			this.lbSections.Name = "lbSections";
			this.lbSections.Size = new System.Drawing.Size(370, 147);
			this.lbSections.TabIndex = 0;
			this.lbSections.SelectedIndexChanged += new System.EventHandler(this.lbSections_SelectedIndexChanged);
			this.lbSections.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lbSections_MouseDown);
			this.lbSections.DoubleClick += new System.EventHandler(this.lbSections_DoubleClick);
			// 
			// sectionMenu
			// 
			this.sectionMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																			   this.menuName,
																			   this.menuDelete});
			this.sectionMenu.Popup += new System.EventHandler(this.sectionMenu_Popup);
			// 
			// menuName
			// 
			this.menuName.Index = 0;
			this.menuName.Text = "Name";
			this.menuName.Click += new System.EventHandler(this.menuName_Click);
			// 
			// menuDelete
			// 
			this.menuDelete.Index = 1;
			this.menuDelete.Text = "Delete";
			this.menuDelete.Click += new System.EventHandler(this.menuDelete_Click);
			// 
			// btnSecPause
			// 
			this.btnSecPause.Appearance = System.Windows.Forms.Appearance.Button;
			this.btnSecPause.Enabled = false;
			this.btnSecPause.Image = ((System.Drawing.Image)(resources.GetObject("btnSecPause.Image")));
			this.btnSecPause.Location = new System.Drawing.Point(76, 180);
			this.btnSecPause.Name = "btnSecPause";
			this.btnSecPause.Size = new System.Drawing.Size(26, 26);
			this.btnSecPause.TabIndex = 16;
			this.btnSecPause.CheckedChanged += new System.EventHandler(this.btnSecPause_CheckedChanged);
			// 
			// sectionTimer
			// 
			this.sectionTimer.Interval = 250;
			this.sectionTimer.Tick += new System.EventHandler(this.sectionTimer_Tick);
			// 
			// positionTimer
			// 
			this.positionTimer.Interval = 250;
			this.positionTimer.Tick += new System.EventHandler(this.positionTimer_Tick);
			// 
			// frmMusicPlayer
			// 
			this.AcceptButton = this.btnClose;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(408, 504);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.mediaPlayer);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MaximumSize = new System.Drawing.Size(416, 538);
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(416, 538);
			this.Name = "frmMusicPlayer";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Music Player";
			this.Load += new System.EventHandler(this.frmMusicPlayer_Load);
			this.MouseEnter += new System.EventHandler(this.frmMusicPlayer_MouseEnter);
			((System.ComponentModel.ISupportInitialize)(this.mediaPlayer)).EndInit();
			this.groupBox1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.trackBarFilePos)).EndInit();
			this.groupBox2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.trackBarRate)).EndInit();
			this.groupBox3.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		public void OpenPlayer(string file){
		}

		private void btnBrowse_Click(object sender, System.EventArgs e)
		{
			// Browse for a new file that needs to be opened. Handled by the "Browse" button.
			if(this.openFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK){			
				string file=this.openFileDialog1.FileName;
				this.txtFile.Text=file;

				// See if this file in the project folder or some other place off the hard drive.
				// If not in the project folder, ask user if it should be copied there. The
				// filename is then stored with the score.

				// Find the folder of the selected file.
				int lastSlash=file.LastIndexOf(Path.DirectorySeparatorChar);
				// OpenFileDialog returns a full path, so a separator is present. For example,
				// C:\music\a.mp3 gives C:\music. The comparison with the project folder is an
				// exact, case-sensitive string match.
				string dirPath=file.Substring(0,lastSlash);

				string scoreFolder=Path.Combine(Program.MainWindow.RootDir,Program.MainWindow.SelectedScore.ScoreName);

				if(dirPath!=scoreFolder){
					if(MessageBox.Show("Do you want to copy this file to your VMS project folder?",
						"Open Music",MessageBoxButtons.YesNo)==DialogResult.Yes){

						string name=file.Substring(lastSlash+1,file.Length-lastSlash-1);
						string newFilePath;
						try{
							// The copy happens only when this call returns true. File.Copy throws
							// if the target already exists, and the catch then leaves file
							// pointing at the original.
							if(Program.MainWindow.CreateScoreFolders(Program.MainWindow.RootDir,Program.MainWindow.SelectedScore.ScoreName)==true){
								newFilePath=Path.Combine(scoreFolder,name);
								File.Copy(file,newFilePath);
								file=newFilePath;
								this.txtFile.Text=file;
							}
						}
						catch(Exception ex){
							MessageBox.Show("File copy error: "+ex.Message);
						}
					}
				}

				// Enable play and stop buttons. The record LED is enabled only while playing.
				this.btnPlay.Enabled=true;
				this.btnStop.Enabled=true;
				this.btnPause.Enabled=false;
				if(this.mediaPlayer.playState == WMPLib.WMPPlayState.wmppsPlaying){
					this.imgLED.Enabled=true;
				}

				// This runs after the copy, so the score stores the copy's path when the copy
				// succeeded.
				Program.MainWindow.SelectedScore.AudioFile=file;
				this.mediaPlayer.URL=file;
			}
		}

		private void btnPlay_Click(object sender, System.EventArgs e)
		{
			// Play button clicked.
			if(this.paused==true){				
				// Unchecking raises CheckedChanged, and with paused still true its handler already
				// resumes playback, restarts the timer and clears paused.
				this.btnPause.Checked=false; // Disable pause.

				this.mediaPlayer.Ctlcontrols.play();

				this.positionTimer.Start();

				this.paused=false;
			}
			else{				
				// Converts slider track value to the position within the file, in seconds.
				// This allows the slider track position to resume playback where the user left off.
				double position=(double)this.trackBarFilePos.Value/Convert.ToDouble(this.trackBarFilePos.Maximum)*this.mediaPlayer.currentMedia.duration;
				this.mediaPlayer.Ctlcontrols.currentPosition=position;

				mediaPlayer.Ctlcontrols.play();
	
				this.positionTimer.Start();

				// Enable pausing and clear the section selection.
				this.btnPause.Enabled=true;
				// Clearing the selection raises SelectedIndexChanged, which may enable Prev and
				// Next. The disables below must come after this line.
				this.lbSections.SelectedIndex=-1;

				// Disable the section track controls.
				this.btnSecPlay.Enabled=false;
				this.btnSecPause.Enabled=false;
				this.btnSecStop.Enabled=false;
				this.btnSecPrev.Enabled=false;
				this.btnSecNext.Enabled=false;

				this.trackBarFilePos.Enabled=true;
			}
			this.imgLED.Enabled=true;
		}

		private void btnStop_Click(object sender, System.EventArgs e)
		{
			// Stop button clicked.
			// A pause is released first, so that Play after Stop starts afresh from the slider.
			this.btnPause.Checked=false;
			this.sectionPlaying=false;
			this.mediaPlayer.Ctlcontrols.stop();
			this.positionTimer.Stop();

			// Disable the pause button and the record LED.
			this.btnPause.Enabled=false;
			this.imgLED.Enabled=false;
		}

		private void btnPause_CheckedChanged(object sender, System.EventArgs e)
		{
			// This method stops playback, but keeps track of the track's position.
			// The play button can be pressed to resume playback from that position.
			if(this.paused==true){
				// Continue playback.
				this.mediaPlayer.Ctlcontrols.play();
				this.positionTimer.Start();
				this.paused=false;
				this.imgLED.Enabled=true;
			}
			else{
				// Pause playback and keep track of position in cursor track.
				this.mediaPlayer.Ctlcontrols.pause();
				this.positionTimer.Stop();

				this.paused=true;
				this.imgLED.Enabled=false;
			}			
		}

		private void btnClose_Click(object sender, System.EventArgs e)
		{
			// This is the close button labeled "Close".
			// Close the music player form.
			Program.MainWindow.MusicFileRequested = false;
			// The form is hidden, not disposed, so the same instance with its sections and file
			// can be shown again.
			this.Hide();
		}

		private void imgLED_Click(object sender, System.EventArgs e)
		{
			string onImgName=Path.Combine(Program.InstallFolder,"bin","redled_on2.png");

			// Click the rec LED.
			if(this.recording == true){
				// A section is being recorded. End it now.
				this.EndSection(false);
			}
			else{
				// A section is not being recorded. Start a new 
				// section using the current playback position 
				// as the start point.
				((PictureBox)sender).Image.Dispose();
				((PictureBox)sender).Image=Image.FromFile(onImgName);
				this.lblRec.Visible=true;
				this.recording=true;

				// The main transport is locked while recording so the start point cannot be moved
				// mid-section. EndSection enables these again.
				this.btnPause.Enabled=false;
				this.btnStop.Enabled=false;
				this.btnPlay.Enabled=false;

				this.currentSection = new Section();
				// The start is captured at the click. The LED is only enabled while playing.
				this.currentSection.A37=this.mediaPlayer.Ctlcontrols.currentPosition;
			}
		}

		private void lbSections_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// This code enables or disables the next and
			// prev controls, depending on the current list
			// selection.
			int itemCount=this.lbSections.Items.Count;
			
			// With no section selected (-1) there is nothing to play, stop or pause.
			this.btnSecPlay.Enabled=this.lbSections.SelectedIndex>=0;
			this.btnSecStop.Enabled=this.lbSections.SelectedIndex>=0;
			this.btnSecPause.Enabled=this.lbSections.SelectedIndex>=0;

			// If not on the first list item, activate prev control.
			if(this.lbSections.SelectedIndex != 0)
			{				
				this.btnSecPrev.Enabled=true;
			}
			else{
				this.btnSecPrev.Enabled=false;
			}

			// If not on the last list item, activate next control.
			if(this.lbSections.SelectedIndex != itemCount-1)
			{				
				this.btnSecNext.Enabled=true;
			}
			else{
				this.btnSecNext.Enabled=false;
			}

		}

		private void btnSecPlay_Click(object sender, System.EventArgs e)
		{
			// Plays the currently selected section.

			this.sectionPlaying=true;

			if(this.sectionPaused==true){
				// Unchecking raises btnSecPause_CheckedChanged, which resumes playback and clears
				// sectionPaused while sectionPaused is still true.
				this.btnSecPause.Checked=false;

				this.mediaPlayer.Ctlcontrols.play();
				this.positionTimer.Start();
				this.sectionPaused=false;
			}
			else{				
				this.PlaySelectedSection();
			}
		}

		private void PlaySelectedSection()
		{
			if(this.lbSections.SelectedIndex < 0 || this.lbSections.SelectedIndex >= this.sections.Count){
				return;
			}

			// Stop track if it's currently playing. Stopping a playing section ends it in
			// mediaPlayer_PlayStateChange, so the new one is marked as playing after that.
			if(this.mediaPlayer.playState == WMPLib.WMPPlayState.wmppsPlaying){
				this.mediaPlayer.Ctlcontrols.stop();
			}
			this.sectionPlaying=true;

			// Disable main track controls.
			this.btnPlay.Enabled=false;
			this.btnStop.Enabled=false;
			this.btnPause.Enabled=false;
			this.btnSecPause.Enabled=true;
			this.imgLED.Enabled=false;
			this.trackBarFilePos.Enabled=true;

			int i=this.lbSections.SelectedIndex;

			Section section=(Section)this.sections[i];

			// Set the player's current time to the beginning of the selected section.
			this.mediaPlayer.Ctlcontrols.currentPosition=section.A37;
			this.sectionEnd=section.B37;
			// The counter starts from the position after the seek, not from the stored start.
			this.sectionCounter=this.mediaPlayer.Ctlcontrols.currentPosition;
			this.sectionTimer.Start();
			this.positionTimer.Start();
			// The rate trackbar runs 5..10, and dividing by 10d gives 0.5..1.0. Integer division
			// by 10 would yield only 0 or 1.
			this.mediaPlayer.settings.rate=this.trackBarRate.Value/10d;
			this.mediaPlayer.Ctlcontrols.play(); // Begin playing the section.
		}

		private void sectionTimer_Tick(object sender, System.EventArgs e)
		{
			// The position is estimated, not read from the player. Each tick adds 0.25 s times the
			// rate, so 0.25 must match sectionTimer.Interval of 250 ms. At trackbar 7 (rate 0.7)
			// each tick adds 0.175 s, so a 3.5 s section stops after 20 ticks, about 5 s of wall
			// time.
			double tickSeconds=0.25;
			double rate=this.trackBarRate.Value/10d;
			double changeSec=tickSeconds*rate;

			this.sectionCounter+=changeSec;

			if(this.sectionCounter>this.sectionEnd){
				// Stop track.
				this.mediaPlayer.Ctlcontrols.stop();
				this.sectionTimer.Stop();
			}		
		}

		private void btnSecPrev_Click(object sender, System.EventArgs e)
		{
			// Called when the prev button is selected.
			if(this.lbSections.SelectedIndex > 0){
				this.lbSections.SelectedIndex--;
				this.sectionPlaying=true;
				this.PlaySelectedSection();
			}
		}

		private void btnSecNext_Click(object sender, System.EventArgs e)
		{
			// Called when the next button is selected.
			if(this.lbSections.SelectedIndex < this.lbSections.Items.Count-1){
				// Changing SelectedIndex raises SelectedIndexChanged, which updates Prev and Next
				// before the section plays.
				this.lbSections.SelectedIndex++;
				this.sectionPlaying=true;
				this.PlaySelectedSection();
			}
		}

		private void positionTimer_Tick(object sender, System.EventArgs e)
		{
			// Track the position of the playback. Called 4 times a second.
			if(this.mediaPlayer.currentMedia.duration >0 && this.dragging==false){
				// The slider runs 0..100, so value = position / duration * 100. For example, 30 s
				// into a 120 s track gives 25. The duration guard avoids dividing by zero before
				// media is loaded. The dragging check keeps the timer from moving the thumb during
				// a right-button drag.
				this.trackBarFilePos.Value=Convert.ToInt32(this.mediaPlayer.Ctlcontrols.currentPosition /
					this.mediaPlayer.currentMedia.duration *(double)this.trackBarFilePos.Maximum);
			}
		
		}

		private void sectionMenu_Popup(object sender, System.EventArgs e)
		{
			if(this.lbSections.SelectedIndex >=0 && this.lbSections.SelectedIndex < this.lbSections.Items.Count){
				this.menuDelete.Enabled=true;
				this.menuName.Enabled=true;
			}
			else{
				this.menuDelete.Enabled=false;
				this.menuName.Enabled=false;
			}

		}

		private void lbSections_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			int index=this.lbSections.IndexFromPoint(e.X,e.Y);
			// IndexFromPoint returns -1 when the click misses every item, so such a click clears
			// the selection and the popup then disables Name and Delete.
			this.lbSections.SelectedIndex=index;

		}

		private void menuDelete_Click(object sender, System.EventArgs e)
		{
			// Make sure an match actually exists!			
			if(this.lbSections.SelectedIndex >=0 && this.lbSections.SelectedIndex < this.lbSections.Items.Count){
				// All three removals use SelectedIndex, and the list box removal comes last
				// because removing the selected item changes SelectedIndex. This order keeps
				// sections, the score and the list box aligned by index.
				this.sections.RemoveAt(this.lbSections.SelectedIndex);
				Program.MainWindow.SelectedScore.SectionRemove(this.lbSections.SelectedIndex);
				this.lbSections.Items.RemoveAt(this.lbSections.SelectedIndex);

				this.btnSecPlay.Enabled=false;
				this.btnSecStop.Enabled=false;
				this.btnSecPause.Enabled=false;
				this.btnSecPrev.Enabled=false;
				this.btnSecNext.Enabled=false;
			}			
		}

		private void lbSections_DoubleClick(object sender, System.EventArgs e)
		{
			if(this.lbSections.SelectedIndex >= 0 && this.lbSections.SelectedIndex < this.lbSections.Items.Count){				
				this.sectionPlaying=true;
				this.PlaySelectedSection();
			}
		}

		private void frmMusicPlayer_MouseEnter(object sender, System.EventArgs e)
		{
				this.Focus();
		}

		private void trackBarFilePos_ValueChanged(object sender, System.EventArgs e)
		{
		}

		private void trackBarFilePos_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Mouse up event on the slider track.
			if(e.Button == MouseButtons.Right){					
				this.dragging=false;

				// Converts slider track value to the position within the file, in seconds.
				// This allows the slider track position to resume playback where the user left off.
				double position=(double)this.trackBarFilePos.Value/Convert.ToDouble(this.trackBarFilePos.Maximum)*this.mediaPlayer.currentMedia.duration;
				this.mediaPlayer.Ctlcontrols.currentPosition=position;
			}
		}

		private void trackBarFilePos_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Right){											
				this.dragging=true;
			}
		}

		private void menuName_Click(object sender, System.EventArgs e)
		{
			if(this.lbSections.SelectedIndex >=0 && this.lbSections.SelectedIndex < this.lbSections.Items.Count){
				int index=this.lbSections.SelectedIndex;
				Section s=(Section)this.sections[index];

				SectionNameDialog dialog=new SectionNameDialog();
				dialog.SetFile(Path.GetFileName(this.txtFile.Text));
				dialog.SetStart(s.A37+" s");
				dialog.SetEnd(s.B37+" s");
				if(dialog.ShowDialog() == DialogResult.OK){
					((Section)this.sections[index]).C37=dialog.SectionName();
					this.lbSections.Items[index]=dialog.SectionName();
					Program.MainWindow.SelectedScore.SectionNameChanged(index,dialog.SectionName());
				}
			}
		}

		private void btnSecStop_Click(object sender, System.EventArgs e)
		{
			// Called when uses clicks a section stop button.
			// Stop playback of the section track.
			this.mediaPlayer.Ctlcontrols.stop();
		}

		private void btnSecPause_CheckedChanged(object sender, System.EventArgs e)
		{
			// Pause on the section track under the playback.
			if(this.sectionPaused==true){
				this.mediaPlayer.Ctlcontrols.play();
				this.positionTimer.Start();
				this.sectionTimer.Start();
				this.sectionPaused=false;
				this.imgLED.Enabled=true;
			}
			else{
				this.mediaPlayer.Ctlcontrols.pause();
				this.positionTimer.Stop();
				this.sectionTimer.Stop();
				this.sectionPaused=true;
				this.imgLED.Enabled=false;
			}			
		}

		private void trackBarRate_ValueChanged(object sender, System.EventArgs e)
		{
			this.mediaPlayer.settings.rate=this.trackBarRate.Value/10d;
		}

		/// <summary>
		/// Set method for the sections list array.
		/// </summary>
		public ArrayList Sections {
			get { 
				return this.sections;
			} 
			set {
				this.sections.Clear();
				this.lbSections.Items.Clear();

				foreach(Section s in value){
					// Convert a section to text format.
					// The first two numbers are the start and end positions of the
					// section inside the recorded track.

					if(s.C37 == null || s.C37 == ""){
						// Unnamed sections use the same "start : end" text as EndSection, and
						// named ones show their name.
						string startText=String.Format("{0:#.##}",s.A37);
						string endText=String.Format("{0:#.##}",s.B37);
						string item=String.Concat(startText," : ",endText);						

						this.lbSections.Items.Add(item);
					}
					else{
						this.lbSections.Items.Add(s.C37);
					}
					this.sections.Add(s);
				}
			
			} 
		}

		/// <summary>
		/// Set method for the open music file.
		/// </summary>
		public string MediaFile {
			get {
				return this.mediaPlayer.URL;
			} 
			set {
				string s=value;
				if(s!=null) s=s.Trim();
				// The file is loaded only when the trimmed path names an existing file. Otherwise
				// the player and the controls are left unchanged.
				if(s!="" && s!=null){
					if(File.Exists(s)){
						this.mediaPlayer.URL=value;
						this.txtFile.Text=this.mediaPlayer.URL;
						this.mediaPlayer.Ctlcontrols.stop();
						this.btnPlay.Enabled=true;
						this.btnStop.Enabled=true;
						this.btnPause.Enabled=false;
						this.trackBarFilePos.Enabled=false;
						if(this.mediaPlayer.playState == WMPLib.WMPPlayState.wmppsPlaying){
							this.imgLED.Enabled=true;
						}
						// The slider is reset to 0 so that the next Play starts from the beginning
						// of the file.
						this.trackBarFilePos.Value=0;
					}
				}
			} 
		}

		/// <summary>
		/// Set method to reset the music player form.
		/// </summary>
		public void Reset()
		{
			// A pause or a recording left from the previous score ends here, not in the next one.
			this.btnPause.Checked=false;
			this.btnSecPause.Checked=false;
			this.mediaPlayer.Ctlcontrols.stop();
			this.sectionTimer.Stop();
			this.positionTimer.Stop();
			this.recording=false;
			this.lblRec.Visible=false;
			this.imgLED.Image.Dispose();
			this.imgLED.Image=Image.FromFile(Path.Combine(Program.InstallFolder,"bin","redled_off2.png"));
			this.txtFile.Clear();
			this.lbSections.Items.Clear();
			this.lbSections.SelectedIndex=-1;
			this.btnSecPlay.Enabled=false;
			this.btnSecPause.Enabled=false;
			this.btnSecStop.Enabled=false;
			this.btnSecPrev.Enabled=false;
			this.btnSecNext.Enabled=false;
			this.btnPlay.Enabled=false;
			this.btnStop.Enabled=false;
			this.btnPause.Enabled=false;
			this.imgLED.Enabled=false;
			this.trackBarFilePos.Enabled=false;
			this.sections.Clear();
						
		}

		private void frmMusicPlayer_Load(object sender, System.EventArgs e)
		{
			// The player control is 1x1 and hidden, so only its audio is used.
			this.mediaPlayer.Visible=false;
		}

		private void mediaPlayer_PlayStateChange(object sender, AxWMPLib._WMPOCXEvents_PlayStateChangeEvent e)
		{			
			// Playback has stopped while a section was playing.

			if(e.newState==(int)WMPLib.WMPPlayState.wmppsStopped && this.sectionPlaying==true){
				// Prevent stack overflow execution path.
				this.mediaPlayer.PlayStateChange-=new AxWMPLib._WMPOCXEvents_PlayStateChangeEventHandler(this.mediaPlayer_PlayStateChange);

				if(this.recording==true){
					this.EndSection(false);
				}

				this.sectionPlaying=false;

				this.btnPlay.Enabled=true;
				this.btnStop.Enabled=true;
				this.btnPause.Enabled=false;
				// A paused section is released, so that the next section play starts it afresh.
				this.btnSecPause.Checked=false;
				this.mediaPlayer.Ctlcontrols.stop();
				this.sectionTimer.Stop();
				this.positionTimer.Stop();
				this.imgLED.Enabled=false;
				this.btnSecPause.Enabled=false;
                
				this.mediaPlayer.PlayStateChange+=new AxWMPLib._WMPOCXEvents_PlayStateChangeEventHandler(this.mediaPlayer_PlayStateChange);
			}

			
			// The end of the track was reached while a section was being recorded.
			if(e.newState==(int)WMPLib.WMPPlayState.wmppsMediaEnded && this.recording==true){
				// Prevent stack overflow execution path.
				this.mediaPlayer.PlayStateChange-=new AxWMPLib._WMPOCXEvents_PlayStateChangeEventHandler(this.mediaPlayer_PlayStateChange);

				this.EndSection(true);

				this.mediaPlayer.PlayStateChange+=new AxWMPLib._WMPOCXEvents_PlayStateChangeEventHandler(this.mediaPlayer_PlayStateChange);
			}
			

		}

		// Called when the recording of a section ends.
		private void EndSection(bool endAtDuration){	
			string offImgName=Path.Combine(Program.InstallFolder,"bin","redled_off2.png");
			this.imgLED.Image.Dispose();
			this.imgLED.Image=Image.FromFile(offImgName);
			this.lblRec.Visible=false;
			this.recording=false;

			this.btnPause.Enabled=true;
			this.btnStop.Enabled=true;
			this.btnPlay.Enabled=true;

			// This path is taken when the media ends during recording, and it uses the full
			// duration as the end.
			if(endAtDuration){
				// Section ends at the end of the music clip.
				this.currentSection.B37=this.mediaPlayer.currentMedia.duration;
			}
                                                        
			else{
				// End of section recording will be at current playback position.
				this.currentSection.B37=this.mediaPlayer.Ctlcontrols.currentPosition;
			}

			// A section whose start or end lies outside 0..duration is dropped. An accepted one
			// goes to sections, the list box and the score together, keeping their indexes
			// aligned.
			if(this.currentSection.A37 >= 0 && this.currentSection.A37 <= this.mediaPlayer.currentMedia.duration && 
				this.currentSection.B37 >= 0 && this.currentSection.B37 <= this.mediaPlayer.currentMedia.duration)
			{
			
				this.sections.Add(this.currentSection);
				// "#.##" rounds to two decimals and drops leading zeros. For example, 3.456 gives
				// "3.46", 0.5 gives ".5", and 0 gives an empty string.
				string startText=String.Format("{0:#.##}",this.currentSection.A37);
				string endText=String.Format("{0:#.##}",this.currentSection.B37);
				string item=String.Concat(startText," : ",endText);				

				this.lbSections.Items.Add(item);
				Program.MainWindow.SelectedScore.SectionAdd(this.currentSection);	
			}
		}
	}
}
