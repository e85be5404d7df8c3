// Stands in for the game's ad gate, the host of NetworkPopup_Controller's URL (ads.example), from
// stubs/ServerData/campaigns.json: ad_gate.php?bundle=..&os=.. answers status, camp_seq and data (each
// campaign's image, big_image, click and link) for a known bundle with campaigns for that os, else status
// false; /images/ serves the campaigns' blank placeholder PNG files; click.php counts the click-tracking
// hits. Reached in-process through the engine stand-in's WWW once registered with Serve(); no network.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using System.Web;
using UnityEngine;

public static class AdGate
{
	public const string HostName = "ads.example";

	/// <summary>Click-tracking hits since Serve().</summary>
	public static int Clicks;

	/// <summary>Registers this server with Host.Serve and zeroes the click count.</summary>
	public static void Serve()
	{
		Clicks = 0;
		Host.Serve(HostName, Answer);
	}

	static byte[] Answer(string url)
	{
		Uri uri = new Uri(url);
		string path = uri.AbsolutePath;
		if (path.StartsWith("/images/")) return SettingsServer.DataFile(path.Substring("/images/".Length));
		if (path == "/click.php") { Clicks++; return Encoding.UTF8.GetBytes("ok"); }
		if (path != "/ad_gate.php") return null;

		var query = HttpUtility.ParseQueryString(uri.Query);
		string bundle = query["bundle"], os = query["os"];
		JsonNode file = JsonNode.Parse(SettingsServer.DataFile("campaigns.json"));
		List<JsonNode> campaigns = file["campaigns"].AsArray().Where(c => (string)c["os"] == os).ToList();
		bool known = file["bundles"].AsArray().Any(b => (string)b == bundle);
		JsonObject answer = new JsonObject();
		answer["status"] = known && campaigns.Count > 0;
		if (known && campaigns.Count > 0)
		{
			answer["camp_seq"] = (int)file["camp_seq"];
			JsonArray data = new JsonArray();
			foreach (JsonNode c in campaigns)
				data.Add(new JsonObject
				{
					["image"] = "http://" + HostName + "/images/" + (string)c["image"],
					["big_image"] = "http://" + HostName + "/images/" + (string)c["big_image"],
					["click"] = "http://" + HostName + "/click.php?id=" + (int)c["id"] + "&bundle=" + Uri.EscapeDataString(bundle),
					["link"] = (string)c["link"]
				});
			answer["data"] = data;
		}
		return Encoding.UTF8.GetBytes(answer.ToJsonString());
	}
}
