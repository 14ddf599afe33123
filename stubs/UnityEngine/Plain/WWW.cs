// Stands in for Unity's UnityEngine.WWW (Unity 4 API), written for this project.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	// Downloads a URL: file:// is read at once from disk, http:// and https:// are fetched by HttpClient on
	// a background task. isDone turns true when the answer is in (a coroutine's `yield return www` waits for
	// it); error then holds the failure, else bytes/text/assetBundle hold the answer.
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient();
		// LoadFromCacheOrDownload's cache: url and version -> bytes.
		static readonly Dictionary<string, byte[]> cache = new Dictionary<string, byte[]>();

		readonly string _url;
		Task<byte[]> task;
		byte[] _bytes;
		string _error;
		bool done;
		string cacheKey;
		AssetBundle bundle;

		WWW(string url, string cacheKey)
		{
			_url = url;
			this.cacheKey = cacheKey;
			byte[] cached;
			lock (cache)
			{
				if (cache.TryGetValue(cacheKey, out cached))
				{
					Finish(cached, null);
					return;
				}
			}
			Start();
		}

		internal static void ResetState()
		{
			lock (cache)
				cache.Clear();
		}

		// An asset bundle from the cache when this url and version were downloaded before, else downloaded.
		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			return new WWW(url, url + "#" + version);
		}

		void Start()
		{
			if (string.IsNullOrEmpty(_url))
			{
				Finish(null, "empty URL");
				return;
			}
			Uri uri;
			if (!Uri.TryCreate(_url, UriKind.Absolute, out uri))
			{
				Finish(null, "Couldn't resolve host name: " + _url);
				return;
			}
			if (uri.IsFile)
			{
				try
				{
					Finish(File.ReadAllBytes(uri.LocalPath), null);
				}
				catch (Exception e)
				{
					Finish(null, "Couldn't open file " + uri.LocalPath + ": " + e.Message);
				}
				return;
			}
			if (uri.Scheme != "http" && uri.Scheme != "https")
			{
				Finish(null, "Protocol not supported: " + uri.Scheme);
				return;
			}
			task = Task.Run(() => client.GetByteArrayAsync(uri));
		}

		void Finish(byte[] data, string err)
		{
			_bytes = data;
			_error = err;
			done = true;
			if (err == null && cacheKey != null)
				lock (cache)
					cache[cacheKey] = data;
		}

		// Collects the background task's answer once it has finished.
		void Poll()
		{
			if (done || task == null || !task.IsCompleted)
				return;
			if (task.IsFaulted)
			{
				Exception e = task.Exception.GetBaseException();
				Finish(null, e.Message);
			}
			else if (task.IsCanceled)
				Finish(null, "Request cancelled");
			else
				Finish(task.Result, null);
		}

		public bool isDone
		{
			get { Poll(); return done; }
		}

		public float progress
		{
			get { return isDone ? 1f : 0f; }
		}

		// null while downloading and after success.
		public string error
		{
			get { Poll(); return _error; }
		}

		// The downloaded bytes as a bundle (the same bundle on every read); null while downloading or on error.
		public AssetBundle assetBundle
		{
			get
			{
				Poll();
				if (!done || _error != null || _bytes == null)
					return null;
				if (bundle == null)
					bundle = new AssetBundle(_url, _bytes);
				return bundle;
			}
		}

		public void Dispose()
		{
			task = null;
		}
	}
}
