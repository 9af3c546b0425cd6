// Stand-in for the Windows Media Player ActiveX control, a host program these machines lack. It plays no
// sound: it keeps the file, the play state, a position that runs with the clock times settings.rate and the
// duration read from a WAV header (0 for other files), and raises PlayStateChange on the UI thread.
using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace WMPLib
{
	public enum WMPPlayState { wmppsUndefined = 0, wmppsStopped = 1, wmppsPaused = 2, wmppsPlaying = 3, wmppsScanForward = 4,
		wmppsScanReverse = 5, wmppsBuffering = 6, wmppsWaiting = 7, wmppsMediaEnded = 8, wmppsTransitioning = 9, wmppsReady = 10,
		wmppsReconnecting = 11 }
}

namespace AxWMPLib
{
	public class _WMPOCXEvents_PlayStateChangeEvent
	{
		public int newState;
		public _WMPOCXEvents_PlayStateChangeEvent(int newState) { this.newState = newState; }
	}

	public delegate void _WMPOCXEvents_PlayStateChangeEventHandler(object sender, _WMPOCXEvents_PlayStateChangeEvent e);

	public class AxWindowsMediaPlayer : Control, ISupportInitialize
	{
		public event _WMPOCXEvents_PlayStateChangeEventHandler PlayStateChange;
		public readonly PlayerControls Ctlcontrols;
		public readonly Settings settings;
		public readonly Media currentMedia = new Media();
		private string url = "";
		private WMPLib.WMPPlayState state = WMPLib.WMPPlayState.wmppsUndefined;
		private double position;
		private DateTime since;
		private Timer endTimer = new Timer();

		public AxWindowsMediaPlayer()
		{
			Ctlcontrols = new PlayerControls(this);
			settings = new Settings(this);
			endTimer.Interval = 50;
			endTimer.Tick += new EventHandler(OnTick);
		}

		/// <summary>
		/// In this stub OcxState is always null and a set is ignored, whereas AxHost's OcxState
		/// holds the control's saved state.
		/// </summary>
		public AxHost.State OcxState { get { return null; } set { } }
		public WMPLib.WMPPlayState playState { get { return state; } }
		public void BeginInit() { }
		public void EndInit() { }

		public string URL
		{
			get { return url; }
			// In this stub, setting URL leaves the player stopped until play is called; Windows
			// Media Player, whose autoStart is on by default, starts playing the new file.
			set
			{
				endTimer.Stop();
				url = value;
				position = 0;
				state = WMPLib.WMPPlayState.wmppsStopped;
				currentMedia.duration = WavDuration(value);
			}
		}

		private double Position
		{
			get
			{
				if(state != WMPLib.WMPPlayState.wmppsPlaying)
					return position;
				double p = position + (DateTime.UtcNow - since).TotalSeconds * settings.rate;
				return currentMedia.duration > 0 ? Math.Min(p, currentMedia.duration) : p;
			}
			set { position = value; since = DateTime.UtcNow; }
		}

		private void Raise(WMPLib.WMPPlayState s)
		{
			state = s;
			if(PlayStateChange != null)
				PlayStateChange(this, new _WMPOCXEvents_PlayStateChangeEvent((int)s));
		}

		private void OnTick(object sender, EventArgs e)
		{
			if(state != WMPLib.WMPPlayState.wmppsPlaying || currentMedia.duration <= 0 || Position < currentMedia.duration)
				return;
			endTimer.Stop();
			position = currentMedia.duration;
			Raise(WMPLib.WMPPlayState.wmppsMediaEnded);
			if(state == WMPLib.WMPPlayState.wmppsMediaEnded)
			{
				position = 0;
				Raise(WMPLib.WMPPlayState.wmppsStopped);
			}
		}

		private static double WavDuration(string file)
		{
			try
			{
				using(BinaryReader r = new BinaryReader(File.OpenRead(file)))
				{
					string head = Encoding.ASCII.GetString(r.ReadBytes(12));
					if(!head.StartsWith("RIFF") || !head.EndsWith("WAVE"))
						return 0;
					double byteRate = 0;
					while(r.BaseStream.Position + 8 <= r.BaseStream.Length)
					{
						string id = Encoding.ASCII.GetString(r.ReadBytes(4));
						int size = r.ReadInt32();
						if(id == "data")
							return byteRate > 0 ? size / byteRate : 0;
						byte[] chunk = r.ReadBytes(size + (size & 1));
						if(id == "fmt ")
							byteRate = BitConverter.ToInt32(chunk, 8);
					}
				}
			}
			catch(Exception)
			{
			}
			return 0;
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing)
				endTimer.Dispose();
			base.Dispose(disposing);
		}

		public class PlayerControls
		{
			private AxWindowsMediaPlayer p;
			internal PlayerControls(AxWindowsMediaPlayer player) { p = player; }

			public double currentPosition
			{
				get { return p.Position; }
				set { p.Position = value; }
			}

			public void play()
			{
				if(p.state == WMPLib.WMPPlayState.wmppsPlaying || p.url == "")
					return;
				p.Position = p.position;
				p.endTimer.Start();
				p.Raise(WMPLib.WMPPlayState.wmppsPlaying);
			}

			public void pause()
			{
				if(p.state != WMPLib.WMPPlayState.wmppsPlaying)
					return;
				p.position = p.Position;
				p.endTimer.Stop();
				p.Raise(WMPLib.WMPPlayState.wmppsPaused);
			}

			public void stop()
			{
				if(p.state != WMPLib.WMPPlayState.wmppsPlaying && p.state != WMPLib.WMPPlayState.wmppsPaused)
					return;
				p.position = p.Position;
				p.endTimer.Stop();
				p.Raise(WMPLib.WMPPlayState.wmppsStopped);
				p.position = 0;
			}
		}

		public class Settings
		{
			private AxWindowsMediaPlayer p;
			private double r = 1;
			internal Settings(AxWindowsMediaPlayer player) { p = player; }

			public double rate
			{
				get { return r; }
				set { p.Position = p.Position; r = value; }
			}
		}

		public class Media
		{
			public double duration { get; internal set; }
		}
	}
}
