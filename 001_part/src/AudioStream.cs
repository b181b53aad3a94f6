/*
 * Plays looping background music for the current level, downloaded at runtime. Start adds an
 * AudioSource, fetches an asset bundle whose name is built from the level name, loads an AudioClip
 * of that same name from it, and plays it looped at volume 0.4. A download error or a missing clip
 * ends the coroutine with nothing playing.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class AudioStream : MonoBehaviour
{
	private string filename = string.Empty;

	[HideInInspector]
	public AudioSource src_audio;

	[HideInInspector]
	public AssetBundleRequest req;

	public virtual System.Collections.IEnumerator Start()
	{
		src_audio = (AudioSource)((Component)this).gameObject.AddComponent(typeof(AudioSource));
		// The same name is used for the bundle file and for the asset inside it: a level called
		// "City" fetches music_City.unity3d and loads the asset "music_City".
		filename = RuntimeServices.op_Addition("music_", Application.loadedLevelName);
		WWW www = new WWW(RuntimeServices.op_Addition(RuntimeServices.op_Addition("http://quadaria.com/games/Bundles/", filename), ".unity3d"));
		yield return www;
		// On error the AudioSource added above stays on the object with no clip.
		if (www.error != null)
		{
			yield break;
		}
		req = www.assetBundle.LoadAsync(filename, typeof(AudioClip));
		yield return req;
		// After the yield above the request is normally already done. This loop polls every 0.2 s
		// and logs; a bundle without the clip logs and stops.
		while (!((AsyncOperation)req).isDone)
		{
			print(((AsyncOperation)req).progress);
			yield return new WaitForSeconds(0.2f);
		}
		if (!(req.asset != null))
		{
			print(req.asset);
			yield break;
		}
		print(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition((object)src_audio, ":"), req), ":"), req.asset));
		src_audio.clip = (AudioClip)req.asset;
		src_audio.volume = 0.4f;
		src_audio.loop = true;
		print(RuntimeServices.op_Addition(RuntimeServices.op_Addition(src_audio.isPlaying, ":"), src_audio.clip));
		// The clip plays only if it reports ready here; Start does not retry, so a clip that is
		// not yet ready stays silent.
		if (!src_audio.isPlaying && src_audio.clip.isReadyToPlay)
		{
			src_audio.Play();
		}
	}

	public virtual void Main()
	{
	}
}
