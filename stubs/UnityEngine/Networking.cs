// Stand-in for the Unity engine's UnityWebRequest, not the engine: a real HTTP GET in the background (loopback
// only in runs and tests) that a coroutine can wait for; bundle requests with a version go through Caching.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		internal void Finish() => isDone = true;
	}

	public class UnityWebRequest : IDisposable
	{
		static readonly HttpClient http = new HttpClient(new HttpClientHandler { UseProxy = false });
		readonly string url, cachePath;
		internal JsonElement bundle;
		public string error { get; private set; }

		UnityWebRequest(string url, string cachePath) { this.url = url; this.cachePath = cachePath; }

		public static UnityWebRequest GetAssetBundle(string uri) => new UnityWebRequest(uri, null);
		/// <summary>Served from the cache when it holds this URL at this version; otherwise downloaded and cached.</summary>
		public static UnityWebRequest GetAssetBundle(string uri, uint version, uint crc) => new UnityWebRequest(uri, Caching.PathFor(uri, version));

		/// <summary>As Unity's: form-url-encoding with lower-case hex, spaces as '+'.</summary>
		public static string EscapeURL(string s)
		{
			var sb = new StringBuilder();
			foreach (byte b in Encoding.UTF8.GetBytes(s))
				sb.Append(b == ' ' ? "+" : b < 32 || b > 126 || "@&;:<>=?\"'/\\!#%+$,{}|^[]`".IndexOf((char)b) >= 0 ? "%" + b.ToString("x2") : ((char)b).ToString());
			return sb.ToString();
		}

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			var op = new UnityWebRequestAsyncOperation();
			if (cachePath != null && File.Exists(cachePath))
			{
				bundle = JsonDocument.Parse(File.ReadAllBytes(cachePath)).RootElement;
				op.Finish();
				return op;
			}
			Task.Run(async () =>
			{
				try
				{
					using HttpResponseMessage response = await http.GetAsync(url);
					if ((int)response.StatusCode >= 400) error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
					else
					{
						byte[] data = await response.Content.ReadAsByteArrayAsync();
						bundle = JsonDocument.Parse(data).RootElement;
						if (cachePath != null)
						{
							Directory.CreateDirectory(Path.GetDirectoryName(cachePath));
							File.WriteAllBytes(cachePath, data);
						}
					}
				}
				catch (Exception e) { error = e.Message; }
				op.Finish();
			});
			return op;
		}

		public void Dispose() { }
	}

	public static class DownloadHandlerAssetBundle
	{
		/// <summary>The bundle of a finished request; null when it failed.</summary>
		public static AssetBundle GetContent(UnityWebRequest www) => www.error == null ? AssetBundle.Open(www.bundle) : null;
	}
}
