using System;
using System.IO;
using System.Media;

namespace VMS
{
	/// <summary>Sounds of the program.</summary>
	public class i6
	{
		// plays a WAV file without waiting for it; a sound that can't be played is left out
		public static void A38(string wavFile)
		{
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
