using System;
using System.IO;
using System.Media;

namespace VMS
{
	/// <summary>Sounds of the program.</summary>
	public class Sound
	{
		// Mono's player spins for ever on a machine with no sound device, so sounds are played only where one is.
		internal static readonly bool DeviceExists = Environment.OSVersion.Platform != PlatformID.Unix || Directory.Exists("/dev/snd");

		// plays a WAV file without waiting for it; a sound that can't be played is left out
		public static void Play(string wavFile)
		{
			if(!DeviceExists)
				return;
			try
			{
				new SoundPlayer(wavFile.Replace('\\', Path.DirectorySeparatorChar)).Play();
			}
			catch
			{
			}
		}
	}
}
