using UnityEngine;

//Item pickup brings us to another scene when it is picked up
//when we load another scene the loadLevel message will be displayed until loaded
public class TransitionPickup : MonoBehaviour {
	private Game g;
	private GameObject playerObj;
	private Transform myTransform;
	private bool isLoadingLevel;
	private int percLoaded;
	public string prgLevelReqMsg=string.Empty;
	public int prgLevelReq;
	public int applyUnlockLevel;

	public bool removeOnUse = true;

	private float cDisplayPrgLevelReqMsg;
	//config
	public bool startImmediate;
	
	//The name of the level this object will load upon pickup
	public string loadLevelName;
	public AudioClip pickupSound;
	public AudioClip failSound;
	public GUISkin customSkin;
	
	void Start() {
		g = (Game)FindObjectOfType(typeof(Game));
		myTransform = transform;
		// Requires a main camera carrying CameraKick, or Start fails here.
		playerObj = Camera.main.transform.GetComponent<CameraKick>().playerObj; //loosely- the only helper we have with reference to player object
		if(startImmediate == true)
			PickUpItem();
	}
	
	private void PickUpItem() {
		FPSPlayer p = playerObj.GetComponent<FPSPlayer>();
		
		//check prgLevel requirement
		if(prgLevelReq <= PlayerPrefs.GetInt("prgLevel")) {
			//Precache (apply transition mods)- transition mods to PlayerPrefs
			if(applyUnlockLevel>PlayerPrefs.GetInt("unlockLevel")) {
				PlayerPrefs.SetInt("unlockLevel",applyUnlockLevel);
				print ("SET PlayerPrefs.unlockLevel:" + PlayerPrefs.GetInt("unlockLevel"));
			}

			
			
			if(pickupSound)
				AudioSource.PlayClipAtPoint(pickupSound, myTransform.position,0.75f);
			//display loading letters and such while waiting for the scene to get ready for us
			isLoadingLevel = true;
		}
		else {
			//display message
			if(failSound)
				AudioSource.PlayClipAtPoint(failSound, myTransform.position,0.75f);
			// The message shows for 5 seconds, counted down in OnGUI.
			cDisplayPrgLevelReqMsg=5.0f;
		}
		
	}
	void OnGUI() {
		if(customSkin!=null)
			GUI.skin = customSkin; //custom skin override
		
		////MESSAGE- Level Required
		//If we don't have the required level
		if(cDisplayPrgLevelReqMsg > 0.0f) {
			GUI.Label(new Rect((Screen.width/2)-64, (Screen.height/2)-100, 128, 64), prgLevelReqMsg);
			if(Event.current.type == EventType.Repaint) //OnGUI runs for several events a frame
				cDisplayPrgLevelReqMsg-=Time.deltaTime;
		}
		if(!isLoadingLevel)
			return;
		
		if(Application.GetStreamProgressForLevel(loadLevelName) != 1)
			percLoaded = Mathf.FloorToInt(Application.GetStreamProgressForLevel(loadLevelName) *100);
		else {
			// Once fully streamed, the count climbs by one per OnGUI call, and OnGUI can run
			// several times per frame.
			percLoaded++; //excuse to increase "loaded" percentage
			if(percLoaded>100)percLoaded=100;
		}
		
		GUI.Label(new Rect((Screen.width/2)-64, (Screen.height/2)-100, 128, 64), "LOADING: " + percLoaded + "%");
		
		// Loads only once the shown percentage reaches 100 and the level is actually loadable.
		if(percLoaded ==100 && Application.CanStreamedLevelBeLoaded(loadLevelName)) {
			Application.LoadLevel(loadLevelName);
			print ("LOADING LEVEL:" + loadLevelName);
			if(removeOnUse)
				Destroy(gameObject);
		}
	}
}
