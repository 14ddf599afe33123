using UnityEngine;
using System.Collections;

// Remembers the one streamed-level asset bundle that is loaded (Starpsceena), so a level is not
// downloaded twice and the previous bundle is unloaded before the next one comes.
public static class Helper_AssetBundleUnloader
{
	private static string _activeBundleUrl;
	private static AssetBundle _activeBundle;
	
	public static bool GetBundleAlreadyLoaded(string url)
	{
		return _activeBundle != null && _activeBundleUrl == url;
	}
	
	public static void UnloadActiveBundle(bool unloadAllLoadedObjects)
	{
		if(_activeBundle != null)
			_activeBundle.Unload(unloadAllLoadedObjects);
		
		_activeBundle = null;
		_activeBundleUrl = null;
	}
	
	public static void SetLoadedBundle(string url, AssetBundle bundle)
	{
		if(_activeBundle != null && _activeBundle != bundle)
			_activeBundle.Unload(false);
		
		_activeBundleUrl = url;
		_activeBundle = bundle;
	}
}
