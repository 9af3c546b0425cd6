/*
 * Main application window that shows each open score as a tab in a docking tab control, with a
 * preview panel docked on the right, and sends menu and toolbar commands to the selected
 * ScoreForm, the preview panel, a scanner wrapper and the PDF and tablature importers. The scores
 * list runs parallel to the tab pages, and fileIndex maps each score's file path, or an
 * "undefinedN" placeholder, to its tab index; adding or closing a score must keep all three in
 * step. After most state changes UpdateMenus recomputes which commands are available, using the
 * selected score and the evaluation or full usage mode. Startup reads registry settings and
 * command-line arguments, validates stored license details, may query a web site for a newer
 * version, and then opens a startup suite or score. Scanning registers the form as an application
 * message filter, and EndScan removes it.
 */
using System;
using System.Drawing;
using System.Collections;
using System.IO;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Crownwood.Magic.Common;
using Crownwood.Magic.Docking;
using Microsoft.Win32;
namespace VMS
{
	public partial class MainForm : System.Windows.Forms.Form, System.Windows.Forms.IMessageFilter
	{ 
		#region Windows Form Designer generated code
		private StatusBar statusBar;
        private MainMenu mainMenu;

		private System.Windows.Forms.MenuItem menuFileSep4;
		private System.Windows.Forms.MenuItem menuFile;
		private System.Windows.Forms.MenuItem menuNewScore;
		private System.Windows.Forms.MenuItem menuOpenScore;
		private System.Windows.Forms.MenuItem menuCloseScore;
		
		private System.Windows.Forms.MenuItem menuScan;
		private System.Windows.Forms.MenuItem menuSelectDevice;
		private System.Windows.Forms.MenuItem menuHelp;

		/// <summary>
		/// Hosts the docked preview pane; the constructor makes _filler its inner control and the
		/// status bar its outer control.
		/// </summary>
		protected DockingManager _dockingManager;
		/// <summary>
		/// Tab area with one page per open score; its SelectedIndex indexes both scores and the
		/// values stored in fileIndex.
		/// </summary>
		protected Crownwood.Magic.Controls.TabControl _filler;
		protected Crownwood.Magic.Controls.TabControl.VisualAppearance _tabAppearance;
		protected VisualStyle _style;
		/// <summary>
		/// ScoreForm objects in the same order as _filler.TabPages. AddScoreTab appends to both,
		/// and CloseSelectedScore removes the same index from both.
		/// </summary>
		private System.Collections.ArrayList scores;
		private System.Windows.Forms.MenuItem menuFileSep1;
		private System.Windows.Forms.OpenFileDialog openScoreDialog;
		private System.Windows.Forms.MenuItem menuPlay;
		private System.Windows.Forms.MenuItem menuAbout;
		private System.Windows.Forms.MenuItem menuExit;
		/// <summary>
		/// Docking content that wraps previewWindow so the docking manager can place it on the
		/// right with a caption bar and no close button.
		/// </summary>
		private Crownwood.Magic.Docking.Content previewContent;
		private VMS.PreviewPanel previewWindow;
		/// <summary>
		/// Play window created by StartManualScroll or StartAutoScroll; each start replaces the
		/// reference with a new PlayForm.
		/// </summary>
		private PlayForm scrollForm;
		private System.Windows.Forms.MenuItem menuManualScroll;
		private System.Windows.Forms.MenuItem menuRecording;
		private System.Windows.Forms.MenuItem menuSaveScore;
		/// <summary>
		/// Folder of the score most recently created, loaded or saved under a new name. Scanning,
		/// PDF import and tablature import write into currentFolder\currentScoreName, and RootDir
		/// fills it from the registry when it is null.
		/// </summary>
		private string currentFolder;
		private string currentScoreName;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ImageList toolBarImages;
		private System.Windows.Forms.MenuItem menuMetronome;
		/// <summary>
		/// Score path from the first command-line argument, unless that argument is -d; OnFormLoad
		/// loads it when no startup suite was given.
		/// </summary>
		private string startupScoreFile;
		private MetronomeSetupDialog metronomeDialog;
		private System.Windows.Forms.MenuItem menuMetronomeSetup;
		private System.Windows.Forms.MenuItem menuMetronomeEnable;
		private System.Windows.Forms.MenuItem menuRecordTiming;
		/// <summary>
		/// Backing flag for MetronomeEnabled. OnMetronomeEnable flips it directly and the property
		/// setter keeps the menu check in step.
		/// </summary>
		private bool metronomeEnabled;
		/// <summary>
		/// Cursor to restore when the mouse leaves the toolbar or the tab area. The annotation tool
		/// handlers store their tool cursor here so that moving over the toolbar does not lose it.
		/// </summary>
		private Cursor savedCursor;
		private AuxiliaryForm auxiliaryForm;
		private System.Windows.Forms.MenuItem menuAutoScroll;
		private bool recordTiming;
		/// <summary>
		/// "Eval" until ValidateLicense finds matching license details and sets "Full".
		/// UpdateMenus, ScanMusic and OnImportPdf limit page counts while it is "Eval".
		/// </summary>
		private String usage;
		/// <summary>
		/// True from the point ScanMusic or ScanFromFeeder registers the form as a message filter
		/// until EndScan removes it, so the filter is added only once.
		/// </summary>
		private bool messageFilterActive;
		private Scanner scanner;
		private System.Windows.Forms.MenuItem menuScanMusic;
		private System.Windows.Forms.MenuItem menuSaveScoreAs;
		/// <summary>
		/// Passed to scanner.Acquire: true for a flatbed scan and false for the feeder.
		/// </summary>
		private bool useFlatbed;
		private System.Windows.Forms.MenuItem menuOpenMusicFile;
		private System.Windows.Forms.MenuItem menuFileSep5;
		frmMusicPlayer musicPlayer;
		bool musicFileRequested;
		private System.Windows.Forms.MenuItem menuHelpSep;
		private System.Windows.Forms.MenuItem menuImportLicense;
        private System.Windows.Forms.MenuItem menuPreferences;
		PreferencesDialog preferencesDialog;
		/// <summary>
		/// Pedal debounce value, 500 by default. The property setter accepts only positive values,
		/// so a stored 0 or negative keeps the previous one.
		/// </summary>
		private int antiBounceTimeout;
        private TablatureDialog tablatureDialog;
        private TablatureImporter tablatureImporter;
        /// <summary>
        /// Name of the input that moves forward; OnPreferences refuses to save it when it matches
        /// backControl.
        /// </summary>
        private string forwardControl;
        private System.Windows.Forms.MenuItem menuClearAutoScroll;
        private string backControl;
        private System.Windows.Forms.MenuItem menuHelpTopics;
        private System.Windows.Forms.Timer timer;
        /// <summary>
        /// Kept as text. ValidateLicense may replace it with the license's AspectRatio attribute,
        /// and FitsAspectRatio parses it, falling back to 1.5 when parsing fails.
        /// </summary>
        private string maxAspectRatio;
        private System.Windows.Forms.MenuItem menuView;
        private System.Windows.Forms.MenuItem menuEdit;
        private System.Windows.Forms.MenuItem menuZoomIn;
        private System.Windows.Forms.MenuItem menuZoomOut;
        private System.Windows.Forms.MenuItem menuEditSnapshots;
        private System.Windows.Forms.MenuItem menuPreviousSnapshot;
        private System.Windows.Forms.MenuItem menuNextSnapshot;
        private System.Windows.Forms.MenuItem menuSetStartPosition;
        private System.Windows.Forms.MenuItem menuDeleteSnapshot;
        private System.Windows.Forms.MenuItem menuEditSep2;
        private System.Windows.Forms.MenuItem menuEditSep3;
        private System.Windows.Forms.MenuItem menuEditSep4;
        private System.Windows.Forms.MenuItem menuInsertAbove;
        private System.Windows.Forms.MenuItem menuInsertBelow;
        private System.Windows.Forms.MenuItem menuTakeSnapshot;
        private System.Windows.Forms.MenuItem menuEditSep1;
        private System.Windows.Forms.MenuItem menuClearLastSnapshot;
        private System.Windows.Forms.MenuItem menuClearAllSnapshots;
        private System.Collections.ArrayList extraItems;
        /// <summary>
        /// Set by OnSelectDevice once a scanner source is found while a score is open. Until then
        /// UpdateMenus keeps the Scan Music command and toolbar button disabled.
        /// </summary>
        private bool deviceSelected;
        /// <summary>
        /// Opened only when -d appears among the command-line arguments; it writes to vmsdebug.txt
        /// in the user's documents folder and is closed on exit and on form closing.
        /// </summary>
        private StreamWriter debugWriter;
        private System.Windows.Forms.MenuItem menuNewSuite;
        private System.Windows.Forms.MenuItem menuOpenSuite;
        private System.Windows.Forms.MenuItem menuFileSep2;
        private System.Windows.Forms.OpenFileDialog defineSuiteDialog;
        private System.Windows.Forms.OpenFileDialog openSuiteDialog;
        private bool debugMode;
        private System.Windows.Forms.MenuItem menuEditSuite;
        /// <summary>
        /// Each Suite opened through OpenSuite, in opening order.
        /// </summary>
        private ArrayList suites;
        /// <summary>
        /// Maps a score file path to its tab index. New tabs get a placeholder key such as
        /// "undefined3", which LoadScore or a save replaces with the real path. Keys are compared
        /// as exact, case-sensitive strings.
        /// </summary>
        private Hashtable fileIndex;
        /// <summary>
        /// True only while GoToNextSuiteScore changes the selected tab.
        /// </summary>
        private bool switchingScore;
        private OpenFileDialog importPdfDialog;
        private string startupSuiteFile;
        /// <summary>
        /// Backing value of A24.
        /// </summary>
        private int totalPages;
        private MenuItem menuAnnotateScore;
        private MenuItem menuEditSep5;
        private MenuItem menuImport;
        private MenuItem menuImportImages;
        private MenuItem menuImportTablature;
        private MenuItem menuFileSep3;
        private MenuItem menuImportPdf;
        private System.Windows.Forms.ToolBarButton toolBarNew;
        private System.Windows.Forms.ToolBarButton toolBarOpen;
        private ToolBarButton toolBarSave;
        private ToolBarButton toolBarSep1;
        private ToolBarButton toolBarSnapshot;
        private ToolBarButton toolBarPlay;
        private ToolBarButton toolBarAutoPlay;
        private ToolBarButton toolBarSep2;
        private ToolBarButton toolBarScan;
        private ToolBarButton toolBarSep3;
        private ToolBarButton toolBarEditSnapshots;
        private ToolBarButton toolBarPreviousSnapshot;
        private ToolBarButton toolBarNextSnapshot;
        private ToolBarButton toolBarDeleteSnapshot;
        private ToolBarButton toolBarStartPoint;
        private ToolBarButton toolBarSep4;
        private ToolBarButton toolBarZoomIn;
        private ToolBarButton toolBarZoomOut;
        private System.Windows.Forms.ToolBar toolBar;
        private ToolBarButton toolBarSep5;
        private ToolBarButton toolBarAnnotate;
        private ToolBarButton toolBarSep6;
        private ToolBarButton toolBarPen;
        private ToolBarButton toolBarText;
        private ToolBarButton toolBarEraser;
        private ToolBarButton toolBarDropper;
        private ToolBarButton toolBarSep7;
        private ToolBarButton toolBarFont;
        public NumericUpDown ctrlLineSize;
        private Label lblLineSize;
        private ColorDialog colorDialog;
        private FontDialog fontDialog;
        /// <summary>
        /// Starts at 1 and rises by one for each new tab, so placeholders run undefined1,
        /// undefined2 and so on.
        /// </summary>
        private int untitledCounter;
        private Font textFont;
        private Color textColour;
        private Cursor penCursor;
        private Cursor eraserCursor;
        private Cursor dropperCursor;
        /// <summary>
        /// Colour used by the pen, text and text-border tools. The eraser handler saves the current
        /// colour here before it switches the score to white.
        /// </summary>
        private Color penColour;
        private Panel panelColour;
        private ToolBarButton toolBarTextBorder;
        private MenuItem menuHideAnnotations;
        private MenuItem menuDeleteAnnotations;
        private MenuItem menuUndoAnnotation;
        private MenuItem menuScrollSpeed;
        /// <summary>
        /// Pen width to restore after the eraser and dropper temporarily set ctrlLineSize to 6 and
        /// 1.
        /// </summary>
        private int lineWidth;
        ScrollSpeedDialog scrollSpeedDialog;
        /// <summary>
        /// Backing value of ScoreCount.
        /// </summary>
        private int scoreCount;
        /// <summary>
        /// Last header read by GetPixelInfo.
        /// </summary>
        private VMS.BITMAPINFOHEADER bitmapInfo;
        /// <summary>
        /// Size of the last image GetPixelInfo read, at origin 0,0.
        /// </summary>
        private System.Drawing.Rectangle imageBounds;
        private System.IntPtr bitmapHandle;
        private System.IntPtr infoPointer;
        private System.IntPtr pixelPointer;
        
		// Import the GDI function that actually displays the image
		[DllImport("gdi32.dll", EntryPoint = "SetDIBitsToDevice", ExactSpelling = true) ]
		internal static extern int SetDIBitsToDevice(
			IntPtr hdc, 
			int xdst, 
			int ydst, 
			int width, 
			int height, 
			int xsrc, 
			int ysrc, 
			int start, 
			int lines, 
			IntPtr bitsptr, 
			IntPtr bmiptr, 
			int color);

		// GlobalLock and GlobalFree are used to release the handle created when
		// the scanner copies an image
		[DllImport("kernel32.dll", EntryPoint = "GlobalLock", ExactSpelling = true) ]  
		internal static extern IntPtr GlobalLock(IntPtr handle);  

		[DllImport("kernel32.dll", EntryPoint = "GlobalFree", ExactSpelling = true) ]  
		internal static extern IntPtr GlobalFree(IntPtr handle);

		//Used to send debugging messages.
		[DllImport("kernel32.dll", EntryPoint = "OutputDebugString", CharSet = CharSet.Auto)]
		public static extern void OutputDebugString(string outstr);
		
		/// <summary>
		/// Sets defaults, builds the controls, reads the install folder from the user's registry
		/// key, lays out the tab area with the preview pane docked right, opens the scanner on this
		/// window, parses the command line and loads the annotation cursors.
		/// </summary>
		public MainForm()
		{
			_dockingManager = null;
            _filler = null;
            _tabAppearance = Crownwood.Magic.Controls.TabControl.VisualAppearance.MultiForm;
            scores = new ArrayList();
			previewWindow = new PreviewPanel();
			startupScoreFile = null;
			metronomeDialog = new MetronomeSetupDialog();
			metronomeEnabled = false;
			savedCursor = Cursors.Default;
			auxiliaryForm = new AuxiliaryForm();
			recordTiming = false;
			// Evaluation mode until a license validates in CheckLicense or a97b24.
			usage = "Eval";
			useFlatbed = false;
			musicFileRequested = false;
			preferencesDialog = new PreferencesDialog();
			antiBounceTimeout = 500;
            tablatureDialog = new TablatureDialog();
            tablatureImporter = new TablatureImporter();
            forwardControl = "Left Mouse Button";
            backControl = "Right Mouse Button";
            maxAspectRatio = "1.5";
            extraItems = new ArrayList();
            deviceSelected = false;
            debugMode = false;
            suites = new ArrayList();
            fileIndex = new Hashtable();
            switchingScore = false;
            startupSuiteFile = null;
            totalPages = 0;
            // Starts at 1, so the first placeholder key is undefined1.
            untitledCounter = 1;
            textFont = new Font("Arial", 12);
            textColour = Color.Black;
            penColour = Color.Black;
            lineWidth = 1;
            scrollSpeedDialog = new ScrollSpeedDialog();
            scoreCount = 0;

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
                        // One music player is shared by every score; LoadScore resets it and
                        // LoadMusicSections hands it to the selected score.
                        musicPlayer = new frmMusicPlayer();
                        RegistryKey currentUser = Microsoft.Win32.Registry.CurrentUser;

                        
                        RegistryKey settingsKey = currentUser.OpenSubKey("Software\\Calbetec\\Virtual Music Stand");

                        // InstallFolder is null when the registry key is missing, which the next
                        // check treats like an empty value.
                        Program.InstallFolder = settingsKey != null ? (string)settingsKey.GetValue("InstDir") : null;

                        // If InstDir is empty here something went very wrong
                        // and it's better just to quit
                        if( Program.InstallFolder == "" || Program.InstallFolder == null ){
                            MessageBox.Show( "Product incorrectly installed. Please re-install." );
                            // Application.Exit returns normally, so construction carries on after
                            // this message.
                            Application.Exit();
                        }

			_dockingManager = new DockingManager(this, VisualStyle.IDE);
            _filler = new Crownwood.Magic.Controls.TabControl();
            _filler.Appearance = Crownwood.Magic.Controls.TabControl.VisualAppearance.MultiDocument;
            _style = VisualStyle.IDE;
            _filler.Style = _style;
            _filler.IDEPixelBorder = true;
			_filler.Dock = DockStyle.Fill;
			// The tab close button goes through the same handler as the Close Score menu item,
			// including the suite prompt.
			_filler.ClosePressed +=new EventHandler(OnCloseScore);
			_filler.SelectionChanged +=new EventHandler(OnTabSelectionChanged);
			_filler.KeyUp +=new KeyEventHandler(OnTabKeyUp);
			_filler.MouseEnter +=new EventHandler(OnTabMouseEnter);
			_filler.MouseLeave +=new EventHandler(OnTabMouseLeave);
			_filler.ShowArrows = false;

			// Assign the Filler creating the document space
			_dockingManager.InnerControl = _filler;

			// The tab area is added before the status bar and toolbar are added again below.
			Controls.Add(_filler);

			previewContent = new Content(_dockingManager);
			previewContent.Title = "Preview";
			previewContent.Control = previewWindow;
			previewContent.CloseButton = false;
			previewContent.CaptionBar = true;
			previewContent.DisplaySize = new System.Drawing.Size(180,300);
			_dockingManager.Contents.Add(previewContent);
			// Registers the preview content and then docks it on the right at the 180 by 300
			// display size set above.
			_dockingManager.AddContentWithState(previewContent, State.DockRight);		

            scanner = new Scanner();
            // Reading Handle makes the window handle exist before the scanner is opened against
            // it.
            scanner.Open(Handle);
			// Kept hidden until AddScoreTab opens the first score.
			_filler.Hide();
                        Controls.Add( this.statusBar );
                        this.Controls.Add( this.toolBar );

			_dockingManager.OuterControl = statusBar;

			// Exactly two arguments of the form "-suite file" select a startup suite. Otherwise a
			// first argument other than -d is taken as a score. Example: "score.vms -d" loads
			// score.vms and turns on debugging, while "-d score.vms" turns on debugging only.
			if(Program.Arguments != null && Program.Arguments.Count ==2 && ((string)Program.Arguments[0]) == "-suite"){
				startupSuiteFile = (string)Program.Arguments[1];
			}
			else if(Program.Arguments != null && Program.Arguments.Count > 0 && (string)Program.Arguments[0] != "-d"){
				startupScoreFile = Program.Arguments[0] as string;
			}
                        String debugfile = System.Environment.GetFolderPath (Environment.SpecialFolder.Personal);
                        debugfile += "\\vmsdebug.txt";
			// -d anywhere in the arguments enables debug logging; the false argument makes
			// StreamWriter overwrite any existing log.
			if(Program.Arguments.IndexOf("-d") != -1){
                            this.debugMode = true;
                            this.debugWriter = new StreamWriter( debugfile, false);
			}
			// Cursors are read from resources embedded next to this type, named relative to its
			// namespace.
			penCursor = new Cursor(GetType(), "pen2.cur");
			eraserCursor = new Cursor(GetType(), "eraser2.cur");
			dropperCursor = new Cursor(GetType(), "dropper2.cur");
		}

		//For checking VMS website for any updates
		private bool IsSiteReachable()
		{ 
			try
			{		
				// Checking if site is up, by doing connecting with HttpWebRequest obj
				// two sec of  timeout allowed...
				System.Net.HttpWebRequest request = 
						(System.Net.HttpWebRequest)System.Net.WebRequest.Create("http://www.scoreviewer.example");
				request.Timeout = 2000;
				using(System.Net.HttpWebResponse webresponse = (System.Net.HttpWebResponse)request.GetResponse())
				{
				// no exception stands for OK status 
				if(webresponse.StatusCode.ToString().Equals("OK"))
					return true;
				}
				return false;
			}
			catch(Exception)
		    {
				return false;
		    }
		}
		
      /// <summary>
      /// Compares major.minor of the installed version with the server's version file and shows
      /// UpdateDialog when the server is newer than both the installed version and the version
      /// stored in ShowUpdate. Any failure is swallowed, so startup goes on without an update
      /// check.
      /// </summary>
      private void CheckForUpdates()
      {
         //Need to check for updates here not in constructor. 
         System.Net.WebClient wc = new System.Net.WebClient();
         try
         {
            this.Cursor = Cursors.WaitCursor;
            //Check first if website be reached.
            if(IsSiteReachable())
            { 
               System.IO.Stream stream = wc.OpenRead("http://www.scoreviewer.example/vmsversion.dat");
               System.IO.StreamReader streamReader = new System.IO.StreamReader(stream);

               string line = "";
               string serverVersionText = "";
               // Appends every line of the response. The last ReadLine returns null, and appending
               // null adds nothing.
               while(line != null)
               {
                  line = streamReader.ReadLine();
                  serverVersionText += line;
               }
               streamReader.Close();
               stream.Close();

               char[] separators = {'.'};
			   //This will get two version numbers as strings from the Application version (installed version)
			   //and from the vmsversion.dat file on the server.
               string[] installedParts = System.Windows.Forms.Application.ProductVersion.Split(separators);
               string[] serverParts = serverVersionText.Split(separators);
			   //Create two doubles from these strings, no need to compare whole version, major and minor is sufficient.
               double installedVersion = 1;
               double serverVersion = 1;
               try
               {
                  installedVersion = double.Parse(installedParts[0] + "." + installedParts[1]);
               }
               catch{}

               try
               {
                  serverVersion = double.Parse(serverParts[0] + "." + serverParts[1]);
               }
               catch{}
			   //if the installed version is the lower version, read the registry to have a 
			   //look, if the user has activated the "don't show again" option.
               if(installedVersion < serverVersion)
               {
                  RegistryKey key = Microsoft.Win32.Registry.CurrentUser;
                  key = key.OpenSubKey("Software\\Calbetec\\Virtual Music Stand");
                  if(key != null) 
                  {
                     string shownVersionText = key.GetValue("ShowUpdate") as string;

                     // With nothing stored, the baseline is 1.
                     double shownVersion = 1f;
                     try
                     {
                        // with no value stored the dialog has never been shown
                        if(shownVersionText != null)
                           shownVersion = double.Parse(shownVersionText);
						//if last installed version is below the newer version show dialog.
                        if(serverVersion > shownVersion)
                        {
                           UpdateDialog updateDialog = new UpdateDialog(serverVersion);
                           updateDialog.ShowDialog();
                           updateDialog.Dispose();
                        }
                     }
                     catch{}
                  }
               }
            }
         }
         catch{}
         // Reached after success or any swallowed exception, so the wait cursor is reset either
         // way.
         this.Cursor = Cursors.Default;
      }
		
		/// <summary>
		/// Builds the menu tree, toolbar buttons, dialogs and annotation controls, and wires their
		/// events. The order of buttons in the toolbar AddRange array sets the Buttons indexes that
		/// UpdateMenus and the Enable methods use, and most score commands start disabled until a
		/// score is open.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MainForm));
			mainMenu = new System.Windows.Forms.MainMenu();
            menuFile = new System.Windows.Forms.MenuItem();
			menuNewScore = new System.Windows.Forms.MenuItem();
			menuOpenScore = new System.Windows.Forms.MenuItem();
			menuSaveScore = new System.Windows.Forms.MenuItem();
			menuSaveScoreAs = new System.Windows.Forms.MenuItem();
			menuCloseScore = new System.Windows.Forms.MenuItem();
			menuFileSep1 = new System.Windows.Forms.MenuItem();
			menuNewSuite = new System.Windows.Forms.MenuItem();
			menuOpenSuite = new System.Windows.Forms.MenuItem();
			menuEditSuite = new System.Windows.Forms.MenuItem();
			menuFileSep2 = new System.Windows.Forms.MenuItem();
			menuImport = new System.Windows.Forms.MenuItem();
			menuImportImages = new System.Windows.Forms.MenuItem();
			menuImportPdf = new System.Windows.Forms.MenuItem();
			menuImportTablature = new System.Windows.Forms.MenuItem();
			menuFileSep3 = new System.Windows.Forms.MenuItem();
			menuScan = new System.Windows.Forms.MenuItem();
            menuSelectDevice = new System.Windows.Forms.MenuItem();
			menuScanMusic = new System.Windows.Forms.MenuItem();
			menuPreferences = new System.Windows.Forms.MenuItem();
			menuFileSep4 = new System.Windows.Forms.MenuItem();
			menuOpenMusicFile = new System.Windows.Forms.MenuItem();
			menuFileSep5 = new System.Windows.Forms.MenuItem();
			menuExit = new System.Windows.Forms.MenuItem();
			menuEdit = new System.Windows.Forms.MenuItem();
			menuTakeSnapshot = new System.Windows.Forms.MenuItem();
			menuEditSep1 = new System.Windows.Forms.MenuItem();
			menuEditSnapshots = new System.Windows.Forms.MenuItem();
			menuPreviousSnapshot = new System.Windows.Forms.MenuItem();
			menuNextSnapshot = new System.Windows.Forms.MenuItem();
			menuEditSep2 = new System.Windows.Forms.MenuItem();
			menuInsertAbove = new System.Windows.Forms.MenuItem();
			menuInsertBelow = new System.Windows.Forms.MenuItem();
			menuEditSep3 = new System.Windows.Forms.MenuItem();
			menuDeleteSnapshot = new System.Windows.Forms.MenuItem();
			menuClearLastSnapshot = new System.Windows.Forms.MenuItem();
			menuClearAllSnapshots = new System.Windows.Forms.MenuItem();
			menuEditSep4 = new System.Windows.Forms.MenuItem();
			menuSetStartPosition = new System.Windows.Forms.MenuItem();
			menuEditSep5 = new System.Windows.Forms.MenuItem();
			menuAnnotateScore = new System.Windows.Forms.MenuItem();
			menuHideAnnotations = new System.Windows.Forms.MenuItem();
			menuDeleteAnnotations = new System.Windows.Forms.MenuItem();
			menuUndoAnnotation = new System.Windows.Forms.MenuItem();
			menuView = new System.Windows.Forms.MenuItem();
			menuZoomIn = new System.Windows.Forms.MenuItem();
			menuZoomOut = new System.Windows.Forms.MenuItem();
			menuPlay = new System.Windows.Forms.MenuItem();
			menuManualScroll = new System.Windows.Forms.MenuItem();
			menuAutoScroll = new System.Windows.Forms.MenuItem();
			menuScrollSpeed = new System.Windows.Forms.MenuItem();
			menuMetronome = new System.Windows.Forms.MenuItem();
			menuMetronomeSetup = new System.Windows.Forms.MenuItem();
			menuMetronomeEnable = new System.Windows.Forms.MenuItem();
			menuRecording = new System.Windows.Forms.MenuItem();
			menuRecordTiming = new System.Windows.Forms.MenuItem();
			menuClearAutoScroll = new System.Windows.Forms.MenuItem();
			menuHelp = new System.Windows.Forms.MenuItem();
			menuHelpTopics = new System.Windows.Forms.MenuItem();
			menuImportLicense = new System.Windows.Forms.MenuItem();
			menuHelpSep = new System.Windows.Forms.MenuItem();
			menuAbout = new System.Windows.Forms.MenuItem();
			statusBar = new System.Windows.Forms.StatusBar();
			toolBarImages = new System.Windows.Forms.ImageList(components);
			timer = new System.Windows.Forms.Timer(components);
			defineSuiteDialog = new System.Windows.Forms.OpenFileDialog();
			openSuiteDialog = new System.Windows.Forms.OpenFileDialog();
			importPdfDialog = new System.Windows.Forms.OpenFileDialog();
			toolBarNew = new System.Windows.Forms.ToolBarButton();
			toolBarOpen = new System.Windows.Forms.ToolBarButton();
			toolBarSave = new System.Windows.Forms.ToolBarButton();
			toolBarSep1 = new System.Windows.Forms.ToolBarButton();
			toolBarSnapshot = new System.Windows.Forms.ToolBarButton();
			toolBarPlay = new System.Windows.Forms.ToolBarButton();
			toolBarAutoPlay = new System.Windows.Forms.ToolBarButton();
			toolBarSep2 = new System.Windows.Forms.ToolBarButton();
			toolBarScan = new System.Windows.Forms.ToolBarButton();
			toolBarSep3 = new System.Windows.Forms.ToolBarButton();
			toolBarEditSnapshots = new System.Windows.Forms.ToolBarButton();
			toolBarPreviousSnapshot = new System.Windows.Forms.ToolBarButton();
			toolBarNextSnapshot = new System.Windows.Forms.ToolBarButton();
			toolBarDeleteSnapshot = new System.Windows.Forms.ToolBarButton();
			toolBarStartPoint = new System.Windows.Forms.ToolBarButton();
			toolBarSep4 = new System.Windows.Forms.ToolBarButton();
			toolBarZoomIn = new System.Windows.Forms.ToolBarButton();
			toolBarZoomOut = new System.Windows.Forms.ToolBarButton();
			toolBar = new System.Windows.Forms.ToolBar();
			toolBarSep5 = new System.Windows.Forms.ToolBarButton();
			toolBarAnnotate = new System.Windows.Forms.ToolBarButton();
			toolBarSep6 = new System.Windows.Forms.ToolBarButton();
			toolBarPen = new System.Windows.Forms.ToolBarButton();
			toolBarTextBorder = new System.Windows.Forms.ToolBarButton();
			toolBarText = new System.Windows.Forms.ToolBarButton();
			toolBarEraser = new System.Windows.Forms.ToolBarButton();
			toolBarDropper = new System.Windows.Forms.ToolBarButton();
			toolBarSep7 = new System.Windows.Forms.ToolBarButton();
			toolBarFont = new System.Windows.Forms.ToolBarButton();
			ctrlLineSize = new System.Windows.Forms.NumericUpDown();
			lblLineSize = new System.Windows.Forms.Label();
			colorDialog = new System.Windows.Forms.ColorDialog();
			fontDialog = new System.Windows.Forms.FontDialog();
			panelColour = new System.Windows.Forms.Panel();
			((System.ComponentModel.ISupportInitialize)(this.ctrlLineSize)).BeginInit();
			this.SuspendLayout();
			// 
			// mainMenu
			// 
			
            this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
			this.menuFile,
			this.menuEdit,
			this.menuView,
			this.menuPlay,
			this.menuRecording,
			this.menuHelp});
			// 
			// menuFile
			// 
			this.menuFile.Index = 0;
			this.menuFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
			this.menuNewScore,
			this.menuOpenScore,
			this.menuSaveScore,
			this.menuSaveScoreAs,
			this.menuCloseScore,
			this.menuFileSep1,
			this.menuNewSuite,
			this.menuOpenSuite,
			this.menuEditSuite,
			this.menuFileSep2,
			this.menuImport,
			this.menuFileSep3,
			this.menuScan,
			this.menuPreferences,
			this.menuFileSep4,
			this.menuOpenMusicFile,
			this.menuFileSep5,
			this.menuExit});
			this.menuFile.Text = "&File";
			// 
			// menuNewScore
			// 
			this.menuNewScore.Index = 0;
            this.menuNewScore.Text = "&New Score";
			this.menuNewScore.Click += new System.EventHandler(this.OnNewScore);
			// 
			// menuOpenScore
			// 
			this.menuOpenScore.Index = 1;
			this.menuOpenScore.Text = "&Open Score";
			this.menuOpenScore.Click += new System.EventHandler(this.OnOpenScore);
			// 
			// menuSaveScore
			// 
			this.menuSaveScore.Enabled = false;
			this.menuSaveScore.Index = 2;
			this.menuSaveScore.Text = "Save Score (Ctrl-S)";
			this.menuSaveScore.Click += new System.EventHandler(this.OnSaveScore);
			// 
			// menuSaveScoreAs
			// 
			this.menuSaveScoreAs.Enabled = false;
			this.menuSaveScoreAs.Index = 3;
			this.menuSaveScoreAs.Text = "Save Score As ...";
			this.menuSaveScoreAs.Click += new System.EventHandler(this.OnSaveScoreAs);
			// 
			// menuCloseScore
			// 
			this.menuCloseScore.Enabled = false;
			this.menuCloseScore.Index = 4;
			this.menuCloseScore.Text = "&Close Score";
			this.menuCloseScore.Click += new System.EventHandler(this.OnCloseScore);
			// 
			// menuFileSep1
			// 
			this.menuFileSep1.Index = 5;
			this.menuFileSep1.Text = "-";
			// 
			// menuNewSuite
			// 
			this.menuNewSuite.Index = 6;
			this.menuNewSuite.Text = "New Suite";
			this.menuNewSuite.Click += new System.EventHandler(this.OnNewSuite);
			// 
			// menuOpenSuite
			// 
			this.menuOpenSuite.Index = 7;
			this.menuOpenSuite.Text = "Open S&uite";
			this.menuOpenSuite.Click += new System.EventHandler(this.OnOpenSuite);
			// 
			// menuEditSuite
			// 
			this.menuEditSuite.Index = 8;
			this.menuEditSuite.Text = "Edit Suite";
			this.menuEditSuite.Click += new System.EventHandler(this.OnEditSuite);
			// 
			// menuFileSep2
			// 
			this.menuFileSep2.Index = 9;
			this.menuFileSep2.Text = "-";
			// 
			// menuImport
			// 
			this.menuImport.Index = 10;
			this.menuImport.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
			this.menuImportImages,
			this.menuImportPdf,
			this.menuImportTablature});
			this.menuImport.Text = "Import";
			// 
			// menuImportImages
			// 
			this.menuImportImages.Index = 0;
			this.menuImportImages.Text = "Images ...";
			this.menuImportImages.Click += new System.EventHandler(OnImportImages);
			// 
			// menuImportPdf
			// 
			this.menuImportPdf.Index = 1;
			this.menuImportPdf.Text = "PDF ...";
			this.menuImportPdf.Click += new System.EventHandler(this.OnImportPdf);
			// 
			// menuImportTablature
			// 
			this.menuImportTablature.Index = 2;
			this.menuImportTablature.Text = "Tablature ...";
			this.menuImportTablature.Click += new System.EventHandler(this.OnImportTablature);
			// 
			// menuFileSep3
			// 
			this.menuFileSep3.Index = 11;
			this.menuFileSep3.Text = "-";
			// 
			// menuScan
			// 
			this.menuScan.Enabled = false;
			this.menuScan.Index = 12;
			this.menuScan.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
			this.menuSelectDevice,
			this.menuScanMusic});
			this.menuScan.Text = "&Scan";
			// 
			// menuSelectDevice
			// 
			this.menuSelectDevice.Enabled = false;
			this.menuSelectDevice.Index = 0;
			this.menuSelectDevice.Text = "Select &Device";
			this.menuSelectDevice.Click += new System.EventHandler(this.OnSelectDevice);
			// 
			// menuScanMusic
			// 
			this.menuScanMusic.Enabled = false;
			this.menuScanMusic.Index = 1;
			this.menuScanMusic.Text = "&Scan Music";
			this.menuScanMusic.Click += new System.EventHandler(this.OnScanMusic);
			// 
			// menuPreferences
			// 
			this.menuPreferences.Index = 13;
			this.menuPreferences.Text = "Preferences ...";
			this.menuPreferences.Click += new System.EventHandler(this.OnPreferences);
			// 
			// menuFileSep4
			// 
			this.menuFileSep4.Index = 14;
			this.menuFileSep4.Text = "-";
			// 
			// menuOpenMusicFile
			// 
			this.menuOpenMusicFile.Enabled = false;
			this.menuOpenMusicFile.Index = 15;
			this.menuOpenMusicFile.Text = "Open Music File ...";
			this.menuOpenMusicFile.Click += new System.EventHandler(this.OnOpenMusicFile);
			// 
			// menuFileSep5
			// 
			this.menuFileSep5.Index = 16;
			this.menuFileSep5.Text = "-";
			// 
			// menuExit
			// 
			this.menuExit.Index = 17;
			this.menuExit.Text = "E&xit";
			this.menuExit.Click += new System.EventHandler(this.OnExit);
			// 
			// menuEdit
			// 
			this.menuEdit.Index = 1;
			this.menuEdit.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
			this.menuTakeSnapshot,
			this.menuEditSep1,
			this.menuEditSnapshots,
			this.menuPreviousSnapshot,
			this.menuNextSnapshot,
			this.menuEditSep2,
			this.menuInsertAbove,
			this.menuInsertBelow,
			this.menuEditSep3,
			this.menuDeleteSnapshot,
			this.menuClearLastSnapshot,
			this.menuClearAllSnapshots,
			this.menuEditSep4,
			this.menuSetStartPosition,
			this.menuEditSep5,
			this.menuAnnotateScore,
			this.menuHideAnnotations,
			this.menuDeleteAnnotations,
			this.menuUndoAnnotation});
			this.menuEdit.Text = "Edit";
			// 
			// menuTakeSnapshot
			// 
			this.menuTakeSnapshot.Index = 0;
			this.menuTakeSnapshot.Text = "Take Snapshot (Space)";
			this.menuTakeSnapshot.Click += new System.EventHandler(this.OnTakeSnapshot);
			// 
			// menuEditSep1
			// 
			this.menuEditSep1.Index = 1;
			this.menuEditSep1.Text = "-";
			// 
			// menuEditSnapshots
			// 
			this.menuEditSnapshots.Index = 2;
			this.menuEditSnapshots.Text = "Edit Snapshots (F2)";
			this.menuEditSnapshots.Click += new System.EventHandler(this.OnEditSnapshots);
			// 
			// menuPreviousSnapshot
			// 
			this.menuPreviousSnapshot.Index = 3;
			this.menuPreviousSnapshot.Text = "Previous Snapshot (Pg Up)";
			this.menuPreviousSnapshot.Click += new System.EventHandler(this.OnPreviousSnapshot);
			// 
			// menuNextSnapshot
			// 
			this.menuNextSnapshot.Index = 4;
			this.menuNextSnapshot.Text = "Next Snapshot (Pg Down)";
			this.menuNextSnapshot.Click += new System.EventHandler(this.OnNextSnapshot);
			// 
			// menuEditSep2
			// 
			this.menuEditSep2.Index = 5;
			this.menuEditSep2.Text = "-";
			// 
			// menuInsertAbove
			// 
			this.menuInsertAbove.Index = 6;
			this.menuInsertAbove.Text = "Insert Above (F11)";
			this.menuInsertAbove.Click += new System.EventHandler(this.OnInsertAbove);
			// 
			// menuInsertBelow
			// 
			this.menuInsertBelow.Index = 7;
			this.menuInsertBelow.Text = "Insert Below (F12)";
			this.menuInsertBelow.Click += new System.EventHandler(this.OnInsertBelow);
			// 
			// menuEditSep3
			// 
			this.menuEditSep3.Index = 8;
			this.menuEditSep3.Text = "-";
			// 
			// menuDeleteSnapshot
			// 
			this.menuDeleteSnapshot.Index = 9;
			this.menuDeleteSnapshot.Text = "Delete Snapshot (Del)";
			this.menuDeleteSnapshot.Click += new System.EventHandler(this.OnDeleteSnapshot);
			// 
			// menuClearLastSnapshot
			// 
			this.menuClearLastSnapshot.Index = 10;
			this.menuClearLastSnapshot.Text = "Clear Last Snapshot (Ctrl-Z)";
			this.menuClearLastSnapshot.Click += new System.EventHandler(this.OnClearLastSnapshot);
			// 
			// menuClearAllSnapshots
			// 
			this.menuClearAllSnapshots.Index = 11;
			this.menuClearAllSnapshots.Text = "Clear All Snapshots";
			this.menuClearAllSnapshots.Click += new System.EventHandler(this.OnClearAllSnapshots);
			// 
			// menuEditSep4
			// 
			this.menuEditSep4.Index = 12;
			this.menuEditSep4.Text = "-";
			// 
			// menuSetStartPosition
			// 
			this.menuSetStartPosition.Index = 13;
			this.menuSetStartPosition.Text = "Set Start Position (Enter)";
			this.menuSetStartPosition.Click += new System.EventHandler(this.OnSetStartPosition);
			// 
			// menuEditSep5
			// 
			this.menuEditSep5.Index = 14;
			this.menuEditSep5.Text = "-";
			// 
			// menuAnnotateScore
			// 
			this.menuAnnotateScore.Enabled = false;
			this.menuAnnotateScore.Index = 15;
			this.menuAnnotateScore.Text = "Annotate Score";
			this.menuAnnotateScore.Click += new System.EventHandler(this.OnAnnotateScore);
			// 
			// menuHideAnnotations
			// 
			this.menuHideAnnotations.Enabled = false;
			this.menuHideAnnotations.Index = 16;
			this.menuHideAnnotations.Text = "Hide Annotations";
			this.menuHideAnnotations.Click += new System.EventHandler(this.OnHideAnnotations);
			// 
			// menuDeleteAnnotations
			// 
			this.menuDeleteAnnotations.Enabled = false;
			this.menuDeleteAnnotations.Index = 17;
			this.menuDeleteAnnotations.Text = "Delete Annotations";
			this.menuDeleteAnnotations.Click += new System.EventHandler(this.OnDeleteAnnotations);
			// 
			// menuUndoAnnotation
			// 
			this.menuUndoAnnotation.Enabled = false;
			this.menuUndoAnnotation.Index = 18;
			this.menuUndoAnnotation.Text = "Undo Last Annotation";
			this.menuUndoAnnotation.Click += new System.EventHandler(this.OnUndoAnnotation);
			// 
			// menuView
			// 
			this.menuView.Index = 2;
			this.menuView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
			this.menuZoomIn,
			this.menuZoomOut});
			this.menuView.Text = "View";
			// 
			// menuZoomIn
			// 
			this.menuZoomIn.Index = 0;
			this.menuZoomIn.Text = "Zoom In";
			this.menuZoomIn.Click += new System.EventHandler(this.OnZoomIn);
			// 
			// menuZoomOut
			// 
			this.menuZoomOut.Index = 1;
			this.menuZoomOut.Text = "Zoom Out";
			this.menuZoomOut.Click += new System.EventHandler(this.OnZoomOut);
			// 
			// menuPlay
			// 
			this.menuPlay.Index = 3;
			this.menuPlay.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
			this.menuManualScroll,
			this.menuAutoScroll,
			this.menuScrollSpeed,
			this.menuMetronome});
			this.menuPlay.Text = "Play";
			// 
			// menuManualScroll
			// 
			this.menuManualScroll.Enabled = false;
			this.menuManualScroll.Index = 0;
			this.menuManualScroll.Text = "Manual Scroll (F5)";
			this.menuManualScroll.Click += new System.EventHandler(this.OnManualScroll);
			// 
			// menuAutoScroll
			// 
			this.menuAutoScroll.Enabled = false;
			this.menuAutoScroll.Index = 1;
			this.menuAutoScroll.Text = "Auto Scroll (F6)";
			this.menuAutoScroll.Click += new System.EventHandler(this.OnAutoScroll);
			// 
			// menuScrollSpeed
			// 
			this.menuScrollSpeed.Enabled = false;
			this.menuScrollSpeed.Index = 2;
			this.menuScrollSpeed.Text = "Scroll Speed ...";
			this.menuScrollSpeed.Click += new System.EventHandler(this.OnScrollSpeed);
			// 
			// menuMetronome
			// 
			this.menuMetronome.Enabled = false;
			this.menuMetronome.Index = 3;
			this.menuMetronome.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
			this.menuMetronomeSetup,
			this.menuMetronomeEnable});
			this.menuMetronome.Text = "Metronome";
			// 
			// menuMetronomeSetup
			// 
			this.menuMetronomeSetup.Index = 0;
			this.menuMetronomeSetup.Text = "Setup ...";
			this.menuMetronomeSetup.Click += new System.EventHandler(this.OnMetronomeSetup);
			// 
			// menuMetronomeEnable
			// 
			this.menuMetronomeEnable.Index = 1;
			this.menuMetronomeEnable.Text = "Enable";
			this.menuMetronomeEnable.Click += new System.EventHandler(this.OnMetronomeEnable);
			// 
			// menuRecording
			// 
			this.menuRecording.Index = 4;
			this.menuRecording.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
			this.menuRecordTiming,
			this.menuClearAutoScroll});
			this.menuRecording.Text = "Recording";
			// 
			// menuRecordTiming
			// 
			this.menuRecordTiming.Enabled = false;
			this.menuRecordTiming.Index = 0;
			this.menuRecordTiming.Text = "Record Timing";
			this.menuRecordTiming.Click += new System.EventHandler(this.OnRecordTiming);
			// 
			// menuClearAutoScroll
			// 
			this.menuClearAutoScroll.Enabled = false;
			this.menuClearAutoScroll.Index = 1;
			this.menuClearAutoScroll.Text = "Clear Auto-Scroll Timings";
			this.menuClearAutoScroll.Click += new System.EventHandler(this.OnClearAutoScrollData);
			// 
			// menuHelp
			// 
			this.menuHelp.Index = 5;
			this.menuHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
			this.menuHelpTopics,
			this.menuImportLicense,
			this.menuHelpSep,
			this.menuAbout});
			this.menuHelp.Text = "&Help";
			// 
			// menuHelpTopics
			// 
			this.menuHelpTopics.Index = 0;
			this.menuHelpTopics.Text = "Help (F1)";
			this.menuHelpTopics.Click += new System.EventHandler(this.OnHelp);
			// 
			// menuImportLicense
			// 
			this.menuImportLicense.Index = 1;
			this.menuImportLicense.Text = "Import License";
			this.menuImportLicense.Click += new System.EventHandler(this.a95b24);
			// 
			// menuHelpSep
			// 
			this.menuHelpSep.Index = 2;
			this.menuHelpSep.Text = "-";
			// 
			// menuAbout
			// 
			this.menuAbout.Index = 3;
			this.menuAbout.Text = "A&bout";
			this.menuAbout.Click += new System.EventHandler(this.OnAbout);
			// 
			// statusBar
			// 
			this.statusBar.Location = new System.Drawing.Point(0, 584);
			this.statusBar.Name = "statusBar";
			this.statusBar.Size = new System.Drawing.Size(824, 22);
			this.statusBar.TabIndex = 1;
			this.statusBar.Text = "Welcome to the Virtual Music Stand";
			this.statusBar.PanelClick += new System.Windows.Forms.StatusBarPanelClickEventHandler(this.OnStatusBarPanelClick);
			// 
			// toolBarImages
			// 
			this.toolBarImages.ImageSize = new System.Drawing.Size(16, 16);
			this.toolBarImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("toolBarImages.ImageStream")));
			this.toolBarImages.TransparentColor = System.Drawing.Color.Magenta;
			// 
			// timer
			// 
			this.timer.Interval = 5000;
			// 
			// defineSuiteDialog
			// 
			this.defineSuiteDialog.Multiselect = true;
			this.defineSuiteDialog.Title = "Define Suite";
			// 
			// openSuiteDialog
			// 
			this.openSuiteDialog.Filter = "Suites (*.sui)|*.sui";
			this.openSuiteDialog.Title = "Open Suite";
			// 
			// importPdfDialog
			// 
			this.importPdfDialog.Filter = "PDF files (*.pdf)|*.pdf|All files (*.*)|*.*";
			this.importPdfDialog.Title = "Import PDF File";
			// 
			// toolBarNew
			// 
			this.toolBarNew.ImageIndex = 0;
			this.toolBarNew.ToolTipText = "Create new score";
			// 
			// toolBarOpen
			// 
			this.toolBarOpen.ImageIndex = 1;
			this.toolBarOpen.ToolTipText = "Open new score";
			// 
			// toolBarSave
			// 
			this.toolBarSave.Enabled = false;
			this.toolBarSave.ImageIndex = 2;
			this.toolBarSave.ToolTipText = "Save score (Ctrl-S)";
			// 
			// toolBarSep1
			// 
			this.toolBarSep1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// toolBarSnapshot
			// 
			this.toolBarSnapshot.Enabled = false;
			this.toolBarSnapshot.ImageIndex = 4;
			this.toolBarSnapshot.ToolTipText = "Take snapshot (Space)";
			// 
			// toolBarPlay
			// 
			this.toolBarPlay.Enabled = false;
			this.toolBarPlay.ImageIndex = 3;
			this.toolBarPlay.ToolTipText = "Play score (F5)";
			// 
			// toolBarAutoPlay
			// 
			this.toolBarAutoPlay.Enabled = false;
			this.toolBarAutoPlay.ImageIndex = 7;
			this.toolBarAutoPlay.ToolTipText = "Auto play score (F6)";
			// 
			// toolBarSep2
			// 
			this.toolBarSep2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// toolBarScan
			// 
			this.toolBarScan.Enabled = false;
			this.toolBarScan.ImageIndex = 5;
			this.toolBarScan.ToolTipText = "Scan music";
			// 
			// toolBarSep3
			// 
			this.toolBarSep3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// toolBarEditSnapshots
			// 
			this.toolBarEditSnapshots.Enabled = false;
			this.toolBarEditSnapshots.ImageIndex = 8;
			this.toolBarEditSnapshots.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.toolBarEditSnapshots.ToolTipText = "Edit Snapshots (F2)";
			// 
			// toolBarPreviousSnapshot
			// 
			this.toolBarPreviousSnapshot.Enabled = false;
			this.toolBarPreviousSnapshot.ImageIndex = 9;
			this.toolBarPreviousSnapshot.ToolTipText = "Previous Snapshot (Pg-Up)";
			// 
			// toolBarNextSnapshot
			// 
			this.toolBarNextSnapshot.Enabled = false;
			this.toolBarNextSnapshot.ImageIndex = 10;
			this.toolBarNextSnapshot.ToolTipText = "Next Snapshot (Pg-Down)";
			// 
			// toolBarDeleteSnapshot
			// 
			this.toolBarDeleteSnapshot.Enabled = false;
			this.toolBarDeleteSnapshot.ImageIndex = 14;
			this.toolBarDeleteSnapshot.ToolTipText = "Delete Snapshot (Del)";
			// 
			// toolBarStartPoint
			// 
			this.toolBarStartPoint.Enabled = false;
			this.toolBarStartPoint.ImageIndex = 11;
			this.toolBarStartPoint.ToolTipText = "Set Start Point (Enter)";
			// 
			// toolBarSep4
			// 
			this.toolBarSep4.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// toolBarZoomIn
			// 
			this.toolBarZoomIn.Enabled = false;
			this.toolBarZoomIn.ImageIndex = 12;
			this.toolBarZoomIn.ToolTipText = "Zoom In";
			// 
			// toolBarZoomOut
			// 
			this.toolBarZoomOut.Enabled = false;
			this.toolBarZoomOut.ImageIndex = 13;
			this.toolBarZoomOut.ToolTipText = "Zoom Out";
			// 
			// toolBar
			// 
			this.toolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
			this.toolBarNew,
			this.toolBarOpen,
			this.toolBarSave,
			this.toolBarSep1,
			this.toolBarSnapshot,
			this.toolBarPlay,
			this.toolBarAutoPlay,
			this.toolBarSep2,
			this.toolBarScan,
			this.toolBarSep3,
			this.toolBarEditSnapshots,
			this.toolBarPreviousSnapshot,
			this.toolBarNextSnapshot,
			this.toolBarDeleteSnapshot,
			this.toolBarStartPoint,
			this.toolBarSep4,
			this.toolBarZoomIn,
			this.toolBarZoomOut,
			this.toolBarSep5,
			this.toolBarAnnotate,
			this.toolBarSep6,
			this.toolBarPen,
			this.toolBarTextBorder,
			this.toolBarText,
			this.toolBarEraser,
			this.toolBarDropper,
			this.toolBarSep7,
			this.toolBarFont});
			this.toolBar.ButtonSize = new System.Drawing.Size(16, 16);
			this.toolBar.DropDownArrows = true;
			this.toolBar.ImageList = this.toolBarImages;
			this.toolBar.Location = new System.Drawing.Point(0, 0);
			this.toolBar.Name = "toolBar";
			this.toolBar.ShowToolTips = true;
			this.toolBar.Size = new System.Drawing.Size(824, 28);
			this.toolBar.TabIndex = 3;
			this.toolBar.ButtonClick +=new ToolBarButtonClickEventHandler(OnToolBarButtonClick);
			this.toolBar.MouseEnter +=new EventHandler(OnToolBarMouseEnter);
			this.toolBar.MouseLeave +=new EventHandler(OnToolBarMouseLeave);
			// 
			// toolBarSep5
			// 
			this.toolBarSep5.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// toolBarAnnotate
			// 
			this.toolBarAnnotate.Enabled = false;
			this.toolBarAnnotate.ImageIndex = 15;
			this.toolBarAnnotate.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.toolBarAnnotate.ToolTipText = "Annotate Score";
			// 
			// toolBarSep6
			// 
			this.toolBarSep6.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// toolBarPen
			// 
			this.toolBarPen.ImageIndex = 18;
			this.toolBarPen.Pushed = true;
			this.toolBarPen.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.toolBarPen.ToolTipText = "Pen";
			this.toolBarPen.Visible = false;
			// 
			// toolBarTextBorder
			// 
			this.toolBarTextBorder.ImageIndex = 22;
			this.toolBarTextBorder.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.toolBarTextBorder.Visible = false;
			// 
			// toolBarText
			// 
			this.toolBarText.ImageIndex = 17;
			this.toolBarText.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.toolBarText.ToolTipText = "Text";
			this.toolBarText.Visible = false;
			// 
			// toolBarEraser
			// 
			this.toolBarEraser.ImageIndex = 19;
			this.toolBarEraser.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.toolBarEraser.ToolTipText = "Eraser";
			this.toolBarEraser.Visible = false;
			// 
			// toolBarDropper
			// 
			this.toolBarDropper.ImageIndex = 16;
			this.toolBarDropper.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.toolBarDropper.ToolTipText = "Dropper";
			this.toolBarDropper.Visible = false;
			// 
			// toolBarSep7
			// 
			this.toolBarSep7.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// toolBarFont
			// 
			this.toolBarFont.ImageIndex = 21;
			this.toolBarFont.ToolTipText = "Font";
			this.toolBarFont.Visible = false;
			// 
			// ctrlLineSize
			// 
			this.ctrlLineSize.Location = new System.Drawing.Point(616, 5);
			this.ctrlLineSize.Name = "ctrlLineSize";
			this.ctrlLineSize.Size = new System.Drawing.Size(48, 20);
			this.ctrlLineSize.TabIndex = 5;
			this.ctrlLineSize.Value = new decimal(new int[] {
			1,
			0,
			0,
			0});
			this.ctrlLineSize.Visible = false;
			this.ctrlLineSize.ValueChanged +=new EventHandler(OnLineSizeChanged);
			// 
			// lblLineSize
			// 
			this.lblLineSize.Location = new System.Drawing.Point(552, 8);
			this.lblLineSize.Name = "lblLineSize";
			this.lblLineSize.Size = new System.Drawing.Size(64, 16);
			this.lblLineSize.TabIndex = 6;
			this.lblLineSize.Text = "Line Width:";
			this.lblLineSize.Visible = false;
			// 
			// panelColour
			// 
			this.panelColour.BackColor = System.Drawing.Color.Black;
			this.panelColour.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panelColour.Location = new System.Drawing.Point(672, 6);
			this.panelColour.Name = "panelColour";
			this.panelColour.Size = new System.Drawing.Size(18, 18);
			this.panelColour.TabIndex = 8;
			this.panelColour.Visible = false;
			this.panelColour.Click +=new EventHandler(this.OnColourClick);
			// 
			// frmVMSMain
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = new System.Drawing.Size(824, 606);
			this.Controls.Add(this.panelColour);
			this.Controls.Add(this.lblLineSize);
			this.Controls.Add(this.ctrlLineSize);
			this.Controls.Add(this.toolBar);
			this.Controls.Add(this.statusBar);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.IsMdiContainer = true;
			this.KeyPreview = true;
			this.Menu = this.mainMenu;
			this.Name = "frmVMSMain";
			this.Text = "Virtual Music Stand";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.Resize +=new EventHandler(OnFormResize);
			this.Closing +=new System.ComponentModel.CancelEventHandler(this.OnFormClosing);
			this.Load +=new EventHandler(OnFormLoad);
			this.KeyUp +=new KeyEventHandler(this.OnFormKeyUp);
			((System.ComponentModel.ISupportInitialize)(this.ctrlLineSize)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// On load, checks the license, shows the evaluation welcome while Usage is "Eval", applies
		/// pedal settings from the registry, checks for updates and refreshes the commands. It then
		/// opens the startup suite or, failing that, the startup score.
		/// </summary>
		private void OnFormLoad(object sender, System.EventArgs e)
		{
			CheckLicense();
			if(Usage == "Eval")
			{
				this.Text = "Virtual Music Stand - Evaluation";
				A6 welcome = new A6();
				welcome.fi.Text = "Welcome to the Virtual Music Stand from Calbetec." + 
					"\r\n\r\nThis is an evaluation copy and is restricted to 2 pages of " + 
					"music in any score." + 
					"\r\n\r\nTo lift this restriction, please use the 'Get License' button" + 
					" below and follow the 'Purchase' link.\r\n\r\n" +
					"If you already have a license file, please use the 'Import License' " + 
					"button to validate your license.";
				welcome.fi.Select(0,0);
				welcome.ShowDialog();
			}
			else
				this.Text = "Virtual Music Stand";
			//Try to get configurable values from registry for external controls (pedal devices).
			RegistryKey currentUserKey = Microsoft.Win32.Registry.CurrentUser;
			// Opened writable, although only read here.
			RegistryKey settingsKey = currentUserKey.OpenSubKey("Software\\Calbetec\\Virtual Music Stand", true);
			if(settingsKey != null)
			{
				if(settingsKey.GetValue("ForwardControl") != null)
					ForwardControl = (string)settingsKey.GetValue("ForwardControl");
				if(settingsKey.GetValue("BackControl") != null)
					BackControl = (string)settingsKey.GetValue("BackControl");
				// The cast needs a DWORD value, which is what OnPreferences writes from an int.
				// AntiBounceTimeout ignores values of 0 or less.
				if(settingsKey.GetValue("AntiBounceTimeout") != null)
					AntiBounceTimeout = (int)settingsKey.GetValue("AntiBounceTimeout");
			}
			// Processes pending messages so the window can paint before the blocking network calls
			// in CheckForUpdates.
			Application.DoEvents();
                        CheckForUpdates();
			// Sets the command states for the empty window before any startup file is opened.
			UpdateMenus();
			// The constructor sets at most one of the two startup fields.
			if(startupSuiteFile != null)
			{
				OpenSuite(startupSuiteFile);
			}
			else if(startupScoreFile != null)
			{
				LoadScore(startupScoreFile);	// Load a score given on command line
			}
		}

		/// <summary>
		/// Each score lays itself out again for the new size, and the form is refreshed after each
		/// one.
		/// </summary>
		private void OnFormResize(object sender, System.EventArgs e)
		{
			for(int i=0; i<scores.Count; i++)
			{
				ScoreForm score = (ScoreForm)scores[i];
				score.DoResize();
				this.Refresh();
			}
		}

		// Adding a new tab
		private void AddScoreTab(string name, string folder)
		{
			// The tab area is hidden while no score is open, so adding the first tab shows it.
			if(ScoreCount == 0)
				_filler.Show();
			// Create a score
			ScoreForm score = new ScoreForm(name, folder);
			// The new score draws with the pen colour and width the toolbar shows.
			score.PenColor = penColour;
			score.PenWidth = lineWidth;
			// The page shows the ScoreForm itself, under the score's name.
			Crownwood.Magic.Controls.TabPage page = new Crownwood.Magic.Controls.TabPage(name, score);
			(_filler.TabPages).Add(page);
			// Appended right after the tab page so scores and TabPages stay parallel.
			scores.Add(score);
			score.DoResize();
			ScoreCount = ScoreCount + 1;
			menuCloseScore.Enabled = true;
			menuImportImages.Enabled = true;
			menuImportPdf.Enabled = true;
			menuImportTablature.Enabled = true;
			// The scan menus are enabled only when the scanner reports a source.
			if(scanner.HasSource())
			{
				menuScan.Enabled = true;
				menuSelectDevice.Enabled = true;
			}
			// Selecting the page makes SelectedScore return this score before UpdateMenus runs.
			page.Selected = true;
			// Every new tab is first registered under a placeholder such as undefined3 at its tab
			// index. LoadScore removes that key after adding the real path, and a save removes it.
			score.FilePath = "undefined"+untitledCounter.ToString();
			untitledCounter++;
			// The new score is last in scores, so Count - 1 equals its tab index.
			fileIndex[score.FilePath] = scores.Count-1;
			UpdateMenus();
		}
			
      /// <summary>
      /// Running page total; CloseSelectedScore subtracts a closing score's pages.
      /// </summary>
      public int A24
      {
         get { return totalPages; }
         set { totalPages = value; }
      }

		// Set the title of the current selected score from a tablature import.
		public void SetScoreTitle( string title )
		{
			// Writes to the selected tab, so SelectedIndex must be valid; a tablature import uses
			// this to rename the tab.
			_filler.TabPages[_filler.SelectedIndex].Title = title;
		}

		public string GetScoreTitle()
		{
			return _filler.TabPages[_filler.SelectedIndex].Title;
		}
		// Creating a new score
		private void OnNewScore(object sender, System.EventArgs e)
		{
			CreateNewScore();
		}

		/// <summary>
		/// Creates the root folder and root\scoreName if missing, then checks each one and shows a
		/// message and returns false for any that does not exist. Exceptions from CreateDirectory,
		/// such as a null or invalid path or a denied access, are not caught here.
		/// </summary>
		public bool CreateScoreFolders(string rootFolder, string scoreName)
		{
			bool created = true;
			if(!System.IO.Directory.Exists(rootFolder))
			{
				System.IO.Directory.CreateDirectory(rootFolder);
			}
			if(!System.IO.Directory.Exists(rootFolder + "\\" + scoreName))
			{
				System.IO.Directory.CreateDirectory(rootFolder + "\\" + scoreName);
			}
			if(!System.IO.Directory.Exists(rootFolder))
			{
				MessageBox.Show("Unabled to create root folder");
				created = false;
			}
			if(!System.IO.Directory.Exists(rootFolder + "\\" + scoreName))
			{
				MessageBox.Show("Unable to create score folder");
				created = false;
			}
			return created;
		}

        /// <summary>
        /// Asks NewScoreDialog for a folder and score name and opens an empty tab for them. It
        /// refuses empty values, names containing a slash or backslash, and names whose .vms file
        /// already exists, and it stores the folder as RootFolder in the user's registry key.
        /// </summary>
        private void CreateNewScore()
        {
            // New Score
            NewScoreDialog dialog = new NewScoreDialog();
            dialog.StartPosition = FormStartPosition.CenterScreen;
            if(dialog.ShowDialog() == DialogResult.OK)
            {
                if(dialog.FolderName != null && dialog.FolderName != "" && dialog.ScoreName != null && dialog.ScoreName != "")
                {
                    // Example: folder C:\Music and name Etude give C:\Music\Etude.vms. Nothing is
                    // written here; the path is only used for the existence check.
                    string scoreFile = dialog.FolderName + "\\" + dialog.ScoreName + ".vms";
                    char[] invalidChars = { '\\' , '/' };
                    if(dialog.ScoreName.IndexOfAny(invalidChars) != -1)
                    {
                        MessageBox.Show("Invalid score name", "ERROR");
                        return;
                    }
                    if(System.IO.File.Exists(scoreFile))
                    {
                        MessageBox.Show("Score already exists", "WARNING");
                        return;
                    }
                    // These are the folder and name that later scans and imports write into.
                    currentFolder = dialog.FolderName;
                    currentScoreName = dialog.ScoreName;
                    AddScoreTab(dialog.ScoreName, dialog.FolderName);
                    menuSaveScore.Enabled = true;
                    menuSaveScoreAs.Enabled = true;
                    // Save
                    toolBar.Buttons[2].Enabled = true;
                    menuOpenMusicFile.Enabled = true;
                    RegistryKey currentUserKey = Microsoft.Win32.Registry.CurrentUser;
                    RegistryKey settingsKey = currentUserKey.OpenSubKey("Software\\Calbetec\\Virtual Music Stand", true);
                    // The key is created when missing, so later registry reads find RootFolder.
                    if(settingsKey == null)
                    {
                        settingsKey = currentUserKey.CreateSubKey("Software\\Calbetec\\Virtual Music Stand");
                    }
                    // RootFolder enables the suite menus in UpdateMenus and is the fallback for RootDir.
                    settingsKey.SetValue("RootFolder", dialog.FolderName);
                }
                else
                {
                    MessageBox.Show("Invalid folder or score name.", "ERROR");
                }
            }
        }

		// Quitting the Application.
		private void OnExit(object sender, System.EventArgs e)
		{
			// Application.Exit raises Closing, where OnFormClosing asks to save each changed score.
			if(debugMode)
			{
                            // Closed before Application.Exit raises Closing.
                            debugWriter.Close();
			}
			Application.Exit();
		}

		// Closing the current tab
		private void OnCloseScore(object sender, System.EventArgs e)
		{
            // CloseSelectedScore renumbers fileIndex after each close, so each suite file's index is looked up
            // inside the loop rather than up front.
            Suite suite = SelectedScore.GetSuite();
			// For a suite member the user either closes every open score of the suite or, on No,
			// nothing. Example: suite scores at tabs 0 and 1; closing the first shifts the second
			// to index 0, which the next lookup picks up.
			if(suite != null)
			{
				if(MessageBox.Show(this, "This score is part of a suite. Close suite?" , "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
				{
					foreach(string filename in suite.GetScoreFiles())
					{
						if(fileIndex.ContainsKey(filename))
						{
							int index = (int)fileIndex[filename];
							_filler.SelectedIndex = index;
							// A Cancel in the save prompt keeps that tab open, but the loop goes
							// on to the remaining suite files.
							CloseSelectedScore(true);
						}
					}
				}
			}
			else
			{
				CloseSelectedScore(true);
			}
		}

		public void CloseSelectedScore(bool fromMenu)
		{
			// This acts on the selected tab; OnCloseScore selects each suite member before calling
			// it. Cancel in the save prompt resets KeepDisplay and leaves the tab open.
			if(_filler.TabPages.Count > 0)
            { 
                // Exiting the score
                SelectedScore.KeepDisplay = true;
                // Setting Annotating also sets SelectedScore.EditingEnabled, so it must run while this score is still
                // selected.
                Annotating = false;
				// Only a modified score prompts. Yes saves before closing, No closes without
				// saving.
				if(SelectedScore.Modified)
				{
					DialogResult result = MessageBox.Show("You have unsaved changes. Do you want to save your score?", "WARNING", MessageBoxButtons.YesNoCancel);
					if(result == DialogResult.Yes){
						SelectedScore.Save();
						MessageBox.Show("Score Saved");
					}
					else if(result == DialogResult.Cancel){
				        SelectedScore.KeepDisplay = false;
				        return;
						// No point in exiting the score
					}
				}
                // Captured before removal, for the Close call below.
                ScoreForm score = (ScoreForm)scores[_filler.SelectedIndex];
                // Read SelectedScore and its key before any removal, because after RemoveAt SelectedScore resolves to
                // a different score.
                int removeIndex = _filler.SelectedIndex;
                // Drops the closing score's key, whether it is a real path or a placeholder.
                fileIndex.Remove(SelectedScore.FilePath);
                // Keys are collected first because a Hashtable cannot be changed while its Keys
                // are enumerated. Example: closing tab 1 of tabs 0, 1 and 2 turns the entry for 2
                // into 1 and leaves 0 alone.
                ArrayList newFileIndex = new ArrayList();
                foreach(string key in fileIndex.Keys)
                {
                    int value = (int)fileIndex[key];
                    if(value > removeIndex)
                    {
                        newFileIndex.Add(key);
                    }
                }
                foreach(string key in newFileIndex)
                {
                    fileIndex[key] = (int)fileIndex[key] - 1;
                }

				// Only a close asked for through this window closes the ScoreForm here, with
				// SetCloseTrigger(false) set around the call and true again afterwards.
				if(fromMenu){
                                    SelectedScore.SetCloseTrigger(false);
                                    score.Close();
                SelectedScore.SetCloseTrigger(true);
                                }
				// The page count has to be subtracted while SelectedScore still resolves to the closing
				// score; after the two RemoveAt calls it points at another tab.
				A24 = A24 - SelectedScore.NumberOfPages;
				// scores and _filler.TabPages are parallel lists indexed by SelectedIndex. Both
				// must lose the same entry, or SelectedScore and fileIndex no longer match the tabs.
				scores.RemoveAt(_filler.SelectedIndex);
				_filler.TabPages.RemoveAt(_filler.SelectedIndex);
				ScoreCount = ScoreCount - 1;
				// The preview list is cleared and shown again only when some tab remains.
				previewWindow.ClearList();
                if(_filler.TabPages.Count > 0)
                { 
                    previewWindow.ShowItems();
                }
				// With the count now reduced, UpdateMenus hides the tab area and disables the
				// score commands once none remain.
				UpdateMenus();
			}
		}

		/// <summary>
		/// UpdateMenus recomputes every menu and toolbar state from the selected score. Call it after any
		/// change to open scores, pages, snapshots or timings. Toolbar indexes follow the AddRange
		/// order in InitializeComponent: 2 Save, 4 Snapshot, 5 Play, 6 AutoPlay, 8 Scan, 10 Edit
		/// Snapshots, 11 Previous, 12 Next, 13 Delete, 14 Start Point, 16 Zoom In, 17 Zoom Out.
		/// Adding or removing a button shifts these numbers.
		/// </summary>
		public void UpdateMenus()
		{
			// With no score open, every score-dependent menu item and toolbar button is disabled
			// and the annotation tools are hidden.
			if(ScoreCount == 0)
			{
				_filler.Hide();
				menuCloseScore.Enabled = false;
				menuImportImages.Enabled = false;
				menuImportPdf.Enabled = false;
				menuImportTablature.Enabled = false;
				menuManualScroll.Enabled = false;
				toolBar.Buttons[4].Enabled = false;
				toolBar.Buttons[5].Enabled = false;
				menuSaveScore.Enabled = false;
				menuOpenMusicFile.Enabled = false;
				menuSaveScoreAs.Enabled = false;
				toolBar.Buttons[2].Enabled = false;
				menuScan.Enabled = false;
				menuSelectDevice.Enabled = false;
				menuScanMusic.Enabled = false;
				toolBar.Buttons[8].Enabled = false;
				EnableAutoScroll(false);
				menuTakeSnapshot.Enabled = false;
				menuRecordTiming.Enabled = false;
				menuClearLastSnapshot.Enabled = false;
				menuClearAllSnapshots.Enabled = false;
				PushEditSnapshots(false);
				toolBar.Buttons[10].Enabled = false;
				menuEditSnapshots.Enabled = false;
				toolBar.Buttons[11].Enabled = false;
				menuPreviousSnapshot.Enabled = false;
				toolBar.Buttons[12].Enabled = false;
				menuNextSnapshot.Enabled = false;
				toolBar.Buttons[13].Enabled = false;
				menuDeleteSnapshot.Enabled = false;
				toolBar.Buttons[14].Enabled = false;
				menuSetStartPosition.Enabled = false;
				toolBar.Buttons[16].Enabled = false;
				toolBar.Buttons[17].Enabled = false;
				menuZoomIn.Enabled = false;
				menuZoomOut.Enabled = false;
				menuInsertAbove.Enabled = false;
				menuInsertBelow.Enabled = false;
				menuAnnotateScore.Enabled = false;
				toolBarAnnotate.Enabled = false;
				toolBarPen.Visible = false;
				toolBarText.Visible = false;
				toolBarEraser.Visible = false;
				toolBarDropper.Visible = false;
				toolBarTextBorder.Visible = false;
				toolBarFont.Visible = false;
				panelColour.Visible = false;
				ctrlLineSize.Visible = false;
				lblLineSize.Visible = false;
				menuDeleteAnnotations.Enabled = false;
				menuHideAnnotations.Enabled = false;
				menuUndoAnnotation.Enabled = false;
				menuAnnotateScore.Enabled = false;
				menuMetronome.Enabled = false;
				menuScrollSpeed.Enabled = false;
			}
			else
			{
				menuScrollSpeed.Enabled = true;
				menuMetronome.Enabled = true;
				menuCloseScore.Enabled = true;
				menuImport.Enabled = true;
				menuImportImages.Enabled = true;
				menuImportPdf.Enabled = true;
				menuImportTablature.Enabled = true;
				// Manual scroll and the Play button need at least one snapshot; the Snapshot
				// button only needs an open score.
				menuManualScroll.Enabled = SelectedScore.HasSnapshots();
				toolBar.Buttons[4].Enabled = true;
				toolBar.Buttons[5].Enabled = SelectedScore.HasSnapshots();
				menuSaveScore.Enabled = true;
				menuOpenMusicFile.Enabled = true;
				menuSaveScoreAs.Enabled = true;
				toolBar.Buttons[2].Enabled = true;
				menuScan.Enabled = true;
				menuSelectDevice.Enabled = true;
				// In evaluation mode the scan commands stay disabled once a score has 2 pages.
				// Example: a score outside any suite with 1 page, a selected device and a scanner
				// source enables scanning; at 2 pages it is disabled.
				if(usage == "Eval")
				{
					if((SelectedScore.GetSuite() != null && SelectedScore.GetSuite().A39() < 2) || (SelectedScore.NumberOfPages < 2))
					{
						if(deviceSelected)
						{
							toolBar.Buttons[8].Enabled = scanner.HasSource();
							menuScanMusic.Enabled = scanner.HasSource();
						}
						else
						{
							toolBar.Buttons[8].Enabled = false;
							menuScanMusic.Enabled = false;
						}
					}
					else
					{
						toolBar.Buttons[8].Enabled = false;
						menuScanMusic.Enabled = false;
					}
				}
				else
				{
					// Full mode needs only a selected device and a scanner source.
					if(deviceSelected)
					{
						menuScanMusic.Enabled = scanner.HasSource();
						toolBar.Buttons[8].Enabled = scanner.HasSource();
					}
					else
					{
						toolBar.Buttons[8].Enabled = false;
						menuScanMusic.Enabled = false;
					}
				}
				// Auto-scroll items follow the score's timing data here; the check below narrows
				// this to scores that also have pages.
				this.EnableAutoScroll(SelectedScore.HasAutoScrollData());
				menuClearAutoScroll.Enabled = SelectedScore.HasAutoScrollData();
				// Annotation and snapshot capture need at least one page. The annotation tools are
				// visible only while the Annotate button is pushed.
				if(SelectedScore.NumberOfPages > 0)
				{
					menuTakeSnapshot.Enabled = true;
					// Zoom states are left to the score itself while it has pages.
					SelectedScore.UpdateZoomButtons();
					menuAnnotateScore.Enabled = true;
					toolBarAnnotate.Enabled = true;
					toolBarPen.Visible = toolBarAnnotate.Pushed;
					toolBarText.Visible = toolBarAnnotate.Pushed;
					toolBarEraser.Visible = toolBarAnnotate.Pushed;
					toolBarDropper.Visible = toolBarAnnotate.Pushed;
					toolBarTextBorder.Visible = toolBarAnnotate.Pushed;
					toolBarFont.Visible = toolBarAnnotate.Pushed;
					panelColour.Visible = toolBarAnnotate.Pushed;
					ctrlLineSize.Visible = toolBarAnnotate.Pushed;
					lblLineSize.Visible = toolBarAnnotate.Pushed;
					menuDeleteAnnotations.Enabled = true;
					menuHideAnnotations.Enabled = true;
					menuUndoAnnotation.Enabled = true;
					menuAnnotateScore.Enabled = true;
				}
				else
				{
					menuTakeSnapshot.Enabled = false;
					toolBar.Buttons[16].Enabled = false;
					menuZoomIn.Enabled = false;
					toolBar.Buttons[17].Enabled = false;
					menuZoomOut.Enabled = false;
					menuAnnotateScore.Enabled = false;
					toolBarAnnotate.Enabled = false;
					toolBarPen.Visible = false;
					toolBarText.Visible = false;
					toolBarEraser.Visible = false;
					toolBarDropper.Visible = false;
					toolBarTextBorder.Visible = false;
					toolBarFont.Visible = false;
					panelColour.Visible = false;
					ctrlLineSize.Visible = false;
					lblLineSize.Visible = false;
					menuDeleteAnnotations.Enabled = false;
					menuHideAnnotations.Enabled = false;
					menuUndoAnnotation.Enabled = false;
					menuAnnotateScore.Enabled = false;
				}
				menuRecordTiming.Enabled = true;
				if(SelectedScore.HasSnapshots())
				{
					if(SelectedScore.CanUndoSnapshot())
					{
						menuClearLastSnapshot.Enabled = true;
					}
					else
					{
						menuClearLastSnapshot.Enabled = false;
					}
					menuClearAllSnapshots.Enabled = true;
					toolBar.Buttons[10].Enabled = true;
					menuEditSnapshots.Enabled = true;
					// In snapshot edit mode Previous and Delete are disabled, Next is enabled only
					// with more than one snapshot, and Start Point is enabled. Outside edit mode
					// these buttons keep their current state.
					if(toolBar.Buttons[10].Pushed)
					{
						toolBar.Buttons[11].Enabled = false;
						menuPreviousSnapshot.Enabled = false;
						toolBar.Buttons[13].Enabled = false;
						menuDeleteSnapshot.Enabled = false;
						if(SelectedScore.SnapshotCount() > 1)
						{
							toolBar.Buttons[12].Enabled = true;
							menuNextSnapshot.Enabled = true;
						}
						else
						{
							toolBar.Buttons[12].Enabled = false;
							menuNextSnapshot.Enabled = false;
						}
						toolBar.Buttons[14].Enabled = true;
						menuSetStartPosition.Enabled = true;
					}
				}
				else
				{
					menuClearLastSnapshot.Enabled = false;
					menuClearAllSnapshots.Enabled = false;
					//Set toolbar button value to false
					PushEditSnapshots(false);
					toolBar.Buttons[10].Enabled = false;
					menuEditSnapshots.Enabled = false;
					toolBar.Buttons[11].Enabled = false;
					menuPreviousSnapshot.Enabled = false;
					toolBar.Buttons[12].Enabled = false;
					menuNextSnapshot.Enabled = false;
					toolBar.Buttons[13].Enabled = false;
					menuDeleteSnapshot.Enabled = false;
					toolBar.Buttons[14].Enabled = false;
					menuSetStartPosition.Enabled = false;
				}
				// Overrides what EnableAutoScroll set above for the same items, adding the
				// page-count condition; toolBarAutoPlay is toolbar index 6.
				if(SelectedScore.HasAutoScrollData() && SelectedScore.NumberOfPages > 0)
				{
					menuClearAutoScroll.Enabled = true;
					toolBarAutoPlay.Enabled = true;
					menuAutoScroll.Enabled = true;
				}
				else
				{
					menuClearAutoScroll.Enabled = false;
					toolBarAutoPlay.Enabled = false;
					menuAutoScroll.Enabled = false;
				}
				// Insert Above and Insert Below follow whether snapshots are visible.
				if(SelectedScore.SnapshotsVisible)
				{
					menuInsertAbove.Enabled = true;
					menuInsertBelow.Enabled = true;
				}
				else
				{
					menuInsertAbove.Enabled = false;
					menuInsertBelow.Enabled = false;
				}
			}
			// The suite menus are enabled only once a RootFolder value exists, which
			// CreateNewScore writes.
			RegistryKey currentUserKey = Microsoft.Win32.Registry.CurrentUser;
			RegistryKey settingsKey = currentUserKey.OpenSubKey("Software\\Calbetec\\Virtual Music Stand", true);
			if(settingsKey.GetValue("RootFolder") == null)
			{
				this.menuNewSuite.Enabled = false;
				this.menuOpenSuite.Enabled = false;
			}
			else
			{
				this.menuNewSuite.Enabled = true;
				this.menuOpenSuite.Enabled = true;
			}
			settingsKey.Close();
			menuPreferences.Enabled = true;
		}


                public MetronomeSetupDialog MetronomeDialog
                {
                  get
                  {
					  return metronomeDialog;
                  }
                }

		// Arrange score windows
		private void OnCascade(object sender, System.EventArgs e)
		{
			LayoutMdi(MdiLayout.Cascade);
		}

		private void OnTileHorizontal(object sender, System.EventArgs e)
		{
			LayoutMdi(MdiLayout.TileHorizontal);
		}

		private void OnTileVertical(object sender, System.EventArgs e)
		{
			LayoutMdi(MdiLayout.TileVertical);
		}

		// Help->About
		private void OnAbout(object sender, System.EventArgs e)
		{
            new frmAbout().ShowDialog();
		}

		/// <summary>
		/// Count of open score tabs. AddScoreTab and UpdateMenus test it for 0.
		/// </summary>
		public int ScoreCount
		{
			get {return scoreCount;}
			set {scoreCount = value;}
		}

		// File->Open
		private void OnOpenScore(object sender, System.EventArgs e)
		{
			OpenScore();
		}

        /// <summary>
        /// A new single-file dialog filtered to .vms is made each time; a chosen file is loaded and
        /// the menus are refreshed.
        /// </summary>
        private void OpenScore()
        {
            // Open Score
            openScoreDialog = new System.Windows.Forms.OpenFileDialog();
            openScoreDialog.Multiselect = false;
            openScoreDialog.Title = "VMS Scores";
            openScoreDialog.Filter = "VMS score files (*.vms)|*.vms";
            if( openScoreDialog.ShowDialog() == DialogResult.OK )
            {
                LoadScore(openScoreDialog.FileName);
                UpdateMenus();
            }
        }

        /// <summary>
        /// Selects the tab when the path is already open. Otherwise, for an existing file, it adds
        /// a tab named after the file, registers the real path in place of the placeholder, loads
        /// the pages and fills the preview. A missing file changes nothing here.
        /// </summary>
        private void LoadScore(string file)
        {
            //Need to change the current working dir to the file location so that BITMAP loading doesn't fail.
            System.Environment.CurrentDirectory = Path.GetDirectoryName(file);

            // The match is on the exact string, so the same file reached through a differently
            // written path opens a second tab.
            if(fileIndex.ContainsKey(file))
            {
                this._filler.SelectedIndex = (int)fileIndex[file];
                return;
            }
            if(System.IO.File.Exists(file))
            {
                // Example: D:\Etude.vms has its last separator at index 2, so the name is
                // Substring(3, 12 - 2 - 5) = "Etude" and the folder is "D:". The 5 removes the
                // separator and the four-character extension.
                int index = file.LastIndexOf(Path.DirectorySeparatorChar);
                string name = file.Substring(index+1, file.Length-index-5);
                string folder = file.Substring(0, index);
                currentFolder = folder;
                currentScoreName = name;
                // The shared music player is reset before the new score is added.
                musicPlayer.Reset();
                AddScoreTab(name, folder);
                // AddScoreTab has just appended the score, so Count - 1 is its tab index.
                fileIndex[file] = scores.Count - 1;
				// untitledCounter was already advanced by AddScoreTab, so subtracting one gives
				// the placeholder it just registered.
				int lastUntitled = untitledCounter-1;
				fileIndex.Remove("undefined" + lastUntitled.ToString());
                previewWindow.ClearList();
                // AddScoreTab selected the new page, so SelectedScore is the score being loaded.
                SelectedScore.LoadFile(file);
                SelectedScore.DisplayThisPage(0);
                previewWindow.SetPages(SelectedScore.GetFilesList());
                previewWindow.EnableList(true);
                previewWindow.ShowItems();
                previewWindow.SelectPage(0);
                UpdateMenus();
                // Annotations are applied after the pages load, and Modified is cleared last so a
                // freshly loaded score does not count as changed.
                SelectedScore.ApplyAnnotations();
                SelectedScore.Modified = false;
            }
        }

		public Crownwood.Magic.Controls.TabControl ScoreDisplayControl
		{
		    get{ return _filler; }
		}

		// Currently selected score
		public ScoreForm SelectedScore
		{
			get 
			{
                // Returns null when nothing is selected or no score is open. Handlers that
                // dereference it rely on UpdateMenus having disabled their menus and buttons when ScoreCount is
                // 0.
                if(_filler.SelectedIndex < 0 || scores.Count == 0)
                    return null;
				return (ScoreForm)scores[_filler.SelectedIndex];
			}
			// Assignments are ignored; the selection comes only from the tab control.
			set{}
		}

		public VMS.PreviewPanel PreviewWindow
		{
			get{return previewWindow;}
		}

		// Manual scroll
		private void OnManualScroll(object sender, System.EventArgs e)
		{
			// Does nothing without snapshots. Snapshot edit mode is left first, so the preview,
			// toolbar toggle and score agree before playing.
			if(SelectedScore.SnapshotCount() > 0)
			{
				//Stop preview.
				if(PreviewWindow.IsSnapshotMode())
				{
					PreviewWindow.SetSnapshotMode(false);
					PushEditSnapshots(false);
					SelectedScore.SnapshotsVisible = false;
				}	
				StartManualScroll();
			}
		}

		// Start a manual scroll
		public void StartManualScroll()
		{
			// The page stored with the start snapshot is shown before the play window opens, and
			// PlayForm gets the same start index.
			int startPage = SelectedScore.GetScrollData(PreviewWindow.GetStartSnapshot()).A15;
			SelectedScore.DisplayThisPage(startPage);
			scrollForm = new VMS.PlayForm(false, PreviewWindow.GetStartSnapshot());
			scrollForm.Show();
		}

		// Start an automatic scroll
		public void StartAutoScroll()
		{
			// Recording is switched off and the metronome on, with their menu checks updated,
			// before the automatic play window opens.
			RecordTiming = false;
			MetronomeEnabled = true;
			scrollForm = new VMS.PlayForm(true, PreviewWindow.GetStartSnapshot());
			scrollForm.Show();
		}

		// Clear current snapshot
		private void OnClearLastSnapshot(object sender, System.EventArgs e)
		{
					SelectedScore.UndoSnapshot();
		}

		public void EnableClearLastSnapshot(bool enable)
		{
			menuClearLastSnapshot.Enabled = enable;
		}

		// Clear all snapshots
		private void OnClearAllSnapshots(object sender, System.EventArgs e)
		{
			if(MessageBox.Show("Are you sure?", "Clear All Snapshots", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
			{
				SelectedScore.ClearSnapshots();
			}
		}

		public void EnableSnapshotCommands( bool enabled )
		{
			// Toolbar index 5 is Play and index 10 is Edit Snapshots.
			menuManualScroll.Enabled = enabled;
			toolBar.Buttons[5].Enabled = enabled;
			menuClearLastSnapshot.Enabled = enabled;
			menuClearAllSnapshots.Enabled = enabled;
			menuEditSnapshots.Enabled = enabled;
			toolBar.Buttons[10].Enabled = enabled;
		}

		// Save score
		private void OnSaveScore(object sender, System.EventArgs e)
		{
			// FilePath is read before Save so the placeholder key can be removed. The score is then
			// re-registered under FilePath as it stands after saving, at the current tab index.
			if(SelectedScore.FilePath.StartsWith("undefined"))
			{
				fileIndex.Remove( SelectedScore.FilePath );
			}
			SelectedScore.Save();
			fileIndex[SelectedScore.FilePath] = _filler.SelectedIndex;
        }
		protected override void Dispose( bool disposing )
		{
			if(disposing)
			{
				// The scanner opened in the constructor is closed only on an explicit dispose.
				scanner.Close();
			}

			base.Dispose( disposing );
        }

		private void OnSaveDockingConfig(object sender, System.EventArgs e)
		{
			_dockingManager.SaveConfigToFile("C:\\Program Files\\Calbetec\\Virtual Music Stand\\bin\\new.xml", System.Text.Encoding.ASCII);
		}

		// Click on the status bar
		private void OnStatusBarPanelClick(object sender, System.Windows.Forms.StatusBarPanelClickEventArgs e)
		{
			
		}

		// Toolbar button clicks
		private void OnToolBarButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// Buttons are matched by reference; the Save branch repeats OnSaveScore, and the Play
			// and AutoPlay branches repeat OnManualScroll and OnAutoScroll.
			if(e.Button == toolBarNew)
			{
				// New score
				CreateNewScore();
			}
			else if(e.Button == toolBarOpen)
			{
				// Open score
				OpenScore();
			}
			else if(e.Button == toolBarSave)
			{
				// Save
				if(SelectedScore.FilePath.StartsWith("undefined"))
				{
					fileIndex.Remove(SelectedScore.FilePath);
				}
				SelectedScore.Save();
				fileIndex[SelectedScore.FilePath] = _filler.SelectedIndex;
			}
			else if(e.Button == toolBarPlay)
			{
				//Play manually
				if(SelectedScore.SnapshotCount() > 0)
				{
					// Stop preview.
					if(PreviewWindow.IsSnapshotMode())
					{
						PreviewWindow.SetSnapshotMode(false);
						PushEditSnapshots(false);
						SelectedScore.SnapshotsVisible = false;
					}	
					StartManualScroll();
				}
			}
			else if(e.Button == toolBarSnapshot)
			{
				// Take snapshot
				SelectedScore.TakeSnapshot();
			}
			else if(e.Button == toolBarScan)
			{
				// Scan
				ScanMusic();
			}
			else if(e.Button == toolBarAutoPlay)
			{
				// Play automatically
                if (SelectedScore.AutoScrollData.Count > 0)
                {
					//Stop preview.
					if(PreviewWindow.IsSnapshotMode())
					{
						PreviewWindow.SetSnapshotMode(false);
						PushEditSnapshots(false);
						SelectedScore.SnapshotsVisible = false;
					}
                   StartAutoScroll();
                }
			}
			else if(e.Button == toolBarEditSnapshots)
			{
				// Edit snapshots
				SelectedScore.ToggleSnapshots();
				// Preview snapshot mode and the menu check follow the toggle button's pushed
				// state.
				PreviewWindow.SetSnapshotMode(e.Button.Pushed);
				menuEditSnapshots.Checked = e.Button.Pushed;
			}
			else if(e.Button == toolBarNextSnapshot)
			{
				// Next snapshot
				PreviewWindow.NextSnapshot();
			}
			else if(e.Button == toolBarPreviousSnapshot)
			{
				// Previous snapshot
				PreviewWindow.PreviousSnapshot();
			}
			else if(e.Button == toolBarDeleteSnapshot)
			{
				// Delete snapshot
				PreviewWindow.DeleteSelectedSnapshot();
			}
			else if(e.Button == toolBarStartPoint)
			{
				// Set start position
				PreviewWindow.MarkStartSnapshot();
			}
			else if(e.Button == toolBarZoomIn)
			{
				// Zoom in
				SelectedScore.ZoomIn();
			}
			else if(e.Button == toolBarZoomOut)
			{
				// Zoom out
				SelectedScore.ZoomOut();
			}
			else if(e.Button == toolBarAnnotate)
			{
				// Annotate
				if(toolBarAnnotate.Pushed)
				{
					// Turning annotation on picks the cursor of whichever tool the score has
					// enabled, checked in the order pen, text, eraser, dropper.
					this.Annotating = true;
					if(SelectedScore.PenEnabled)
						this.Cursor = penCursor;
					else if(SelectedScore.TextEnabled)
						this.Cursor = Cursors.IBeam;
					else if(SelectedScore.EraserEnabled)
						this.Cursor = eraserCursor;
					else if(SelectedScore.DropperEnabled)
						this.Cursor = dropperCursor;
					else
						this.Cursor = Cursors.Default;
					// Saved so that leaving the toolbar or tab area restores this cursor.
					savedCursor = this.Cursor;
				}
				else
				{
					this.Annotating = false;
					this.Cursor = Cursors.Default;
					savedCursor = this.Cursor;
				}
			}
			else if(e.Button == toolBarPen)
			{
				// Pen
				toolBarPen.Pushed = true;
				toolBarText.Pushed = false;
				toolBarEraser.Pushed = false;
				toolBarDropper.Pushed = false;
				toolBarTextBorder.Pushed = false;
				this.Cursor = penCursor;
				savedCursor = this.Cursor;
				// The pen takes back the stored width and colour; setting ctrlLineSize raises
				// OnLineSizeChanged, which writes the same width again.
				SelectedScore.PenWidth = lineWidth;
				ctrlLineSize.Value =  lineWidth;
				SelectedScore.PenColor = penColour;
				PanelColour = penColour;
				SelectedScore.PenEnabled = true;
			}
			else if(e.Button == toolBarText)
			{
				//Text
				toolBarPen.Pushed = false;
				toolBarText.Pushed = true;
				toolBarEraser.Pushed = false;
				toolBarDropper.Pushed = false;
				toolBarTextBorder.Pushed = false;
				// The text tool uses the I-beam cursor and the stored pen width and colour.
				this.Cursor = Cursors.IBeam;
				savedCursor = this.Cursor;
				SelectedScore.TextEnabled = true;
				SelectedScore.PenWidth = lineWidth;
				ctrlLineSize.Value = lineWidth;
				SelectedScore.PenColor = penColour;
				PanelColour = penColour;
			}
			else if(e.Button == toolBarEraser)
			{
				//Annotation Eraser
				int previousWidth = lineWidth;
				// The current colour is kept in penColour before the eraser switches to white,
				// but not the eraser's own white when the eraser is chosen again.
				if(SelectedScore.PenColor != Color.White)
					penColour = SelectedScore.PenColor;
				toolBarPen.Pushed = false;
				toolBarText.Pushed = false;
				toolBarEraser.Pushed = true;
				toolBarDropper.Pushed = false;
				toolBarTextBorder.Pushed = false;
				this.Cursor = eraserCursor;
				savedCursor = this.Cursor;
				// The eraser draws with width 6 in white.
				SelectedScore.PenWidth = 6;
				// Assigning ctrlLineSize.Value raises OnLineSizeChanged, which copies the new width
				// into lineWidth. Restoring lineWidth afterwards keeps the pen width for when the
				// pen is chosen again. Example: pen at 3, the eraser sets 6, and lineWidth returns
				// to 3.
				ctrlLineSize.Value = 6;
				lineWidth = previousWidth;
				SelectedScore.PenColor = Color.White;
				// The panel is set directly, so penColour keeps the colour saved above.
				panelColour.BackColor = Color.White;
				SelectedScore.EraserEnabled = true;
			}
			else if(e.Button == toolBarDropper)
			{
				// Dropper
				toolBarPen.Pushed = false;
				toolBarText.Pushed = false;
				toolBarEraser.Pushed = false;
				toolBarDropper.Pushed = true;
				toolBarTextBorder.Pushed = false;
				// Same pattern as the eraser with width 1: the control shows 1 while lineWidth
				// keeps the pen width. The colour is left as it is.
				int previousWidth = lineWidth;
				this.Cursor = dropperCursor;
				savedCursor = this.Cursor;
				SelectedScore.PenWidth = 1;
				ctrlLineSize.Value = 1;
				lineWidth = previousWidth;
				SelectedScore.DropperEnabled = true;
			}
			else if(e.Button == toolBarTextBorder)
			{
				//Text border
				toolBarPen.Pushed = false;
				toolBarText.Pushed = false;
				toolBarEraser.Pushed = false;
				toolBarDropper.Pushed = false;
				toolBarTextBorder.Pushed = true;
				// The text-border tool sets a cross cursor and selection mode with the stored
				// width and colour.
				this.Cursor = Cursors.Cross;
				SelectedScore.SelectEnabled = true;
				SelectedScore.PenWidth = lineWidth;
				ctrlLineSize.Value = lineWidth;
				SelectedScore.PenColor = penColour;
				PanelColour = penColour;
			}
			else if(e.Button == toolBarFont)
			{
				// Edit font
				if(fontDialog.ShowDialog(this) == DialogResult.OK)
				{
					// The chosen font goes only to the selected score.
					SelectedScore.TextFont = fontDialog.Font;
				}
			}
		}

		public System.Drawing.Color PenColour
		{
			get{return penColour;}
			set{penColour = value;}
		}

		/// <summary>
		/// On OK, turns the metronome on if the dialog asks for it to be heard or seen, then copies
		/// tempo, beats, count-in and the seen and heard flags into the selected score and marks it
		/// modified. Cancel changes nothing.
		/// </summary>
		private void EditMetronomeSettings()
		{
			// Edit settings
			if(metronomeDialog.ShowDialog() == DialogResult.OK)
			{
				if(metronomeDialog.Heard || metronomeDialog.Seen)
				{
					if(!metronomeEnabled)
					{
						metronomeEnabled = true;
						menuMetronomeEnable.Checked = true;
						MetronomeEnabled = true;
					}
				}
				SelectedScore.MetronomeTempo = metronomeDialog.Tempo;
				SelectedScore.MetronomeBeats = metronomeDialog.Beats;
				SelectedScore.MetronomeCountIn = metronomeDialog.CountIn;
				SelectedScore.MetronomeSeen = metronomeDialog.Seen;
				SelectedScore.MetronomeHeard = metronomeDialog.Heard;
				SelectedScore.Modified = true;
			}
		}

		// Edit metronome
		private void OnMetronomeSetup(object sender, System.EventArgs e)
		{
			EditMetronomeSettings();
		}

		// Enable/Disable metronome
		private void OnMetronomeEnable(object sender, System.EventArgs e)
		{
			// Flips the flag and the clicked item's check without going through the
			// MetronomeEnabled setter.
			metronomeEnabled = !metronomeEnabled;
			((MenuItem)sender).Checked = metronomeEnabled;
		}

		public bool MetronomeEnabled
		{
			get {return metronomeEnabled;}
			set 
			{
				metronomeEnabled = value;
				// Keeps the menu check in step with the flag.
				menuMetronomeEnable.Checked = metronomeEnabled;
			}
		}

		// Start/Stop recording
		private void OnRecordTiming(object sender, System.EventArgs e)
		{
			((MenuItem)sender).Checked = !((MenuItem)sender).Checked;
			// The menu check is the source of the new state. Whether recording is being turned on
			// or off, the metronome settings dialog opens when the metronome is off.
			recordTiming = ((MenuItem)sender).Checked;
			if(!metronomeEnabled)
			{
				EditMetronomeSettings();
			}
		}

		// Start automatic scroll
		private void OnAutoScroll(object sender, System.EventArgs e)
		{
			// Does nothing without recorded timings; leaves snapshot edit mode before playing.
			if (SelectedScore.AutoScrollData.Count > 0)
			{
				//Stop preview.
				if(PreviewWindow.IsSnapshotMode())
				{
					PreviewWindow.SetSnapshotMode(false);
					PushEditSnapshots(false);
					SelectedScore.SnapshotsVisible = false;
				}
				StartAutoScroll();
			}
		}

		public bool RecordTiming
		{
			get{return recordTiming;}
			set
			{
				recordTiming = value;
				// Keeps the menu check in step with the flag.
				menuRecordTiming.Checked = recordTiming;
			}
		}

		public void EnableAutoScroll(bool enable)
		{
			menuAutoScroll.Enabled = enable;
			menuClearAutoScroll.Enabled = enable;
			// Toolbar index 6 is Auto Play.
			toolBar.Buttons[6].Enabled = enable;
		}
		
		/// <summary>
		/// In evaluation mode a score with 2 or more pages is refused with a message. The score
		/// folders must exist before acquisition. The form stays disabled while the filter is first
		/// installed and is enabled again once Acquire returns; transferred images arrive through
		/// OnScanTransfer.
		/// </summary>
		private void ScanMusic()
		{
			if(Usage == "Eval" && SelectedScore.NumberOfPages >= 2)
			{
				MessageBox.Show( "This version of Virtual Music Stand is an evaluation version.\r\nIt is limited to two pages of music per score or suite.\r\nTo purchase an unlimited version, please visit www.scoreviewer.example");
				return;
			}
			if(!CreateScoreFolders(currentFolder, currentScoreName))
			{
				return;
			}

			// Toolbar index 8 is Scan. Both scan commands are disabled here, and UpdateMenus or
			// EndScan sets them again.
			toolBar.Buttons[8].Enabled = false;
			menuScanMusic.Enabled = false;
			useFlatbed = true;//To indicate that we want flatbed not adf scanning.
			// The filter is added only when not already active, so repeated scans do not register
			// the form twice.
			if(!messageFilterActive)
			{
				Enabled = false;
				messageFilterActive = true;
				Application.AddMessageFilter(this);
			}
			scanner.Acquire(useFlatbed);
			Enabled = true;
		}
		// Scan music
		private void OnScanMusic(object sender, System.EventArgs e)
		{
			ScanMusic();
		}

		// Select scanning device
		private void OnSelectDevice(object sender, System.EventArgs e)
		{
			DebugLog("Selecting device ...");
			scanner.SelectSource();
			if(scanner.HasSource() && SelectedScore != null)
			{
				deviceSelected = true;
				DebugLog("Device Selected");
			}
			else
			{
				MessageBox.Show("Unable to find a scanner");
			}
			UpdateMenus();
		}

		// Resize image for auto-scroll
		private Bitmap ResizeForAutoScroll(System.Drawing.Image img)
		{
			double sqrt2 = Math.Sqrt(2);
			Bitmap bitmap;
			System.Drawing.Brush brush = new SolidBrush(Color.White);
			float wideScale;
			Size wideSize;
			int pageHeight;
			Graphics wideGraphics;
			int pageWidth;
			float tallScale;
			Graphics tallGraphics;
			Size tallSize;
			// Example with a working width of 1200: a 1000x1000 image has 1000 < 1414, so it
			// scales by 1.2 to 1200x1200 on a 1200x1697 page, and the rest is white.
			if(img.Height < img.Width*sqrt2)
			{
				wideScale = (float)(SystemInformation.WorkingArea.Width/Convert.ToDouble(img.Width));
				wideSize = new Size(SystemInformation.WorkingArea.Width, Convert.ToInt32(img.Height*wideScale));
				pageHeight = Convert.ToInt32(wideSize.Width*sqrt2);
				bitmap = new Bitmap(wideSize.Width, pageHeight);
				wideGraphics = Graphics.FromImage(bitmap);
				wideGraphics.FillRectangle(brush, 0, 0, wideSize.Width, pageHeight);
				wideGraphics.DrawImage(img, 0, 0, wideSize.Width, wideSize.Height);
				wideGraphics.Dispose();
			}
			else
			{
				// Example with a working width of 1200: a 1000x2000 image gives pageWidth 1414 and
				// a scale of about 0.849, so it is drawn 849x1697 at x = 600 - 424 = 176 on a
				// 1200x1697 bitmap.
				pageWidth = Convert.ToInt32(img.Height/sqrt2);
				tallScale = (float)(SystemInformation.WorkingArea.Width/Convert.ToDouble(pageWidth));
				bitmap = new Bitmap(SystemInformation.WorkingArea.Width, Convert.ToInt32(img.Height*tallScale));
				tallGraphics = Graphics.FromImage(bitmap);
				tallGraphics.FillRectangle(brush, 0, 0, bitmap.Width, bitmap.Height);
				tallSize = new Size(Convert.ToInt32(img.Width*tallScale), Convert.ToInt32(img.Height*tallScale));
				tallGraphics.DrawImage(img, Convert.ToInt32(SystemInformation.WorkingArea.Width/2d) - Convert.ToInt32(img.Width*tallScale/2d), 0, tallSize.Width, tallSize.Height);
				tallGraphics.Dispose();
			}
			brush.Dispose();
			return bitmap;
		}
		
		public void OnScanTransfer(System.Object sender, System.EventArgs e)
		{
			// Each transfer event adds one scanned page through AddScannedPage.
			AddScannedPage();
		}
		
		/// <summary>
		/// Removes the message filter only when one is active, then re-enables and activates the
		/// window and refreshes the menus; calling it with no scan running only refreshes the
		/// menus.
		/// </summary>
		private void EndScan()
		{
			DebugLog("EndingScan called");
			if(this.messageFilterActive)
			{
				DebugLog(" msgfilter = true");
				Application.RemoveMessageFilter(this);
				messageFilterActive = false;
				Enabled = true;
				Activate();
			}
			UpdateMenus();
			DebugLog("EndingScan complete");
		}

		/// <summary>
		/// Same flow as ScanMusic but with useFlatbed false, and it refreshes the menus after
		/// Acquire returns.
		/// </summary>
		private void ScanFromFeeder()
		{
			if(!CreateScoreFolders(currentFolder, currentScoreName))
			{
				return;
			}

			toolBar.Buttons[8].Enabled = false;
			menuScanMusic.Enabled = false;
			useFlatbed = false;
			if(!messageFilterActive)
			{
				Enabled = false;
				messageFilterActive = true;
				Application.AddMessageFilter(this);
			}
			scanner.Acquire(useFlatbed);
			Enabled = true;
			UpdateMenus();
        }

		private void OnScanFromFeeder(object sender, System.EventArgs e)
		{
			ScanFromFeeder();
		}

		protected IntPtr GetPixelInfo(IntPtr bmiPtr)
		{
			// This overwrites bitmapInfo and imageBounds as a side effect; imageBounds takes biWidth
			// and biHeight as its size.
			bitmapInfo = new BITMAPINFOHEADER();
			// PtrToStructure into an existing object needs BITMAPINFOHEADER to be a class with a
			// sequential or explicit layout.
			Marshal.PtrToStructure(bmiPtr, bitmapInfo);
			imageBounds.X = imageBounds.Y = 0;
			imageBounds.Width = bitmapInfo.biWidth;
			imageBounds.Height = bitmapInfo.biHeight;

			if (bitmapInfo.biSizeImage == 0)
			{
				// When biSizeImage is 0 it is derived from the other fields. biWidth * biBitCount bits per row are
				// rounded up to a whole 32-bit word and turned into bytes, then multiplied by biHeight
				// rows. Example: biWidth = 100 and biBitCount = 1 give 131 & ~31 = 128 bits, or 16 bytes per
				// row; with biHeight = 200 that is 3200.
				bitmapInfo.biSizeImage = (((bitmapInfo.biWidth * bitmapInfo.biBitCount + 31)&~31) >> 3) * bitmapInfo.biHeight;
			}

			int pixelOffset = bitmapInfo.biClrUsed;
			// A biClrUsed of 0 with biBitCount at 8 or below means the full table of 1 << biBitCount entries is
			// counted, for example 256 entries for biBitCount = 8. Above 8, a biClrUsed of 0 counts no entries.
			if ((pixelOffset == 0) && (bitmapInfo.biBitCount <= 8))
			{
				pixelOffset = 1 << bitmapInfo.biBitCount;
			}
			// The returned address is bmiPtr plus biSize bytes plus 4 bytes per table entry. Example:
			// 256 entries add 1024 bytes on top of biSize.
			pixelOffset = (pixelOffset * 4) + bitmapInfo.biSize;
			return bmiPtr + pixelOffset;
		}

		private void OnSaveScoreAs(object sender, System.EventArgs e)
		{
			// The main window goes on with the score under its new folder, name and file.
			fileIndex.Remove(SelectedScore.FilePath);
			SelectedScore.SaveAs();
			fileIndex[SelectedScore.FilePath] = _filler.SelectedIndex;
			// The scan and import target then follows the saved copy.
			currentFolder = SelectedScore.RootFolder;
			currentScoreName = SelectedScore.ScoreName;
		}

		// Open music file
		private void OnOpenMusicFile(object sender, System.EventArgs e)
		{
			// Set before the modal player opens, so code reading MusicFileRequested while it is
			// shown sees true; it is not cleared here.
			musicFileRequested = true;
			musicPlayer.ShowDialog();
		}

		//License stuff
		public void a95b24(System.Object sender, System.EventArgs e)
		{
			// Import License menu handler.
			a97b24();
		}

		/// <summary>
		/// Reads the user name, email and license file path from the local machine registry key and
		/// validates them against the major product version. A missing key shows an installation
		/// error and exits.
		/// </summary>
		private void CheckLicense()
		{
			RegistryKey RegKey = Microsoft.Win32.Registry.LocalMachine;
			RegistryKey RegKey1 = RegKey.OpenSubKey("Software\\Calbetec\\Virtual Music Stand");
			if(RegKey1 != null)
			{
				string name = RegKey1.GetValue("UserName") as string;
				string email = RegKey1.GetValue("UserEmail") as string;
				string file = RegKey1.GetValue("LicenseFile") as string;
				string vstr = Application.ProductVersion;
                                //Remove second and third sections of version.
				int firstPos = vstr.IndexOf(".");
				vstr = vstr.Substring(0, firstPos);
				RegKey1.Close();
				RegKey.Close();
				ValidateLicense(name, email, file, vstr);
			}
			else{
                            MessageBox.Show("Installation Error. Please re-install.");
                            Application.Exit();
                        }
		}
                
		/// <summary>
		/// Shows D6; on OK, stores the Text of G4, H4 and I4 under UserName, UserEmail and
		/// LicenseFile in the local machine key, then validates the same values. A success message
		/// appears only when Usage becomes "Full".
		/// </summary>
		public void a97b24()
		{
			D6 licenseDialog = new D6();
			if(licenseDialog.ShowDialog() == DialogResult.OK)
			{
				string vstr = Application.ProductVersion;
                                //Remove second and third sections of version
				int firstPos = vstr.IndexOf(".");
				vstr = vstr.Substring(0, firstPos);
				RegistryKey RegKey = Microsoft.Win32.Registry.LocalMachine;
				RegistryKey RegKey1 = RegKey.OpenSubKey("Software\\Calbetec\\Virtual Music Stand", true);
				if(RegKey1 != null){
					// SetValue failures, such as missing rights on the local machine key, are
					// shown and then ValidateLicense still runs with the dialog's values.
					try{
						RegKey1.SetValue("UserName", licenseDialog.G4.Text);
						RegKey1.SetValue("UserEmail", licenseDialog.H4.Text);
						RegKey1.SetValue("LicenseFile", licenseDialog.I4.Text);
						RegKey1.Close();
					}
					catch(Exception e)
					{
						MessageBox.Show(e.Message);
					}
                                }
                                else{
                                    MessageBox.Show("Installation error. Please re-install.");
                                }
                                RegKey.Close();	
				ValidateLicense(licenseDialog.G4.Text, licenseDialog.H4.Text, licenseDialog.I4.Text, vstr);
				// Usage changes only inside ValidateLicense, so this reflects the check just made.
				if(Usage == "Full")
				{
					MessageBox.Show("Congratulations!\nYour copy of Virtual Music Stand is now fully licensed.", "License Success");
					this.Text = "Virtual Music Stand";
				}
			}
		}

		private void ValidateLicense(string name, string email, string file, string vstr)
		{
			// Returns without a message when any argument is null or empty, leaving Usage
			// unchanged.
			if(String.IsNullOrEmpty(name) || String.IsNullOrEmpty(email) || String.IsNullOrEmpty(file) || String.IsNullOrEmpty(vstr))
				return;
			string licFile = file;
			
			int firstPos = licFile.LastIndexOf(".lic");
			string outFile = licFile.Substring(0, firstPos);
			outFile += ".xml";

			string key = "LICENSE_KEY_PART_1"+name.Substring(0,1)+"LICENSE_KEY_PART_2"+name.Substring(name.Length-1, 1)+"LICENSE_KEY_PART_3";
		    A4.C4 progress = new A4.C4(OnLicenseProgress);
            try
            {
                string appName = null;
                string appVer = null;
                string userName = null;
				string userEmail = null;
				string aspectRatio = null;
                // A4.B4.E1 runs on the license file, output path, key and progress callback;
                // ReadLicense then reads and deletes outFile.
                A4.B4.E1(licFile, outFile, key, progress);
                ReadLicense( outFile, ref appName, ref appVer, ref userName, ref userEmail, ref aspectRatio);
                // All four values must match exactly, with the version compared as its major part
                // only. On success the license's aspect ratio becomes MaxAspectRatio and Usage
                // becomes "Full".
                if ( appName == "Virtual Music Stand" && appVer == vstr && userName == name && userEmail == email ){
					maxAspectRatio = aspectRatio;
					usage = "Full";
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("Incorrect details or invalid license.", "License Error");
                }
            }
            catch(System.Exception)
            {
                System.Windows.Forms.MessageBox.Show("Incorrect details or invalid license.", "License Error");					
                // Any exception, including from ReadLicense, shows the error and deletes outFile.
                System.IO.File.Delete(outFile);
            }
        }

		/// <summary>
		/// Progress reports are ignored.
		/// </summary>
		private void OnLicenseProgress(int min, int max, int value){}
                
        /// <summary>
        /// Takes Name and Version from the first Application element and Name, Email and
        /// AspectRatio from the first User element, then deletes the file. A missing element leaves
        /// its ref values unchanged, and a missing attribute gives an empty string.
        /// </summary>
        private void ReadLicense(string licFile, ref string appName, ref string appVer, ref string userName, ref string userEmail, ref string aspectRatio)
        {
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            // With no resolver, external DTDs and entities are not fetched while loading.
            doc.XmlResolver = null;
            doc.Load(licFile);
            System.Xml.XmlNodeList nl = doc.GetElementsByTagName("Application");
            if(nl.Count > 0)
            {
                System.Xml.XmlElement e = (System.Xml.XmlElement)nl[0];
                appName = e.GetAttribute("Name");
                appVer = e.GetAttribute("Version");
            }
            nl = doc.GetElementsByTagName("User");
            if(nl.Count > 0)
            {
                System.Xml.XmlElement e = (System.Xml.XmlElement)nl[0];
                userName = e.GetAttribute("Name");
                userEmail = e.GetAttribute("Email");
                aspectRatio = e.GetAttribute("AspectRatio");
            }
            System.IO.File.Delete(licFile);
        }

		// Show preferences
		private void OnPreferences(object sender, System.EventArgs e)
		{
			// On OK, rejects identical forward and back controls, then a timeout that is not an
			// integer, and only then stores all three values in memory and in the user's registry
			// key. Example: "abc" shows "Invalid timeout value" and saves nothing.
			if(preferencesDialog.ShowDialog() == DialogResult.OK)
			{
				if(preferencesDialog.ForwardControlBox.Text == preferencesDialog.BackControlBox.Text)
				{
					MessageBox.Show("Forwards and Backwards controls cannot be the same", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
                                string timeoutText = preferencesDialog.TimeoutBox.Text;
                                try{
				    // AntiBounceTimeout ignores values of 0 or less and keeps the previous timeout; that
				    // retained value is what gets written below.
				    this.AntiBounceTimeout = System.Convert.ToInt32(timeoutText);
                                }catch{ 
					MessageBox.Show("Invalid timeout value", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error); 
					return; 
				}
				ForwardControl = preferencesDialog.ForwardControlBox.Text;
				BackControl = preferencesDialog.BackControlBox.Text;
				RegistryKey currentUserKey = Microsoft.Win32.Registry.CurrentUser;
				RegistryKey settingsKey = currentUserKey.OpenSubKey("Software\\Calbetec\\Virtual Music Stand", true);
				if(settingsKey == null)
				{
					settingsKey = currentUserKey.CreateSubKey("Software\\Calbetec\\Virtual Music Stand");
				}
				settingsKey.SetValue("ForwardControl", ForwardControl);
				settingsKey.SetValue("BackControl", BackControl);
				settingsKey.SetValue("AntiBounceTimeout", AntiBounceTimeout);
				settingsKey.Close();
			}
		}

		// Import tablature
		private void OnImportTablature(object sender, System.EventArgs e)
		{
			// On OK, hands the tablature text to the importer and creates pages in
			// currentFolder\currentScoreName when those folders can be made.
			if(tablatureDialog.ShowDialog() == DialogResult.OK)
			{
				tablatureImporter.SetTablature(tablatureDialog.Tablature);
				if(CreateScoreFolders(currentFolder, currentScoreName))
				{
					tablatureImporter.CreatePages(tablatureDialog.TextEntryFont, currentFolder + "\\" + currentScoreName);
					this.UpdateMenus();
				}
			}
		}

		// Take snapshot
		private void OnTakeSnapshot(object sender, System.EventArgs e)
		{
			SelectedScore.TakeSnapshot();
		}

		// Clear auto-scroll timing
		private void OnClearAutoScrollData(object sender, System.EventArgs e)
		{
			// The Clear menu item is disabled straight away; other commands keep their state until
			// the next UpdateMenus.
			if(MessageBox.Show("Are you sure?", "Clear Auto-Scroll Data", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
			{
				SelectedScore.ClearAutoScrollData();
				menuClearAutoScroll.Enabled = false;
			}
		}

		//Set while Open Music File has the music player open
		public bool MusicFileRequested
		{
			get{return musicFileRequested;}
			set{musicFileRequested = value;}
		}

		/// <summary>
		/// Reads RootFolder from the user's registry key the first time currentFolder is null and
		/// keeps it in currentFolder, which later score loads replace.
		/// </summary>
		public string RootDir
		{
			get
			{
				if(currentFolder == null)
				{
					RegistryKey currentUserKey = Microsoft.Win32.Registry.CurrentUser;
					RegistryKey settingsKey = currentUserKey.OpenSubKey("Software\\Calbetec\\Virtual Music Stand", true);
					currentFolder = (string)settingsKey.GetValue("RootFolder");
				}
				return currentFolder;
			}
		}

		public string Usage
		{
			get{return usage;}
		}

		//Properties for external controls (pedals)

		//Anti Bounce Timeout
		public int AntiBounceTimeout
		{
			get
			{
				return antiBounceTimeout;
			}
			set
			{
				// Zero or negative values are ignored and the current timeout stays.
				if(value > 0)
				{
					antiBounceTimeout = value;
				}
			}
		}

		//Forward Control Name
		public string ForwardControl
		{
			get
			{
				return forwardControl;
			}
			set
			{
				forwardControl = value;
			}
		}

		//Backward Control Name
		public string BackControl
		{
			get
			{
				return backControl;
			}
			set
			{
				backControl = value;
			}
		}

		public string MaxAspectRatio
		{
			get
			{
				return maxAspectRatio;
			}
			set
			{
				maxAspectRatio = value;
			}
		}

		/// <summary>
		/// Checks an image's long side against its short side, whichever is the height, and
		/// compares the ratio with MaxAspectRatio, or 1.5 when that fails to parse. Example at 1.5:
		/// 1000x1400 gives 1.4 and fits; 1000x1600 gives 1.6 and does not. A zero width with a
		/// positive height divides to infinity and does not fit.
		/// </summary>
		public bool FitsAspectRatio(int width, int height)
		{
			bool fits = true;

			double ratio = 1.5;
			try{
				ratio = System.Double.Parse(maxAspectRatio);
			}
			catch{ ratio = 1.5; }
			
			float limit = (float)ratio;
			if(height > width)
			{
				if((float)height/(float)width > limit)
				{
					fits = false;
				}
			}
			else
			{
				if((float)width/(float)height > limit)
				{
					fits = false;
				}
			}
			return fits;
		}

		public void ShowHelp()
		{
			// The install folder is joined without a separator, so it must end with one. The help
			// program in its bin folder receives the quoted Help folder path.
			string installDir = Program.InstallFolder;
			System.Diagnostics.Process.Start(installDir+"bin\\BeltelioHelp.exe", "\"" + installDir + "Help\"");
		}

		private void OnHelp(System.Object sender, System.EventArgs e)
		{
			ShowHelp();
		}

		private void OnFormClosing(object sender, System.ComponentModel.CancelEventArgs e)
		{
                        // Prompt the user about quitting the app.
                        foreach( ScoreForm aScore in scores )
                        {
                            // Answering No discards that score's changes; closing cannot be cancelled here.
                            if( aScore.Modified )
                            {
                                if( MessageBox.Show( "Save changes to '" + aScore.ScoreName + "'?", "Unsaved Changes", MessageBoxButtons.YesNo ) == DialogResult.Yes )
                                {
                                    aScore.Save();
                                    MessageBox.Show( "Score saved" );
                                }
                            }
                        }

			// Closed here as well as in OnExit.
			if(debugMode)
			{
				debugWriter.Close();
			}
		}
		public void EnablePreviousSnapshot(bool enable)
		{
			toolBar.Buttons[11].Enabled = enable;
			menuPreviousSnapshot.Enabled = enable;
		}

		public void EnableNextSnapshot(bool enable)
		{
			toolBar.Buttons[12].Enabled = enable;
			menuNextSnapshot.Enabled = enable;
		}

		public void EnableDeleteSnapshot(bool enable)
		{
			toolBar.Buttons[13].Enabled = enable;
			menuDeleteSnapshot.Enabled = enable;
		}

		public void EnableSetStartPosition(bool enable)
		{
			toolBar.Buttons[14].Enabled = enable;
			menuSetStartPosition.Enabled = enable;
		}

		public void PushEditSnapshots(bool push)
		{
			// The toolbar toggle and the menu check are set together so they never disagree.
			toolBar.Buttons[10].Pushed = push;
			menuEditSnapshots.Checked = push;
		}
		
		private void OnZoomIn(object sender, System.EventArgs e)
		{
			SelectedScore.ZoomIn();
		}
		
		private void OnZoomOut(object sender, System.EventArgs e)
		{
			SelectedScore.ZoomOut();
		}

		public void EnableZoomIn(bool enable)
		{
			this.menuZoomIn.Enabled = enable;
			this.toolBar.Buttons[16].Enabled = enable;
		}

		public void EnableZoomOut(bool enable)
		{
			this.menuZoomOut.Enabled = enable;
			this.toolBar.Buttons[17].Enabled = enable;
		}
		
		private void OnEditSnapshots(object sender, System.EventArgs e)
		{
			SelectedScore.ToggleSnapshots();
		}
		
		private void OnPreviousSnapshot(object sender, System.EventArgs e)
		{
			PreviewWindow.PreviousSnapshot();
		}
		
		private void OnNextSnapshot(object sender, System.EventArgs e)
		{
			PreviewWindow.NextSnapshot();
		}
		
		private void OnDeleteSnapshot(object sender, System.EventArgs e)
		{
			PreviewWindow.DeleteSelectedSnapshot();
		}
		
		private void OnSetStartPosition(object sender, System.EventArgs e)
		{
			PreviewWindow.MarkStartSnapshot();
		}
		
		private void OnInsertAbove(object sender, System.EventArgs e)
		{
			SelectedScore.InsertSnapshotBefore();
		}
		
		private void OnInsertBelow(object sender, System.EventArgs e)
		{
			SelectedScore.InsertSnapshotAfter();
		}
		
		public void LoadMusicSections()
		{
			// Hands the shared music player to the selected score.
			SelectedScore.LoadSectionData(musicPlayer);
		}

		private void OnFormKeyUp(object sender, KeyEventArgs e)
		{
			// F1 opens help while no score is open
			if(scores.Count == 0 && e.KeyCode.ToString() == "F1"){
				ShowHelp();
			}
		}

		private void OnTabKeyUp(object sender, KeyEventArgs e)
		{		
			// F1 opens help while no score is open
			if(scores.Count == 0 && e.KeyCode.ToString() == "F1"){
				ShowHelp();
			}
		}
		private void DebugLog(string msg)
		{
			// Does nothing unless -d started debug mode.
			if(debugMode){
				debugWriter.WriteLine(msg);
			}
		}
		
		private void OnNewSuite(System.Object sender, System.EventArgs e)
		{
			// Edits a new empty Suite in the editor; nothing is opened afterwards.
			SuiteEditor suiteDialog = new SuiteEditor();
			suiteDialog.EditSuite(new Suite());
			suiteDialog.ShowDialog();
		}
		
		/// <summary>
		/// Loads each suite file through LoadScore, which selects the loaded tab, so SelectedScore
		/// is that score when SetSuite runs. Example: with 2 tabs open, a three-score suite gets
		/// tab indexes 2, 3 and 4, and tab 2 is selected at the end.
		/// </summary>
		private void OpenSuite(string filename)
		{
			Suite suite = new Suite();
			suite.Load( filename );
			int tabIndex = _filler.TabPages.Count;
			int firstIndex = tabIndex;
			foreach(string file in suite.GetScoreFiles())
			{
				LoadScore(file);
				SelectedScore.SetSuite(suite, tabIndex);
				// tabIndex rises once per listed file, including files that were already open.
				tabIndex++;
				// A39 accumulates the page counts of the suite's scores. The evaluation checks in
				// UpdateMenus and OnImportPdf compare it with 2.
				suite.B39(suite.A39()+SelectedScore.NumberOfPages);
			}
			suites.Add(suite);
			_filler.SelectedIndex = firstIndex;
		}

		private void OnOpenSuite(System.Object sender, System.EventArgs e)
		{
			if(openSuiteDialog.ShowDialog() == DialogResult.OK)
			{
				OpenSuite(openSuiteDialog.FileName);
			}
		}
		
		private void OnEditSuite(System.Object sender, System.EventArgs e)
		{
			// Uses the open-suite dialog to choose the file; only the suite file is edited, and
			// open tabs are left as they are.
			if(openSuiteDialog.ShowDialog() == DialogResult.OK)
			{
				Suite suite = new Suite();
                suite.Load(openSuiteDialog.FileName);
				SuiteEditor editor = new SuiteEditor();
                editor.EditSuite(suite);
                editor.Text = "Edit Suite";
                editor.ShowDialog();
			}
		}

        public bool NextScoreExists()
        {
            bool exists = false;
            // Needs a selected score; false when it has no suite or the suite reports its last
            // score.
            Suite suite = SelectedScore.GetSuite();
            if(suite != null && !suite.IsLastScore())
            {
                exists = true;
            }
			return exists;
        }

        /// <summary>
        /// On return, startIndex is -1 when there is no suite or the next file is not open. It is
        /// 0, with false returned, when the next score has no pages or HasSnapshots() (manual) or HasAutoScrollData()
        /// (auto) is false. Otherwise it is the preview position, with true returned.
        /// </summary>
        public bool GoToNextSuiteScore(ref int startIndex, bool autoPlay)
        {
            Suite suite = SelectedScore.GetSuite();
			bool result = false;
            if(suite != null)
            {
                string nextFile = suite.NextScore();
                if(nextFile != null && fileIndex.ContainsKey(nextFile))
                {
                    // The flag is true only while the selection changes here.
                    switchingScore = true;
                    _filler.SelectedIndex = (int)fileIndex[nextFile];
                    switchingScore = false;
                    if(autoPlay == false)
                    {
                        if(SelectedScore.NumberOfPages > 0 && SelectedScore.HasSnapshots())
                        {
                            startIndex = PreviewWindow.GetStartSnapshot();
                            result = true;
                        }
                        else
                        {
                            startIndex = 0;
                            result = false;
                        }
                    }
                    else
                    {
                        if(SelectedScore.NumberOfPages > 0 && SelectedScore.HasAutoScrollData())
                        {
                            startIndex = PreviewWindow.GetStartSnapshot();
                            result = true;
                        }
                        else
                        {
                            startIndex = 0;
                            result = false;
                        }
                    }
                }
                else
                {
                    startIndex = -1;
                    result = false;
                }
            }
            else
            {
                startIndex = -1;
                result = false;
            }
            return result;
        }

			private void OnImportPdf(System.Object sender, System.EventArgs e)
			{
				// Import PDF
				ArrayList files = new ArrayList();
				// In evaluation mode the limit message is shown on every import, then a score with
				// 2 pages, or a suite with 2 pages in total, stops the import. The folders must
				// exist and a converter must be present before anything is converted.
				if(importPdfDialog.ShowDialog() == DialogResult.OK)
				{
					if(Usage == "Eval")
					{
						MessageBox.Show("The evaluation version of Virtual Music Stand can import up to two images per score or suite.\nThere are no limits on fully licensed copies.", "Evaluation Version");
						if(SelectedScore.GetSuite() == null)
						{
							if(SelectedScore.NumberOfPages >= 2)
								return;
						}
						else if(SelectedScore.GetSuite().A39() >= 2)
							return;
					}
					if(!CreateScoreFolders(currentFolder, currentScoreName))
					{
						return;
					}
					this.Cursor = Cursors.WaitCursor;
					// The converter fills files, the list created above, with the paths of the
					// pages it writes.
					PdfConverter importer = new PdfConverter(files);

					if(!importer.ConverterExists())
					{
						this.Cursor = Cursors.Default;
						return;
					}

					PdfProgressDialog progress = new PdfProgressDialog();
					importer.SetPdf(importPdfDialog.FileName);
					importer.SetFolder(currentFolder + "\\" + currentScoreName);
					importer.SetName(currentScoreName);
					importer.SetProgress(progress);
					importer.Show();
					// Modal progress; a cancel waits for the converter to finish before the list
					// is read.
					if(progress.ShowDialog() == DialogResult.Cancel)
					{
						// After a cancel, this waits in 200 ms steps while IsBusy() returns true,
						// before files is read.
						while(importer.IsBusy())
						{
							System.Threading.Thread.Sleep(200);
						}
					}
					// files is the list given to the PdfConverter constructor. It is sorted so pages are
					// added in name order.
					files.Sort();
					foreach(string file in files)
					{ 
						SelectedScore.InsertPage(file);
					}
					// The preview is rebuilt from the score's whole page list and the first page
					// is shown.
					SelectedScore.DisplayThisPage(0);
					previewWindow.SetPages(SelectedScore.GetFilesList());
					previewWindow.ShowItems();
					previewWindow.SelectPage(0);
					this.Cursor = Cursors.Default;
					UpdateMenus();
					this.BringToFront();//If any annotation dialogs are still floating around, bring VMS to front.
				}
			}
		private void OnAnnotateScore(object sender, System.EventArgs e)
		{
			// Toggles annotation mode based on the menu check, which Annotating also uses as its
			// state.
			Annotating = !menuAnnotateScore.Checked;
		}

		private void OnLineSizeChanged(object sender, System.EventArgs e)
		{
			// Also runs when the tool handlers assign ctrlLineSize.Value, which is why the eraser
			// and dropper restore lineWidth afterwards.
			SelectedScore.PenWidth = System.Convert.ToInt32(ctrlLineSize.Value);
			lineWidth = SelectedScore.PenWidth;
		}
		private void OnToolBarMouseEnter(object sender, System.EventArgs e)
		{
			// The default cursor is shown over the toolbar, and the tool cursor is kept for when
			// the mouse leaves.
			savedCursor = this.Cursor;
			this.Cursor = Cursors.Default;
		}

		private void OnToolBarMouseLeave(object sender, System.EventArgs e)
		{
			this.Cursor = savedCursor;
		}
		private void OnColourClick(object sender, EventArgs e)
		{
			if(colorDialog.ShowDialog(this) == DialogResult.OK)
			{
				// The chosen colour goes to the score, the stored pen colour and the swatch
				// together.
				SelectedScore.PenColor = colorDialog.Color;
				penColour = colorDialog.Color;
				panelColour.BackColor = colorDialog.Color;
			}
		}

		public void EnableAnnotation(bool enable)
		{
			// Disabling also releases the button; enabling leaves its pushed state as it is.
			if(enable)
			{
				toolBarAnnotate.Enabled = true;
			}
			else
			{
				toolBarAnnotate.Pushed = false;
				toolBarAnnotate.Enabled = false;
			}
		}

		public bool Annotating
		{
		    get{ return menuAnnotateScore.Checked; }
		    set
		    {
		        menuAnnotateScore.Checked = value;
		        toolBarAnnotate.Pushed = value;
		        // SelectedScore must not be null when this is set.
		        SelectedScore.EditingEnabled = value;
				toolBarPen.Visible = value;
				toolBarText.Visible = value;
				toolBarEraser.Visible = value;
				toolBarDropper.Visible = value;
				toolBarTextBorder.Visible = value;
				toolBarFont.Visible = value;
				panelColour.Visible = value;
				ctrlLineSize.Visible = value;
				lblLineSize.Visible = value;
				// The cursor is reset only when annotation turns off; turning it on leaves cursor
				// choice to the toolbar handler.
				if(!value)
					this.Cursor = Cursors.Default;
		    }
		}

		public System.Drawing.Color PanelColour
		{
			// Write-only; sets the swatch colour without changing penColour.
			set{panelColour.BackColor = value;}
		}

		public void EnableNonAnnotationCommands(bool enabled)
		{
			// Disabling first leaves snapshot edit mode, then turns off every non-annotation
			// command listed here.
			if(!enabled)
			{
				PreviewWindow.SetSnapshotMode(enabled);
				PushEditSnapshots(enabled);
				SelectedScore.SnapshotsVisible = enabled;
				toolBarSnapshot.Enabled = enabled;
				toolBarPlay.Enabled = enabled;
				toolBarAutoPlay.Enabled = enabled;
				toolBarScan.Enabled = enabled;
				toolBarEditSnapshots.Enabled = enabled;
				menuImport.Enabled = enabled;
				menuScan.Enabled = enabled;
				menuPreferences.Enabled = enabled;
				menuOpenMusicFile.Enabled = enabled;
				menuEditSnapshots.Enabled = enabled;
				menuTakeSnapshot.Enabled = enabled;
				menuPreviousSnapshot.Enabled = enabled;
				menuNextSnapshot.Enabled = enabled;
				menuInsertAbove.Enabled = enabled;
				menuInsertBelow.Enabled = enabled;
				menuDeleteSnapshot.Enabled = enabled;
				menuClearLastSnapshot.Enabled = enabled;
				menuClearAllSnapshots.Enabled = enabled;
				menuSetStartPosition.Enabled = enabled;
				// The annotation menu is the one item left enabled. Enabling defers entirely to
				// UpdateMenus.
				menuAnnotateScore.Enabled = !enabled;
				menuManualScroll.Enabled = enabled;
				menuAutoScroll.Enabled = enabled;
				menuMetronome.Enabled = enabled;
				menuRecordTiming.Enabled = enabled;
				menuClearAutoScroll.Enabled = enabled;
			}
			else
			{
				UpdateMenus();
			}
		}

		private void OnTabMouseEnter(object sender, EventArgs e)
		{
			// Same cursor handling as the toolbar: default over the tabs and the saved cursor
			// restored on leaving.
			savedCursor = this.Cursor;
			this.Cursor = Cursors.Default;
		}

		private void OnTabMouseLeave(object sender, EventArgs e)
		{
			this.Cursor = savedCursor;
		}
		
		private void OnHideAnnotations(object sender, EventArgs e)
		{
			((MenuItem)sender).Checked = !((MenuItem)sender).Checked;
			// The menu check sets the score's HideAnnotations, and ApplyAnnotations redraws with
			// it.
			this.SelectedScore.HideAnnotations = ((MenuItem)sender).Checked;
			this.SelectedScore.ApplyAnnotations();
		}
		
		private void OnDeleteAnnotations(object sender, EventArgs e)
		{
			if(MessageBox.Show("Are you sure?", "Clear All Annotations", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
			{
				// Asks for confirmation before clearing every annotation on the selected score.
				this.SelectedScore.ClearAllAnnotations();
			}
		}
		
		private void OnUndoAnnotation(object sender, EventArgs e)
		{
			this.SelectedScore.UndoDrawing();
		}

		private void OnScrollSpeed(object sender, EventArgs e)
		{
			if(scrollSpeedDialog.ShowDialog(this) == DialogResult.OK)
			{
				// On OK only, the chosen speed is set on the selected score.
				SelectedScore.ScrollSpeed = scrollSpeedDialog.Speed();
			}
		}

		/// <summary>
		/// Has the same signature as EventHandler, matching handlers such as OnScanTransfer.
		/// </summary>
		public delegate void ScannerEventHandler(object obj, System.EventArgs args);
	}
}
