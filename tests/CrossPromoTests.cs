/*
 * Tests cross-promotion against a local HTTP server: remote settings name a bundle version, the
 * loader downloads that bundle and its manifest and saves the version, and the panel and popups
 * open store links for the games in the bundle. Serve must run before Start, because Start points
 * the loader at the url that Serve sets. The tests also cover the fallback to the cached or the
 * default bundle when a download fails, and the weighting rules of ProbabilitySet.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

public class CrossPromoTests
{
	/// <summary>
	/// Set by Serve and read by Start; it keeps the old address after that server is closed, so
	/// later downloads from it fail.
	/// </summary>
	static string url;

	/// <summary>A promo server on loopback: the default bundle with Promo Game 2 renamed "served" and forced, and its manifest.</summary>
	static HttpListener Serve()
	{
		// Binding to port 0 lets the OS pick a free port; the listener stops at once so that
		// HttpListener can take the port.
		var free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		// Renaming promogame2 to served lets the tests tell the downloaded bundle from the default
		// one.
		byte[] bundle = Encoding.UTF8.GetBytes(File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "Android", "crosspromo"))
			.Replace("promogame2", "served").Replace("\"forcedOption\": -1", "\"forcedOption\": 1"));
		// The manifest carries the Hash128 of exactly the bytes served as the bundle.
		byte[] manifest = Encoding.UTF8.GetBytes("{\"name\": \"Android\", \"assets\": {\"M\": {\"type\": \"AssetBundleManifest\", " +
			"\"value\": {\"bundles\": {\"crosspromo\": \"" + Hash128.Compute(bundle) + "\"}}}}}");
		var http = new HttpListener();
		http.Prefixes.Add(url + "/");
		http.Start();
		Task.Run(() =>
		{
			while (true)
			{
				HttpListenerContext c = http.GetContext();
				// Only the bundle path gets the bundle; every other request, the manifest's
				// included, gets the manifest.
				c.Response.OutputStream.Write(c.Request.Url.AbsolutePath == "/prod/2017.3/Android/crosspromo" ? bundle : manifest);
				c.Response.Close();
			}
		});
		return http;
	}

	static void Start(bool newData = true)
	{
		EngineHost.Reset(newData);
		Scene.Build();
		// Both fields are set after the scene is built but before its first frame runs.
		EngineHost.SetField(CrossPromoBundleLoader.inst, "loadType", CrossPromoBundleLoader.LoadType.cloudStorage);
		EngineHost.SetField(CrossPromoBundleLoader.inst, "cloudStorageURL", url);
		EngineHost.Frame();
	}

	/// <summary>Remote settings arrive; frames run until the download is over.</summary>
	static void Remote(int version)
	{
		RemoteSettings.Set("CrossPromoBundleVersion", version);
		RemoteSettings.Set("CrossPromoPanel", true);
		RemoteSettings.ForceUpdate();
		// Waits at most 500 rounds of a 10 ms sleep and one frame each, about 5 seconds, and stops
		// early once popups can be shown.
		for (int i = 0; i < 500 && !CrossPromoBundleLoader.inst.CanShowPopups(); i++) { Thread.Sleep(10); EngineHost.Frame(); }
	}

	/// <summary>
	/// Package ids lose their first 12 characters, so com.sysalio.served becomes served.
	/// </summary>
	static string[] Games() => CrossPromoBundleLoader.inst.currentBundle.LoadAsset<PromoDataObject>("PromoData")
		.adInfo.objects.Select(p => p.androidBundleID.Substring(12)).ToArray();

	[Fact]
	public void DownloadedBundleOpensPanelOnNextRunWithLinkOfChosenGame()
	{
		using (Serve())
		{
			Start();
			Remote(2);
			PlayerPrefs.Save(); // as the engine does when the app closes
		}
		Start(false); // the cached version, and the panel that the last run marked
		EngineHost.Frame();
		Assert.True(EngineHost.Click("Panel"));
		EngineHost.Frame();
		Assert.Equal("https://app.appsflyer.com/com.sysalio.served?pid=CrossPromo&c=Game&af_adset=PanelWindow",
			EngineHost.OpenedURLs.Single());
	}

	[Fact]
	public void FailedDownloadFallsBackToCachedVersionElseDefaultBundle()
	{
		using (Serve())
		{
			Start();
			Remote(2);
		}
		// The server is closed, so the version 3 download fails; with version 2 cached, a warning
		// is logged and the served bundle stays.
		Remote(3);
		Assert.Equal("CrossPromoWarning", Analytics.Events.Last().name);
		Assert.Contains("served", Games());
		Assert.Equal(2, PlayerPrefs.GetInt("CrossPromoVersion"));

		// A fresh start has no cached version, so the same failure falls back to the default
		// bundle and logs CrossPromoFailure.
		Start();
		Remote(3);
		Assert.Equal("CrossPromoFailure", Analytics.Events.Last().name);
		Assert.Contains("promogame2", Games());
	}

	[Fact]
	public void PopupsLeaveOutOwnAndUnsupportedGames()
	{
		EngineHost.Reset();
		Scene.Build();
		EngineHost.Frame();
		Assert.Equal(new[] { "promogame1", "promogame2", "promogame3" }, Games());
		Assert.True(EngineHost.Click("MoreGames"));
		EngineHost.Frame();
		foreach (string banner in new[] { "Banner1", "Banner2", "Banner3" }) Assert.True(EngineHost.Click(banner));
		EngineHost.Frame();
		Assert.Equal(new[] { "promogame1", "promogame2", "promogame3" }, // three different games
			EngineHost.OpenedURLs.Select(u => u.Split('/', '?')[3].Substring(12)).OrderBy(id => id));
	}

	[Fact]
	public void ProbabilitySetKeepsWeightsAndHonoursForcedAndIgnoredOptions()
	{
		var set = new ProbabilitySet<string>("a");
		set.Add("b");
		set.Add("c");
		Assert.All(Enumerable.Range(0, 50), _ => Assert.Equal("a", set.GetRandom(out _)));
		set.weightings = new List<float> { 20, 30, 50 };
		// Removing the 20 leaves 30 and 50, rescaled to a total of 100: 30/80 gives 37.5 and 50/80
		// gives 62.5.
		set.RemoveAt(0);
		Assert.Equal(new[] { 37.5f, 62.5f }, set.weightings);
		set.Remove();
		Assert.Equal(new[] { 100f }, set.weightings);
		set.Add("d");
		set.EvenlyDistribute();
		Assert.Equal(new[] { 50f, 50f }, set.weightings);
		// Forcing option 1 makes each draw give d and report index 1.
		set.forcedOption = 1;
		Assert.Equal(1, set.GetRandom());
		Assert.Equal("d", set.GetRandom(out int forced));
		Assert.Equal(1, forced);
		// With the arguments true and 1, the forced d is passed over and every draw gives b.
		Assert.All(Enumerable.Range(0, 50), _ => Assert.Equal("b", set.GetRandom(out _, true, 1)));
		set.weightings[0] = set.weightings[1] = 0;
		// With both weights at 0, the draw reports index -1.
		set.GetRandom(out int none, true);
		Assert.Equal(-1, none);
	}
}
