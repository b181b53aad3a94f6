/*
 * Downloads an asset bundle named after the current level, then loads a scene additively. OnGUI
 * drives the cycle: it starts the download when none exists, shows progress or the error, and
 * offers an unload button once the download is done.
 */
using UnityEngine;
using System.Collections;

public class StreamAdditiveScene : MonoBehaviour 
{
    [HideInInspector]
    public bool ready;
    private WWW download;
    private AssetBundle assetBundle;
    
    public IEnumerator StartDownload() 
    {
        // Assigned before the first yield, so the next OnGUI call sees it set and starts no second
        // coroutine.
        download = new WWW("http://www.bundlehost.example/games/Bundles/a"+Application.loadedLevelName);

        yield return download;

        assetBundle = download.assetBundle;
        Application.LoadLevelAdditive("aCity");
    }

    public void OnGUI() 
    {
        int percentage;

        GUILayout.Space(Screen.height/2);
        GUILayout.BeginHorizontal();

        if(download == null) 
        {
            StartCoroutine(StartDownload());
        } 
        else if(download.error == null) 
        {
            percentage = (int)(download.progress*100);
            
            GUILayout.Label(percentage + "%");

            if(download.isDone && GUILayout.Button("Unload Resource")) 
            {
                download.Dispose();
                download = null;

                assetBundle.Unload(true);
                assetBundle = null;
            }
        } 
        else 
            GUILayout.Label(download.error);

        GUILayout.EndHorizontal();
    }
}
