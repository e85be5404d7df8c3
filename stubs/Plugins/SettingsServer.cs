// Stands in for the game's settings server, the host of WebSettings' URL (gamecenter.example): every
// request gets the ad settings of stubs/ServerData/settings.json as JSON. Reached in-process through the
// engine stand-in's WWW once a test or run registers it with Serve(); no network.
using System.IO;
using UnityEngine;

public static class SettingsServer
{
	public const string HostName = "gamecenter.example";

	/// <summary>Registers this server with Host.Serve.</summary>
	public static void Serve()
	{
		Host.Serve(HostName, url => DataFile("settings.json"));
	}

	/// <summary>A data file of the server stand-ins (stubs/ServerData, embedded in this library); null when missing.</summary>
	internal static byte[] DataFile(string name)
	{
		using (Stream s = typeof(SettingsServer).Assembly.GetManifestResourceStream("ServerData/" + name))
		{
			if (s == null) return null;
			MemoryStream m = new MemoryStream();
			s.CopyTo(m);
			return m.ToArray();
		}
	}
}
