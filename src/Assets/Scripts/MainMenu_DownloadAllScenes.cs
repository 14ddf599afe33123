/*
 * Stays alive across scene loads and, from Start, walks remoteLevelAdresses in order, fetching
 * each asset bundle through Unity's cache. CurrentLevelNum exposes the index being fetched.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/*Downloads bundles of each level from the web, so that can download game in chunks*/
public class MainMenu_DownloadAllScenes : MonoBehaviour
{
    /// <summary>
    /// This is passed as the cache version, so a bundle cached under a different number is
    /// downloaded again.
    /// </summary>
    public int versionNumber = 1;

    static MainMenu_DownloadAllScenes m_instance;

    //keeps the level address
    public List<string> remoteLevelAdresses;
    int m_currentLevelNum;

    public static MainMenu_DownloadAllScenes Instance
    {
        get { return m_instance; }
    }

    public int CurrentLevelNum
    {
        get { return m_currentLevelNum; }
    }

    void Awake()
    {
        m_instance = this;
    }

    void Start()
    {
        DontDestroyOnLoad(gameObject);

        StartCoroutine(DownloadScenes());
    }

    IEnumerator DownloadScenes()
    {
        for (int i = 0; i < remoteLevelAdresses.Count; i++)
        {
            m_currentLevelNum = i;
            WWW download = WWW.LoadFromCacheOrDownload(remoteLevelAdresses[i], versionNumber);

            yield return download;

            // The first error logs and ends the coroutine, so later addresses are never fetched.
            if (download.error != null)
            {
                Debug.LogError(download.error);
                download.Dispose();
                yield break;
            }
            AssetBundle bundle = download.assetBundle;
            download.Dispose();
        }
    }
}
