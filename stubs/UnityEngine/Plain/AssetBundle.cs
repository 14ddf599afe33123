// Stands in for Unity's UnityEngine.AssetBundle (Unity 4 API), written for this project.
namespace UnityEngine
{
	// A downloaded bundle: the bytes only (nothing is unpacked from them, so it holds no assets).
	public class AssetBundle : Object
	{
		byte[] data;

		// Stand-in extra for the host: the URL it came from, and whether Unload was called.
		public string url { get; private set; }
		public bool isUnloaded { get; private set; }

		internal AssetBundle(string url, byte[] data)
		{
			this.url = url;
			this.data = data;
			int slash = url.LastIndexOf('/');
			name = slash >= 0 ? url.Substring(slash + 1) : url;
		}

		// Stand-in extra for the host: the downloaded bytes.
		public byte[] bytes
		{
			get { return data; }
		}

		public Object[] LoadAll()
		{
			return new Object[0];
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			isUnloaded = true;
		}
	}
}
