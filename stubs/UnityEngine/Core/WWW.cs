// Stand-in for UnityEngine.WWW (Unity engine core): a real HTTP GET (System.Net.Http, proxy from the
// environment) on a background task; yield it in a coroutine to wait for it.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient client = new HttpClient();

		readonly string url;
		volatile bool done;
		byte[] data;
		string errorText;
		AssetBundle bundle;
		Texture2D textureValue;

		public WWW(string url)
		{
			this.url = url;
			Task.Run(Fetch);
		}

		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			return new WWW(url);
		}

		async Task Fetch()
		{
			try
			{
				if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
					data = File.ReadAllBytes(new Uri(url).LocalPath);
				else
				{
					using (HttpResponseMessage response = await client.GetAsync(url).ConfigureAwait(false))
					{
						data = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
						if (!response.IsSuccessStatusCode)
							errorText = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
			}
			catch (Exception e)
			{
				errorText = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
			finally
			{
				done = true;
			}
		}

		public override bool keepWaiting
		{
			get { return !done; }
		}

		public bool isDone
		{
			get { return done; }
		}

		public float progress
		{
			get { return done ? 1f : 0f; }
		}

		/// <summary>Null when the download succeeded.</summary>
		public string error
		{
			get { return done ? errorText : null; }
		}

		public string text
		{
			get
			{
				byte[] b = done ? data : null;
				if (b == null)
					return "";
				int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, skip, b.Length - skip);
			}
		}

		public AssetBundle assetBundle
		{
			get
			{
				if (!done || errorText != null)
					return null;
				if (bundle == null)
					bundle = AssetBundle.FromBytes(data, url);
				return bundle;
			}
		}

		/// <summary>Images are not decoded here: a blank texture stands for the downloaded one.</summary>
		public Texture2D texture
		{
			get
			{
				if (textureValue == null)
				{
					textureValue = new Texture2D(8, 8);
					textureValue.name = url;
				}
				return textureValue;
			}
		}

		public void Dispose()
		{
			data = null;
		}
	}
}
