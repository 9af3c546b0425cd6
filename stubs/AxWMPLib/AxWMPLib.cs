using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace WMPLib
{
	public enum WMPPlayState { wmppsUndefined = 0, wmppsStopped = 1, wmppsPaused = 2, wmppsPlaying = 3, wmppsMediaEnded = 8 }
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
		public AxHost.State OcxState;
		public string URL;
		public Controls Ctlcontrols = new Controls();
		public Settings settings = new Settings();
		public Media currentMedia = new Media();
		public WMPLib.WMPPlayState playState;
		public void BeginInit() { }
		public void EndInit() { }

		public class Controls
		{
			public double currentPosition;
			public void play() { }
			public void pause() { }
			public void stop() { }
		}
		public class Settings { public double rate = 1; }
		public class Media { public double duration; }
	}
}
