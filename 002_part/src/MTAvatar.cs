/*
 * Builds a driver avatar from a '|'-separated config string, for a car in a match or for a
 * customisation screen. With isEditor off, Start takes a random config for bots or waits for the
 * owning NetCar's avatarConfig. It then builds the avatar either from a local prefab set
 * (createCharacterLocal) or through a CharacterGenerator (startCreateCharacter). With isEditor on,
 * Start loads the saved or a random config, and OnGUI buttons change it and save it back to
 * PlayerPrefs. Update waits until the generator's config is ready, then rebuilds or refreshes the
 * character and starts its animations.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MTAvatar : MonoBehaviour {
	const float fadeLength = 0.6f;
	const int typeWidth = 80;
	const int buttonWidth = 20;

	public static string prefName = "MotorToonsAvatar";

	#region Public Fields
	/// <summary>
	/// Chooses between building from the local allFabs prefab and building through
	/// CharacterGenerator.
	/// </summary>
	public bool isDataLocal;

	public GameObject allFabs;
	public Texture bgPanel;
	#endregion

	#region Private Fields
	GameObject allFabsObj;
	Material[] _materials;

	CharacterGenerator generator ;
	/// <summary>
	/// Starts true so the first ready config in Update creates a fresh character instead of
	/// updating a null one.
	/// </summary>
	bool newCharacterRequested = true;
	bool firstCharacter = true;
	GameObject character;
	/// <summary>
	/// Set once Update has applied the generator's current config; cleared by each UI change so
	/// Update applies the new one.
	/// </summary>
	bool usingLatestConfig = false;
	/// <summary>
	/// Set by ChangeElement and consumed by Update after the character is refreshed.
	/// </summary>
	string nonLoopingAnimationToPlay = null;

	//MP
	Car car;
	NetCar netCar;
	#endregion

	#region Editor Only Fields
	public bool isEditor = true;
	#endregion

	#region MonoBehaviour Functions

	IEnumerator Start () {
		//MP:
		if(!isEditor) {
			car = transform.root.GetComponent<Car>();
			netCar = transform.root.GetComponent<NetCar>();
			if(car != null && car.isBot) { //random for all bots
				if(isDataLocal) createCharacterLocal(NetCar.getRndAvatarConfig());
				else startCreateCharacter(NetCar.getRndAvatarConfig());
			}
			else if(netCar != null) { //use owner's
				// The owner's config arrives over the network, so this polls every 0.3 s until it
				// is non-empty.
				while(netCar.avatarConfig.Length == 0)
					yield return new WaitForSeconds(0.3f);
				
				if(isDataLocal) createCharacterLocal(netCar.avatarConfig);
				else startCreateCharacter(netCar.avatarConfig);

			} 

			yield break;
		}
		
		while (!CharacterGenerator.ReadyToUse) yield return 0;

		if(PlayerPrefs.HasKey(prefName))
			generator = CharacterGenerator.CreateWithConfig(PlayerPrefs.GetString(prefName));
		else
			generator = CharacterGenerator.CreateWithRandomConfig("Female");
	}

	//MP
	public void createCharacterLocal(string config) {
		// Only the local player's own car saves its config as the stored preference.
		if(netCar != null && netCar.car.isPlayer) {
			PlayerPrefs.SetString(prefName, config);
		}
		
		// The whole prefab set is parented here with identity local transform; parts stay hidden
		// until enabled below.
		allFabsObj = Instantiate(allFabs) as GameObject;
		allFabsObj.transform.parent = transform;
		allFabsObj.transform.localPosition = Vector3.zero;
		allFabsObj.transform.localRotation = Quaternion.identity;
		allFabsObj.transform.localScale = new Vector3(1,1,1);

		_materials = allFabsObj.GetComponent<MaterialPack>().materials;

		// Layout is the category name, then slot and data pairs. For example "cat|s1|m_child"
		// enables child "cat", then its child "child" with material "m_child".
		string[] meta = config.Split('|');

		string catName = meta[0];
		
		GameObject curChild = allFabsObj.transform.FindChild(catName).gameObject;
		curChild.SetActive(true);

		int cSlot=1;

		while(cSlot < meta.Length) {
			string slot = meta[cSlot++];
			string slotData = meta[cSlot++];
			
			string[] splittest = slotData.Split('_');
			string partName = splittest[0];
			GameObject subChild = curChild.transform.FindChild(splittest[1]).gameObject;
			subChild.SetActive(true);
			subChild.renderer.material = getMaterialNamed(slotData);
		}
		
	}

	/// <summary>
	/// Linear search by exact name; returns null when nothing matches.
	/// </summary>
	Material getMaterialNamed(string matName) {
		foreach(Material mat in _materials) {
			if(mat.name == matName)
				return mat;
		}
		return null;
	}

	//MP
	public void startCreateCharacter(string config) {
		print("startCreateCharacter:"+config);
		StartCoroutine(createCharacter(config));
	}

	IEnumerator createCharacter(string config) {
		while(!CharacterGenerator.ReadyToUse)
			yield return new WaitForSeconds(0.5f);
		
		// A config of one character or less is treated as absent and replaced by a random one,
		// Male or Female with even odds.
		if(config.Length > 1) {
			generator = CharacterGenerator.CreateWithConfig(config);
			generator.assignParent(this.transform.parent);
		} else {
		
			string gender = "Female";
			if(Random.value > 0.5f) gender = "Male";
			generator = CharacterGenerator.CreateWithRandomConfig(gender);
			generator.assignParent(this.transform.parent);
		}
	}
	

	void playInitAnim() {
		string loopAnim = "idle1";

		// Cars loop "drive"; the customisation screen loops "idle1".
		if(!isEditor)
			loopAnim = "drive";

		character.animation.Play(loopAnim);
		character.animation[loopAnim].wrapMode = WrapMode.Loop;
		print("LOOP:"+loopAnim);
	}

	void Update () {
		// Each of these early returns keeps Update idle until there is a generator, an unapplied
		// config and a ready download.
		if (generator == null) return;

		if (usingLatestConfig) return;

		if (!generator.ConfigReady) return;

		usingLatestConfig = true;

		if (newCharacterRequested) {
			// A requested new character replaces the old object entirely; other changes go through
			// the in-place path below.
			Destroy(character);
			character = generator.Generate();
			playInitAnim();

			newCharacterRequested = false;


			// Only the first editor character plays "walkin", crossfaded on layer 1 above the idle
			// loop.
			if(isEditor) {
				if (!firstCharacter)
					return;

				firstCharacter = false;
				
				if (character.animation["walkin"] == null)
					return;

				character.animation["walkin"].layer = 1;
				character.animation.CrossFade("walkin", fadeLength);
				character.animation["walkin"].weight = 1;

				character.GetComponent<SkinnedMeshRenderer>().updateWhenOffscreen = true;
			}
		} else {
			//This returns the same instance we pass in.
			character = generator.Generate(character);

			//If there is a non-looping animation, play now.
			if (nonLoopingAnimationToPlay == null)
				return;

			character.animation[nonLoopingAnimationToPlay].layer = 1;
			character.animation.CrossFade(nonLoopingAnimationToPlay, fadeLength);
			nonLoopingAnimationToPlay = null;
		}
	}
	#endregion
		
	#region Boring UI Stuff (Editor Only)
	void OnGUI() {
		if(!isEditor) return;

		if (generator == null) return;

		// Buttons are disabled while a config is loading or while the walk-in is still playing.
		GUI.enabled = usingLatestConfig && !character.animation.IsPlaying("walkin");

		Rect rect = new Rect(40, 60, 128, 500);
		Rect rectBg = new Rect(0,0, bgPanel.width, bgPanel.height);
		GUI.Label( rectBg, bgPanel);

		GUILayout.BeginArea(rect);

		GUILayout.BeginHorizontal();
		if (GUILayout.Button("<", GUILayout.Width(20)))
			ChangeCharacter(false);
		GUILayout.Box("Character", GUILayout.Width(80));
		if (GUILayout.Button(">", GUILayout.Width(20)))
			ChangeCharacter(true);
		GUILayout.EndHorizontal();

		AddCategory("face", "Head", null);
		AddCategory("eyes", "Eyes", null);
		AddCategory("hair", "Hair", null);
		AddCategory("top", "Shirt", "item_shirt");
		AddCategory("pants", "Pants", "item_pants");
		AddCategory("shoes", "Shoes", "item_boots");

		GUI.enabled = true;

		if (!usingLatestConfig) {
			float progress = generator.CurrentConfigProgress;
			string text = "Loading";
			// A progress of exactly 1 means the download finished but the config is not applied
			// yet.
			if (progress != 1)
				text = "Downloading " + (int)(progress * 100) + "%";
			GUILayout.Box(text);
		}

		GUILayout.EndArea();
	}

	/// <summary>
	/// Draws one "&lt; name &gt;" row; anim is the clip queued when that part changes, or null for
	/// none.
	/// </summary>
	void AddCategory (string category , string displayName, string anim) {
		GUILayout.BeginHorizontal();

		if (GUILayout.Button("<", GUILayout.Width(20)))
			ChangeElement(category, false, anim);

		GUILayout.Box(displayName, GUILayout.Width(80));

		if (GUILayout.Button(">", GUILayout.Width(20)))
			ChangeElement(category, true, anim);

		GUILayout.EndHorizontal();
	}

	void ChangeCharacter (bool next) {
		generator.ChangeCharacter(next);
		// Every change is saved to PlayerPrefs right away, so Start reloads it next time.
		PlayerPrefs.SetString(prefName, generator.GetConfig());
		print(PlayerPrefs.GetString(prefName));

		usingLatestConfig = false;
		// Switching character needs a full rebuild, unlike ChangeElement, which updates the
		// existing object.
		newCharacterRequested = true;
	}

	void ChangeElement (string catagory , bool next, string anim) {
		generator.ChangeElement(catagory, next);
		PlayerPrefs.SetString(prefName, generator.GetConfig());
		print(PlayerPrefs.GetString(prefName));

		usingLatestConfig = false;

		// The clip is queued only when it is not already playing, so repeated clicks do not
		// restart it.
		if (!character.animation.IsPlaying(anim))
			nonLoopingAnimationToPlay = anim;
	}
	#endregion
}
