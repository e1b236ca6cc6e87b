/*
 * Drives a boot scene. On Android it copies each listed file from streaming assets into the
 * persistent data path, then loads m_LaunchScene; on other platforms it loads the scene at once.
 * Update polls every frame. m_bCopying makes the copy coroutine start once and m_bLoading makes
 * the scene load once. Files are copied one after another, then a one-second wait precedes
 * StartApp.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;

public class AndroidCacheStreamingFiles : MonoBehaviour
{
    /// <summary>
    /// When false, files already present in persistent data are kept as they are.
    /// </summary>
    [SerializeField]
    private bool m_ReplaceExistingFiles = true;

    [SerializeField]
    private string m_LaunchScene = null;

    [SerializeField]
    private string[] m_FilenameList = null;

    private bool m_bCopying;
    private bool m_bLoading;

    private void Start()
    {
        m_bCopying = false;
        m_bLoading = false;
    }

    private void Update()
    {
        // On Android the streaming assets sit inside the app package, so they are read through
        // UnityWebRequest rather than file APIs.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (!m_bCopying)
            {
                StartCoroutine(CopyStreamingFiles());
                m_bCopying = true;
            }
        }
        else
        {
            // Called every frame here, but m_bLoading limits loading to the first call.
            StartApp();
        }
    }

    private void StartApp()
    {
        if (!m_bLoading)
        {
            m_bLoading = true;

            // With an empty scene name m_bLoading is still set, so no scene is ever loaded.
            if (!string.IsNullOrEmpty(m_LaunchScene))
            {
                SceneManager.LoadScene(m_LaunchScene);
            }
        }
    }

    IEnumerator CopyStreamingFiles()
    {
        if (m_FilenameList != null)
        {
            for (int i = 0; i < m_FilenameList.Length; ++i)
            {
                // Yielding the nested coroutine waits for each file in list order. A failed file
                // is only logged and the loop moves on.
                yield return StartCoroutine(CopyStreamingAssetFromBundle(m_FilenameList[i]));
            }
        }

        yield return new WaitForSeconds(1.0f);

        StartApp();
    }

    IEnumerator CopyStreamingAssetFromBundle(string assetPath)
    {
        if (string.IsNullOrEmpty(assetPath))
        {
            yield break;
        }

        // Paths are relative: "data/a.xml" becomes persistentDataPath/data/a.xml, and its folder
        // is created when it is missing.
        string target_streaming_file = System.IO.Path.Combine(Application.persistentDataPath, assetPath);
        string target_streaming_directory = System.IO.Path.GetDirectoryName(target_streaming_file);
        string src_streaming_file = System.IO.Path.Combine(Application.streamingAssetsPath, assetPath);

        //Check to see if we're replacing files.
        if (m_ReplaceExistingFiles == true || System.IO.File.Exists(target_streaming_file) == false)
        {
            using (UnityWebRequest uwr = UnityWebRequest.Get(src_streaming_file))
            {
                //Send info if we have an error.
                yield return uwr.SendWebRequest();
                if (!string.IsNullOrEmpty(uwr.error))
                {
                    Debug.Log("Error unpacking " + assetPath + ":" + uwr.error);
                }
                else
                {
                    Debug.Log("Extracting " + assetPath + " to Persistant Data");

                    //Make sure the directory exists first.
                    if (System.IO.Directory.Exists(target_streaming_directory) == false)
                    {
                        System.IO.Directory.CreateDirectory(target_streaming_directory);
                    }

                    //Does a write job to copy the file.
                    System.IO.File.WriteAllBytes(target_streaming_file, uwr.downloadHandler.data);
                }
            }
        }

        yield return 0;
    }
}
