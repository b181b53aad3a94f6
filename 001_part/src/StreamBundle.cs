/*
 * Streams a map bundle through the cache and replaces the scene object named after the loaded
 * level with the bundle's main asset. It can also load a looping music clip from a second bundle.
 * OnGUI drives everything: while active with no request it starts a coroutine, then shows progress
 * until done. Both coroutines share the download field, and kill releases the instance, the
 * request and both bundles.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class StreamBundle : MonoBehaviour
{ 
	public GUISkin customSkin;
	
	public bool loadMap;
	public bool loadMusic;
	public string versionNum = "";
	public string mapName = "";
	Game g;
	
	string loadingDescription = "";
	WWW download;
	AssetBundle assetBundle, bundleMusic;
	AudioSource src_audio;
	GameObject instanced;
	[HideInInspector]
	public bool isReady;
	[HideInInspector]
	public bool isActive = true;

	public virtual void Awake() {
		g = (Game) FindObjectOfType(typeof(Game));
		isReady = false;
		isActive = true;
	}
	
	public virtual void Start() {
		// When Game.dbNetOff is set, the loader removes itself.
		if(Game.dbNetOff)
			Destroy(gameObject);
	}
	
	public virtual IEnumerator StartDownload() {
		loadingDescription = "Scene";
		isActive = true;
		isReady = false;
		
		string fileUrlStr = "";
		
		// An empty mapName falls back to the loaded level's name, and that name is stored back in
		// mapName.
		if(mapName.Length == 0)
			mapName = Application.loadedLevelName;
		
		fileUrlStr = "http://games.example/games/"+Game.title+"/Bundles/"+mapName+versionNum+".unity3d";
		
		print("fileUrlStr="+fileUrlStr);
		
		// The cache version is fixed at 1; versionNum changes only the file name.
		download = WWW.LoadFromCacheOrDownload(fileUrlStr, 1);
		yield return download;
		if(download != null) {
			// On a second run the first bundle is kept rather than replaced.
			if(assetBundle == null) {
				assetBundle = download.assetBundle;
			} else 
				Debug.Log( "Asset Bundle already loaded!  (aborting)" );
			
			if(assetBundle != null) {
				var asset = assetBundle.mainAsset;
				
				if(asset != null) {
					Destroy(GameObject.Find(Application.loadedLevelName));
					instanced = (GameObject)Instantiate(asset);
					
					if(instanced.gameObject.transform.FindChild("water") != null) {
		        		g.water = instanced.gameObject.transform.FindChild("water").gameObject;

						if(Application.loadedLevelName == "Bolivia")
							((MeshRenderer) g.water.GetComponent(typeof(MeshRenderer))).enabled = false;
						
						print("UPDATED water object:"+g.water);
					}
					
	        		print("____LOADED LEVEL_____");
					
					if(loadMusic)
						StartCoroutine( LoadMusic() );
				} else
					Debug.Log("Couldnt load resource");
			} else
				Debug.Log("Couldnt load resource");
		}
		
	}
	
	public virtual IEnumerator LoadMusic() {
		loadingDescription = "Music";
		isActive = true;
		isReady = false;
		
		src_audio = (AudioSource) gameObject.AddComponent(typeof(AudioSource));
		
		string url = "";
		
		// Web player builds use a relative path; other builds use the full server path.
		if(Application.isWebPlayer)
			url = "Bundles/music_"+Application.loadedLevelName+".unity3d";
		else
			url = "http://games.example/games/"+Game.title+"/Bundles/music_"+Application.loadedLevelName+".unity3d";
		
		// download holds one request at a time, so the map request is disposed before it is
		// replaced.
		if(download != null) download.Dispose();
		download = WWW.LoadFromCacheOrDownload(url, 1);
		yield return download;
		
		if(download != null) {
			if(bundleMusic == null) {
				bundleMusic = download.assetBundle;
			} else 
				Debug.Log( "Asset Bundle already loaded!  (aborting)" );
			
			if(bundleMusic != null) {
				var assetName = "music_"+Application.loadedLevelName;
				var asset = bundleMusic.Load(assetName);
				
				if(asset != null) {
					src_audio.clip = (AudioClip) asset;
					src_audio.volume = 0.4f;
					src_audio.loop = true;
					
					print(src_audio.isPlaying+":"+src_audio.clip);
					if(src_audio.isPlaying == false && src_audio.clip.isReadyToPlay)
						src_audio.Play();
				} else
					Debug.Log("Couldnt load resource");
			} else
				Debug.Log("Couldnt load resource");
		}
	
	}
	
	public virtual void OnGUI() {
		if(isActive == false) return;
		
		GUI.skin = customSkin;
		// progress stays 0 until an error-free request exists; a download progress of 0.42 shows
		// as 42.
		var progress = 0;
		// StartCoroutine runs the coroutine up to its first yield, where download is assigned, so
		// later frames take the progress branch instead of starting again.
		if(download == null) {
			if(loadMap) StartCoroutine(StartDownload());
			else if(loadMusic) StartCoroutine( LoadMusic() );
		} else {
			if(download.error == null )
		 		progress = (int)(download.progress*100);
			else {
				// Setting isActive to false makes every later OnGUI call return at once.
				print("Error="+download.error);
				isActive = false;
				return;
			}
		}
		if(download == null) return;
		
		if(download.isDone) isReady = true;
		else GUI.Label(new Rect(Screen.width/2-64, Screen.height-100, 256,40),"Loading "+loadingDescription+": "+progress+"%");
	}
	
	public virtual void OnApplicationQuit() {
		kill();
	}
	
	/// <summary>
	/// Also runs on application quit; Unload(true) destroys the objects loaded from each bundle as
	/// well.
	/// </summary>
	public virtual  void kill() {
		isActive = false;
		
		if(instanced != null)
			Destroy(instanced);
		
		if(download != null) {
			download.Dispose();
			download = null;
		}
		
		if(assetBundle != null) {
			assetBundle.Unload(true);
			assetBundle = null;
		}
		
		if(bundleMusic != null) {
			bundleMusic.Unload(true);
			bundleMusic = null;
		}
		
	}

public virtual void Main() {}
}
