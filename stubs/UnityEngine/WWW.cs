// Stands in for the Unity 4 engine (UnityEngine): WWW and AsyncOperation. No network: WWW asks the
// stand-in servers registered with Host.Serve by the URL's host; any other host gives an error.
using System;
using System.Text;

namespace UnityEngine
{
	public class WWW
	{
		internal bool isDone;
		internal byte[] bytes;
		readonly string err;

		// The answer is fetched at once; the request counts as done on the next frame.
		public WWW(string url)
		{
			Uri uri;
			Func<string, byte[]> server = null;
			if (Uri.TryCreate(url, UriKind.Absolute, out uri)) Host.servers.TryGetValue(uri.Host, out server);
			if (server == null) err = "Couldn't resolve host '" + (uri == null ? url : uri.Host) + "' (no network)";
			else
			{
				bytes = server(url);
				if (bytes == null) err = "404 Not Found";
			}
			Engine.pendingWww.Add(this);
		}

		public string error { get { return err; } }
		public string text { get { return bytes == null ? "" : Encoding.UTF8.GetString(bytes); } }
		public Texture2D texture
		{
			get
			{
				Texture2D t = new Texture2D(2, 2);
				if (bytes != null) t.LoadImage(bytes);
				return t;
			}
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		internal int level;
		internal AsyncOperation(int level) { this.level = level; }
		public bool isDone { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
	}
}
