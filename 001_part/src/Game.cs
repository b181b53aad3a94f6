/*
 * Sets up each game title's gameplay tables and scene references, then runs a string-keyed mode
 * state machine that drives the HUD, music, races and team battles. Awake reads PlayerPrefs, fills
 * the shared static tables through a switch on the static title, applies values assigned on this
 * component, and finds HUD objects by name under the main camera. Start calls StartGame only on
 * play levels, and StartGame spawns debug or squad cars before calling StartRace or StartBattle.
 * Those calls, and the round-reset calls, all change state through the setMode coroutine.
 * FixedUpdate and Update read mode each frame to refresh the rank, clock and finish screens and to
 * handle the pause and mute keys.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityScript.Lang;

[System.Serializable]
public class Game : MonoBehaviour
{ 
	//GENERAL
public string lastInformMsg= string.Empty;
/// <summary>
/// Read by one title's branch in Awake to pick its level list, and that branch never assigns it, so
/// any other value must be set before this scene's Awake runs.
/// </summary>
public static bool isSinglePlayer= false;
public static bool carPickupEnabled= false;
public float topSpeedCoef= (float)1;
public float superTurboCoef= (float)2;
public float carHandlingCoef= (float)1;
public float worldScaleCoef= (float)1;
public bool isSlowerOffroad= false;
public float slowerOffroadCoef= 0.995f;
public float jetHeightLimit= 850;
public Car assignPlayer= null;
public bool carsCanGrabFlag= false;
public bool jetsCanGrabFlag= false;
public int assignMaxPlayers= 0;
public int assignMaxDistToTrack= 0;
public float assignGravity= 0;
public float spawnProtectionSecs= 20;
public bool resetCarOnRoadOnly= true;
/// <summary>
/// Awake sets this to -999999 when the scene has no object named "water"; otherwise it holds the
/// water's height truncated to an int.
/// </summary>
public static int waterY= 0;
public static int curRank= 0;
public static int numAvailableMaps= 0;
public static bool dbNetOff= false;
public static bool showMenu= false;
public static float snowAmount= 0;
public static int cframe= 0;
public Texture2D targetAim= null;
	//SETTINGS
public static string sponsor= "quadaria.com";
public static string title= "MartianWars";
public static string gameVersion= "MartianWars1.4";
	//GAMEPLAY
public static string badWords= "(bitch|b i t c h|bich|iitch|b!tch|b1tch|b itch|  itch|  uck|s hole| ass |fag|fyu|niger|nigger|nigga|niga|fuck|fck|uuck|shit|dick|asshole|ass hole|f.u.c.k|f.uck|s.h.i.t|fuk|f u c k|fuc|fu ck|f uck|fuc k|u ck|cunt)";
public static int netVersion= 1;
/// <summary>
/// calcLevel returns floor(sqrt(xp) / this value), so with 50 a player at 10000 XP is level 2 (100
/// / 50).
/// </summary>
public static float calcLevelDivider= 50.0f;
public static float xpCoef= (float)1;
/// <summary>
/// Used by costForUpgrade as 2^(level+1) * coef - coef, so with 10, level 0 costs 10 and level 2
/// costs 70.
/// </summary>
public static int costForUpgradeCoef= 10;
public static int bucksPerLevel= 5;
public static int maxPlayers= 6;
public static bool chatEnabled= true;
public static string login= string.Empty;
public static int totalRacers= 6;
public static float maxTerrainPixelError= 200.0f;
public static float minTerrainPixelError= 10.0f;
/// <summary>
/// Indexed by car number from zero, in step with reqRankCars and baseCarUpgrades; each title branch
/// in Awake replaces all three, and their length sets how many car slots exist.
/// </summary>
public static int[] reqLevelCars= new int[7];
public static int[] reqRankCars= new int[7];
/// <summary>
/// Holds one int[] per car, each with totalUpgrades entries in the kSpeed..kTurboRecharge order; it
/// stays null for titles with no case that assigns it.
/// </summary>
public static Array baseCarUpgrades;
public static int chosenCarNum;
/// <summary>
/// Awake raises this to 200 + 0.03 * the distance between the two team bases, so bases 1000 units
/// apart give 230.
/// </summary>
public static float flagWinBonusCoef= 200;
public static int xpEarnedForKillingFlagHolder= 250;
public static float killPointsCoef= 50;
public static float rankPointsCoef= 500;
public static string multiplayerMode= string.Empty;
public static string arenaMode= string.Empty;
public static string singleplayerMode= string.Empty;
	//UPGRADES
public static bool upgradesEnabled= true;
public static int maxUpgradeLevelPerStat= 8;
	//QUALITY
public static string chosenMapName= string.Empty;
public static int qualityLevel= 5;
public static string lang= string.Empty;
public static int offsetLevelNum= 2;
	//TIME
public static double totalTime= 480.0;
	//Race
public static double totalTimeRaceCountdown= 30.0;
/// <summary>
/// Truncated to whole seconds for countdownToNextRound, so 10.0 gives ten one-second waits.
/// </summary>
public static float waitBetweenBattles= 10.0f;
public static int mainMenuNum= 1;
public static int curPlayerLevel= 0;
public static float playerOptimizeDist;
[HideInInspector]
public float respawnDelay= 2.0f;
public static int speedometerVers;
	
public static bool curChoiceLocked= false;
public static bool hasPressedJump= false;
public static int maxDistToTrack= 250;
public string assignMultiplayerMode= string.Empty;
public string assignArenaMode= string.Empty;
	//Internal vars: no need to set below
[HideInInspector]
public bool isPlayLevel= false;
public bool dbResetUnlockLevel= false;
public bool dbFinish= false;
public Car dbCar= null;
public bool inAuthoring= false;
public bool enemiesEnabled= true;
public bool generateMarkers= false;
public string groundType= "dirt";
[HideInInspector]
public int totalLaps;
[HideInInspector]
public int trackNum;
[HideInInspector]
public int unlockLevel= 0;
[HideInInspector]
public Car player;
[HideInInspector]
public List<Car> otherCars;
[HideInInspector]
public Car drivingCar= null;
public FinishBox finishBox= null;
[HideInInspector]
public GameObject water= null;
	//popup-menu
[HideInInspector]
public bool paused;
[HideInInspector]
public int muteLevel;
public GameObject screen_title= null;
[HideInInspector]
public GameObject screen_bg= null;
[HideInInspector]
public GameObject screen_Continue= null;
GameObject screen_finish;
GameObject screen_finish_completed;
public GameObject screen_inst= null;
	//
[HideInInspector]
public GameObject speedometer= null;
[HideInInspector]
public TextMesh infoTxt= null;
[HideInInspector]
public TextMesh clockTxt= null;
[HideInInspector]
public TextMesh txt_staticInfo= null;
[HideInInspector]
public TextMesh txt_rank= null;
[HideInInspector]
public static int rankCount= 0;
[HideInInspector]
public object lapTime;
[HideInInspector]
public double startTime,startTimeRaceCountdown,elapsedTime,curTimeLeft, beganTimeLeft;
public static Paths paths;
[HideInInspector]
public string mode = "init";
[HideInInspector]
public CarCam cam;
public GameObject photon= null;
public GameObject trkMarker= null;
public GameObject trkObstacle= null;
public GameObject banner= null;
[HideInInspector]
public string winningTeam;
AudioSource src_music;
AudioSource src_ambient;
public float musicVol= (float).8;
public float sfxVol= (float)1;
public bool loopMusic= true;
public AudioClip snd_music= null;
public AudioClip snd_ambient= null;
	//SINGLE PLAYER (part 2/2)
[HideInInspector]
public bool gameActive = false;
[HideInInspector]
public int teamRedKills= 0;
[HideInInspector]
public int teamRedFlags= 0;
[HideInInspector]
public int teamBlueKills= 0;
[HideInInspector]
public int teamBlueFlags= 0;
[HideInInspector]
public Flag flagRed= null;
[HideInInspector]
public Flag flagBlue= null;
[HideInInspector]
public GameObject baseRed= null;
[HideInInspector]
public GameObject baseBlue= null;
[HideInInspector]
public Vector3 baseTrigBluePos;
[HideInInspector]
public Vector3 baseTrigRedPos;
[HideInInspector]
public string resultsMsg= string.Empty;
/// <summary>
/// Counts down once per second during the "resetBattle" and "finish" modes.
/// </summary>
[HideInInspector]
public int countdownToNextRound;
	//
[HideInInspector]
public GameObject turboMeter;
[HideInInspector]
public Camera weaponCam= null;
[HideInInspector]
public Transform infantryCam;
[HideInInspector]
public Transform ragCam;
[HideInInspector]
public object[] penetrableObjects= new object[0];
public static ArrayList levelNames;
public static bool optionsMenuVisible;
[HideInInspector]
public float speedUpgradeInfluence = 6;
/// <summary>
/// Zero-based indexes into each car's upgrade array; getBaseCarUpgrade takes these numbers plus
/// one.
/// </summary>
public static int kSpeed= 0;
public static int kGunDamage= 1;
public static int kGunRecharge= 2;
public static int kShield= 3;
public static int kShieldRecharge= 4;
public static int kTurbo= 5;
public static int kTurboRecharge= 6;
public static int totalUpgrades= 7;
public static bool fullscreenBtnEnabled= true;
public static int totalTracks = 4;


//GENERAL
public void setMusicVol(float newVol){
	// The source exists only if Awake found a music clip, so until then the new volume is only
	// stored and is applied when music starts.
	musicVol= newVol;
	if(src_music) src_music.volume= musicVol;
}
public void setSfxVol(float newVol){
	sfxVol= newVol;
	if(src_ambient) src_ambient.volume= sfxVol;
}
public void Awake(){
	// A stored value of 2 turns chat off; any other value, including 0 when the key is missing,
	// turns it on.
	if(PlayerPrefs.GetInt("chatEnabled")== 2)chatEnabled= false;
	else chatEnabled= true;
	
	// This sponsor value also hides the fullscreen button and forces chat off, which overrides the
	// saved preference read just above.
	if(sponsor== "kizi.com"){
		fullscreenBtnEnabled= false;
		chatEnabled= false;
	}
	//SOUND
	if(snd_music) src_music= gameObject.AddComponent<AudioSource>();
	if(snd_ambient) src_ambient= gameObject.AddComponent<AudioSource>();
	rankCount= 0;
	// A scene object named "dbcarpos" switches on the offline debug path that StartGame later uses
	// to spawn the player.
	if(GameObject.Find("dbcarpos")) dbNetOff= true;
	if(inAuthoring && dbResetUnlockLevel) PlayerPrefs.SetInt("unlockLevel",1);
	
	levelNames= new ArrayList();
	otherCars= new List<Car>();
	// Clearing the clips here makes the Play blocks below skip, because they test the clip fields
	// and not the sources.
	if(Application.isEditor){
		snd_music = null;
		snd_ambient= null;
		print("Music/Ambient disabled for Editor");
	}
	
	if(snd_music){
		src_music.clip = snd_music;
		src_music.volume= musicVol;
		src_music.loop = loopMusic;
		src_music.Play();
	}
	if(snd_ambient){
		src_ambient.clip = snd_ambient;
		src_ambient.volume= sfxVol;
		src_ambient.loop = true;
		src_ambient.Play();
	}
	// Any title without a case keeps the field defaults: seven zeroed car requirements, a null
	// baseCarUpgrades and an empty levelNames list.
	switch(title){		
		case "RoadRage":
			isSinglePlayer= false;
			sponsor= "beldatro";
			
			totalLaps= 0;
			upgradesEnabled= false;
			if(Application.isEditor && GameObject.Find("FinishDEBUG")!= null) dbFinish= true;
			
			respawnDelay= 1.0f;
			generateMarkers= false;
			offsetLevelNum= 2;
			speedUpgradeInfluence = 1;
			reqLevelCars= new int[10];
			reqRankCars= new int[10];
			baseCarUpgrades= new Array();
			// Gives each of the ten car slots a zeroed upgrade array, so every car starts with no
			// base upgrades.
			for(int num= 0; num < reqLevelCars.Length; num++) baseCarUpgrades[num]= new int[totalUpgrades];
			
			calcLevelDivider= 100;
			xpCoef= (float).1;
			maxPlayers= 6;
			speedometerVers= 2;
			//TRACK PROPS
			levelNames= new ArrayList();
			if (gameVersion == "Test") levelNames.Add("Test");
			else {
				levelNames.Add("Forest");			
				levelNames.Add("Mountains");			
				levelNames.Add("Desert Race");		
				levelNames.Add("Arctic");		
				levelNames.Add("City");		
			}
			break;
		case "MotorToons":
			totalLaps= 0;
			
			upgradesEnabled= false;
			// chosenMapName is static, so a map chosen in an earlier scene decides whether
			// upgrades are on for this scene.
			if (chosenMapName == "Forest" || chosenMapName == "Spookland" || chosenMapName == "Oasis") upgradesEnabled= true;
			
			if(Application.isEditor && GameObject.Find("FinishDEBUG")!= null) dbFinish= true;
			
			respawnDelay= 1.0f;
			generateMarkers= false;
			speedUpgradeInfluence = 1;
			//              ASPHALT1, ASPHALT2, ASPHALT3, OFFROAD, JETS
			reqLevelCars= new int[]{0, 2, 10, 0, 5};
			reqRankCars= new int[]{0, 0,  0, 50, 0};
			baseCarUpgrades= new Array();
			baseCarUpgrades[0]= new int[totalUpgrades];
			baseCarUpgrades[1]= new int[]{1, 0, 0, 0, 0, 0, 0};
			baseCarUpgrades[2]= new int[]{1, 0, 0, 1, 0, 1, 0};
			baseCarUpgrades[3]= new int[]{1, 1, 0, 2, 0, 2, 0};
			baseCarUpgrades[4]= new int[]{1, 0, 1, 0, 1, 0, 1};
			
			calcLevelDivider= 100;
			xpCoef= (float).1;
			maxPlayers= 6;
			speedometerVers= 2;
			//TRACK PROPS
			levelNames= new ArrayList();
			
			offsetLevelNum= 3;
			// Single-player lowers the menu-scene offset to 2, so level numbering shifts by one
			// compared with the multiplayer value of 3.
			if(isSinglePlayer){
				offsetLevelNum= 2;
				singleplayerMode= "race";
				levelNames.Add("Desert Race");
				levelNames.Add("ComingSoon");
				levelNames.Add("ComingSoon");
				levelNames.Add("ComingSoon");
			}else if (gameVersion == "Test") {
				levelNames.Add("Forest");	
				levelNames.Add("Oasis");	
				levelNames.Add("Desert Race");
				levelNames.Add("Sky Race");
			} else{
				levelNames.Add("Forest");
				levelNames.Add("Oasis");
				levelNames.Add("Desert Race");
				levelNames.Add("Sky Race");
			}
			break;
		case "MartianWars":
			upgradesEnabled= false;
			musicVol= 1;
			carPickupEnabled= true;
			offsetLevelNum= 1;
			respawnDelay= 4.0f;
			reqLevelCars= new int[1];
			reqRankCars= new int[1];
			baseCarUpgrades= new Array();
			baseCarUpgrades[0]= new int[totalUpgrades];
			speedometerVers= 2;
			xpCoef= (float).1;
			calcLevelDivider= 100;
			if(gameVersion== "Test")
				levelNames.Add("Test");
			else{
				levelNames.Add("BioDome");
				levelNames.Add("Outpost");
				levelNames.Add("Underground");
				levelNames.Add("ComingSoon");
			}
			break;
		case "AirWars":
			upgradesEnabled= true;
			respawnDelay= 2.0f;
			offsetLevelNum= 2;
			speedUpgradeInfluence= 3;
			reqLevelCars= new int[]{5, 10, 0};
			reqRankCars= new int[]{0, 0, 0};
			baseCarUpgrades= new Array();
			baseCarUpgrades[0]= new int[]{2, 0, 0, 0, 0, 2, 0};
			baseCarUpgrades[1]= new int[]{0, 0, 0, 2, 1, 1, 1};
			baseCarUpgrades[2]= new int[totalUpgrades];
			calcLevelDivider= 50;
			xpCoef= (float).1;
			maxPlayers= 16;
			speedometerVers= 2;

			levelNames= new ArrayList();
			// gameVersion is compared case-sensitively, so each title's test branch runs only when
			// the version string matches exactly.
			if (gameVersion == "TEST") {
				totalTime= 8.0;
				levelNames.Add("Arctic");
			}else{
				levelNames.Add("Tundra");
				levelNames.Add("Volcano");
				levelNames.Add("Arctic");
				levelNames.Add("Megatropolis");
			}
			break;
		case "BurningMan":
			Physics.gravity= new Vector3(0,-10, 0);
			break;
		case "Haunted":
			Screen.lockCursor = false;
			offsetLevelNum= 2;
			StartCoroutine(setMode("explore"));
			if(Application.loadedLevelName == "Splash") {
				PlayerPrefs.SetInt("health",100);
				PlayerPrefs.SetInt("prgLevel",0);
				print("PlayerPrefs:prgLevel="+PlayerPrefs.GetInt("prgLevel"));
			}
			break;
		case "MotorWars2":
			upgradesEnabled= true;
			netVersion= 6;
			
			offsetLevelNum= 2;//technical level, not used
			respawnDelay= 2.0f;
			generateMarkers= false;
			maxDistToTrack= 250;
			                  //SQUAD, RACE,  BATTLE,  CTF,  OFFROAD, ASPHALT, ICE_ROADs, JET
			reqLevelCars= new int[]{0,        2,     4,        6,     8,     0, 0, 20, 30, 0};
			reqRankCars= new int[]{0,        0,     0,        0,     0,     150, 100, 0,0, 0};
			baseCarUpgrades= new Array();
                     //Squad
			baseCarUpgrades[0]= new int[]{2,1,1,2,2,1,1};
		     //Race
			baseCarUpgrades[1]= new int[]{1,1,3,3,1,1,1};
		     //Battle
			baseCarUpgrades[2]= new int[]{3,1,3,1,3,4,3};
		     //CTF
			baseCarUpgrades[3]= new int[]{1,2,2,4,1,1,1};
		     //Offroad
			baseCarUpgrades[4]= new int[]{3,3,3,4,3,4,4};
		     //Asphalt
			baseCarUpgrades[5]= new int[]{6,2,3,4,4,4,4};
		     //Ice Road
			baseCarUpgrades[6]= new int[]{4,2,3,5,4,4,4};
		     //MudBuggy
			baseCarUpgrades[7]= new int[]{4,3,3,3,4,4,4};
		     //MudBuggy
			baseCarUpgrades[8]= new int[]{4,3,3,4,3,4,4};		
		     //Speeder-1:	     Airforce
			baseCarUpgrades[9]= new int[]{1,1,1,1,1,1,1};
			
			calcLevelDivider= 50;
			xpCoef= (float).1;
			maxPlayers= 6;
			speedometerVers= 2;
			
			
			//TRACK PROPS
			levelNames= new ArrayList();
			if (gameVersion == "test") {
				levelNames.Add("MegaCity");
				levelNames.Add("Cytrona");
				levelNames.Add("Sierra");
				levelNames.Add("Bolivia");
				levelNames.Add("RingLake");
			}else{
				levelNames.Add("MegaCity");
				levelNames.Add("Cytrona");
				levelNames.Add("Sierra");
				levelNames.Add("Bolivia");
				levelNames.Add("RingLake");
			}
			break;
		case "OffroadRage2":
			respawnDelay= 1.0f;
			generateMarkers= false;
			maxDistToTrack= 250;
			offsetLevelNum= 2;
			reqLevelCars= new int[]{0, 1, 2, 3, 4, 5, 6};
			reqRankCars= new int[7];
			baseCarUpgrades= new Array();
			baseCarUpgrades[0]= new int[]{2,1,1,2,2,1,1};
			baseCarUpgrades[1]= new int[]{1,1,3,3,1,1,1};
			baseCarUpgrades[2]= new int[]{3,1,3,1,3,4,3};
			baseCarUpgrades[3]= new int[]{1,2,2,4,1,1,1};
			baseCarUpgrades[4]= new int[]{4,3,3,4,4,4,4};
			baseCarUpgrades[5]= new int[]{4,3,3,3,4,4,4};
			baseCarUpgrades[6]= new int[]{4,3,3,4,3,4,4};
			calcLevelDivider= 50;
			xpCoef= (float).1;
			maxPlayers= 6;
			speedometerVers= 2;
			//TRACK PROPS
			levelNames= new ArrayList();
			levelNames.Add("Medieval");
			levelNames.Add("ComingSoon");
			break;
		case "offroadrage":
			singleplayerMode= "race";
			speedometerVers= 1;
			levelNames.Add("Lakeside");
			levelNames.Add("Glacier");
			levelNames.Add("Forest");
			levelNames.Add("Beach");
			break;
		case "RoadSquad":
			singleplayerMode= "race";
			speedometerVers= 1;
			levelNames.Add("Lakeside");
			levelNames.Add("Glacier");
			levelNames.Add("Forest");
			levelNames.Add("Beach");
			break;
	}
	//MULTIPLAYER
	if(assignPlayer) player= assignPlayer;
	if(assignMaxDistToTrack>0) maxDistToTrack= assignMaxDistToTrack;
	if(assignMaxPlayers>0) maxPlayers= assignMaxPlayers;//override singlePlayer setting
	if(assignMultiplayerMode!=string.Empty && assignMultiplayerMode!= string.Empty)multiplayerMode= assignMultiplayerMode;
	// A race-type multiplayer mode cuts spawn protection from the default 20 seconds to 5.
	if(multiplayerMode == "race") spawnProtectionSecs= 5;
	arenaMode= assignArenaMode;
	// Assumes "BaseTeam-red" exists whenever "BaseTeam-blue" does, because both positions are read
	// in the same expression.
	if(GameObject.Find("BaseTeam-blue")) flagWinBonusCoef= 200 + 0.03f *
	Vector3.Distance(GameObject.Find("BaseTeam-blue").transform.position,GameObject.Find("BaseTeam-red").transform.position);
	// Gravity is changed only when assignGravity is below zero, so the default of 0 keeps the
	// physics settings.
	if(!(assignGravity >= 0)) Physics.gravity= new Vector3(0, assignGravity, 0);
	// Scene indexes 0..offsetLevelNum count as menu scenes; for example, with an offset of 2,
	// scene 3 is a play level and its trackNum is 1.
	if(Application.loadedLevel > offsetLevelNum
		|| Application.loadedLevelName == "IntroGame"
		|| Application.loadedLevelName == "TEST")
		isPlayLevel= true;
	if(isPlayLevel){
		// The speedometer is hidden at load; enterCar and race mode show it again.
		speedometer= GameObject.Find("speedometer");
		showChildren(speedometer, false);
	}
	
	// numAvailableMaps reflects the list built by the title switch, so an unknown title reports 0
	// maps.
	numAvailableMaps= levelNames.Count;
	
	if(GameObject.Find("FinishBox"))finishBox= GameObject.Find("FinishBox").GetComponent<FinishBox>();
	
	if(GameObject.Find("flag-blue")){
		flagBlue= GameObject.Find("flag-blue").GetComponent<Flag>();
		flagRed= GameObject.Find("flag-red").GetComponent<Flag>();
	}
	
	if(GameObject.Find("BaseTeam-blue")){
		baseBlue= GameObject.Find("BaseTeam-blue").gameObject;
		baseRed= GameObject.Find("BaseTeam-red").gameObject;		
		baseTrigBluePos= baseBlue.transform.FindChild("baseTrig-blue").position;
		baseTrigRedPos= baseRed.transform.FindChild("baseTrig-red").position;
	}
	
	Physics.IgnoreLayerCollision(2,20, true);
	Time.timeScale= 1;
	unlockLevel= PlayerPrefs.GetInt("unlockLevel");
	// For menu scenes this gives 0 or a negative number; it only means a track on play levels.
	trackNum= Application.loadedLevel - offsetLevelNum;
	// Every later use of cam expects the main camera to carry a CarCam; most HUD lookups below
	// search under its transform.
	cam= Camera.main.GetComponent<CarCam>();
	if(GameObject.Find("infoTxt")) infoTxt= GameObject.Find("infoTxt").GetComponent<TextMesh>();
	if(GameObject.Find("clockTxt")){
		clockTxt= GameObject.Find("clockTxt").GetComponent<TextMesh>();
		clockTxt.renderer.material.color= Color.black;
	}
	if(cam){
		if(cam.transform.FindChild("Menu_Btn2_Continue")) screen_Continue= cam.transform.FindChild("Menu_Btn2_Continue").gameObject;
		if(cam.transform.FindChild("screen_bg")) screen_bg= cam.transform.FindChild("screen_bg").gameObject;
	}
	if(title == "MotorWars" && GameObject.FindGameObjectWithTag("Player")){
		player= GameObject.FindGameObjectWithTag("Player").GetComponent<Car>();
		player.isInCar= true;
		print("1 player.isInCar="+player.isInCar);
	}
	if(cam && cam.transform.FindChild("screen_finish")) screen_finish= cam.transform.FindChild("screen_finish").gameObject;
	if(cam && cam.transform.FindChild("screen_finish_completed")) screen_finish_completed= cam.transform.FindChild("screen_finish_completed").gameObject;
	if(cam && cam.transform.FindChild("txt_staticInfo")) txt_staticInfo= cam.transform.FindChild("txt_staticInfo").gameObject.GetComponent<TextMesh>();
	if(cam && cam.transform.FindChild("txt_rank")) txt_rank= cam.transform.FindChild("txt_rank").gameObject.GetComponent<TextMesh>();
	if(GameObject.FindGameObjectWithTag("weaponCam")) {
		weaponCam = GameObject.FindGameObjectWithTag("weaponCam").gameObject.GetComponent<Camera>();
		print("weaponCam="+weaponCam);
	}
	if(!string.IsNullOrEmpty(multiplayerMode) && cam && cam.transform.FindChild("StatsRedTeam")){
		showChildren(cam.transform.FindChild("StatsRedTeam").gameObject, false);
		showChildren(cam.transform.FindChild("StatsBlueTeam").gameObject, false);
	}
	// The sentinel stays in place when the scene has no water object.
	waterY= -999999;
	water= GameObject.Find("water");
	if(water) waterY= (int)water.transform.position.y;
	
	// With enemies enabled and no multiplayer mode, each car in otherCars gets a sequential ID
	// from 1; with enemies disabled, each car's GameObject is destroyed but its list entry stays.
	int enemyNum= 0;
	foreach(Car o in getEnemies() )
	if(enemiesEnabled){
		if(string.IsNullOrEmpty(multiplayerMode))
			o.setID(++enemyNum);
	}else Destroy(o.gameObject);
}
/// <summary>
/// Saves the choice to PlayerPrefs and messages the scene object named "Photon", which must exist
/// or Find returns null and the call throws.
/// </summary>
public static void setChosenCarNum(int curChosenNum){
	chosenCarNum= curChosenNum;
	PlayerPrefs.SetInt("chosenCarNum",chosenCarNum);
	GameObject.Find("Photon").SendMessage("updateXPstats");
}
public static int getBaseCarUpgrade(int carNum, int upgradeNum){
	// Both arguments are one-based: carNum 1 with upgradeNum 1 reads baseCarUpgrades[0][0], the
	// speed value of the first car.
	int[] baseUpgrades= baseCarUpgrades[carNum-1] as int[];
	return baseUpgrades[upgradeNum-1];
}
/// <summary>
/// Cost doubles per level minus a fixed coef: with coef 10, level 0 costs 2*10-10 = 10, level 1
/// costs 30 and level 3 costs 150.
/// </summary>
public static int costForUpgrade(int upgradeLevel){return ((Mathf.FloorToInt(Mathf.Pow(2,(upgradeLevel+1)))*costForUpgradeCoef)-costForUpgradeCoef);}
public void enterCar(Car newDrivingCar){
	// Needs player to be set; the camera then follows the car's rigidbody instead of the player.
	drivingCar= newDrivingCar;
	player.drivingCar= drivingCar;
	if(cam){
		cam.enabled= true;
		cam.target= drivingCar.rigidbody;
	}
	
	// Objects tagged "DisableInCar" become triggers so their colliders no longer block the car;
	// exitCar turns them back into solid colliders.
	if(GameObject.FindGameObjectsWithTag("DisableInCar").Length > 0)
	foreach(GameObject disableObj in GameObject.FindGameObjectsWithTag("DisableInCar"))
		disableObj.gameObject.collider.isTrigger= true;
		
	if(weaponCam)weaponCam.enabled= false;
	if(GameObject.Find("Flashlight")) (GameObject.Find("Flashlight").gameObject.GetComponent<Light>()).enabled= false;
	// The car takes the player before the player object gets the "enterCar" message, so that
	// message's handler sees the car already occupied.
	drivingCar.insertPlayer(player);
	player.gameObject.SendMessage("enterCar",drivingCar);
	showChildren(speedometer, true);
	Screen.lockCursor= false;
	Screen.showCursor= false;
}
public void exitCar(){
	// Calling this while on foot only prints a warning, and no state changes.
	if(!drivingCar) print("WARNING: trying to exit a null drivingCar!");
	else{
		if(GameObject.FindGameObjectsWithTag("DisableInCar").Length > 0)
		foreach(GameObject enableObj in GameObject.FindGameObjectsWithTag("DisableInCar"))
			enableObj.gameObject.collider.isTrigger= false;
			
		if(weaponCam)weaponCam.enabled= true;
		drivingCar.ejectPlayer(player);
		player.gameObject.SendMessage("exitCar",drivingCar);
		if(cam)cam.target= null;
		// Places the player 4 units to the car's left and 2 units up, so it is not put back inside
		// the car's colliders.
		player.transform.position= drivingCar.transform.position - (drivingCar.transform.right*4)+(Vector3.up*2);
		Quaternion playerRot= player.transform.rotation;
		// Zeroes the x and then the z component of the rotation quaternion, writing it back
		// between the two steps, which removes most of the tilt the player got from the car.
		playerRot.x= 0;
		player.transform.rotation= playerRot;
		playerRot= player.transform.rotation;
		playerRot.z= 0;
		player.transform.rotation= playerRot;
		if(GameObject.Find("Flashlight")) (GameObject.Find("Flashlight").gameObject.GetComponent<Light>()).enabled= true;
		showChildren(speedometer, false);
		// Both references are cleared last, because the eject call and the message above still
		// read drivingCar.
		drivingCar= null;
		player.drivingCar= null;
		Screen.lockCursor= true;
	}
}
public void addOtherPlayer(Car addCar){
	otherCars.Add(addCar);
}
public Car getTeamFlagger(string teamName){
	// Builds the object name from the team, so "red" looks up "flag-red"; a missing flag object
	// makes the call throw.
	Flag flag= GameObject.Find("flag-"+teamName).GetComponent<Flag>();
	return flag.ownerCar;
}
public Car getCarNicknamed(string nickname){
	foreach(Car car in otherCars)if(car.nickname == nickname) return car;
	return null;
}
public Car getCarNamed(string nameID){
	// The local player is checked first, and then the first car in otherCars with a matching
	// nameID wins.
	if(player!= null && nameID == player.nameID) return player;
	foreach(Car car in otherCars)if(car.nameID == nameID) return car;
	return null;
}
/// <summary>
/// Appends "001" to the ID text, so ID 7 looks up nameID "7001".
/// </summary>
public Car getCarByID(object playerID){return (getCarNamed(""+playerID+"001"));}
/// <summary>
/// Returns the live list and not a copy, so callers that change it change otherCars.
/// </summary>
public List<Car> getEnemies(){return otherCars;}
public Array getTeamEnemies(){
	Array enemyArray= new Array();
	// Needs player to be set, since each enemy's team is compared with the player's team.
	foreach(Car enemy in otherCars)if(enemy.teamName != player.teamName)
		enemyArray.push(enemy);
	return enemyArray;
}
public int getTotalEnemiesStillRacing(){
	int enemiesStillRacing= 0;
	// A rankWon of 0 means the car has not yet finished.
	foreach(Car enemy in otherCars)if(enemy.rankWon == 0) enemiesStillRacing++;
	print("enemiesStillRacing="+enemiesStillRacing);
	return enemiesStillRacing;
}
public void Start () {
	print("isPlayLevel="+isPlayLevel);
	// Start runs after every Awake, so isPlayLevel has already been decided from the scene index.
	if(isPlayLevel) StartGame();
}
public void StartGame(){
	print("Game:StartGame()");
	// Gathered once, so objects tagged "penetrable" that spawn later are not included.
	penetrableObjects= GameObject.FindGameObjectsWithTag("penetrable");
	
	if(generateMarkers && paths.points.length != 0) createMarkers();
	showChildren(screen_finish, false);
	showChildren(screen_title, true);
	showChildren(screen_bg, true);
	showChildren(screen_Continue, true);
	
	//SINGLE PLAYER (part 1/2)
	if(dbNetOff || GameObject.Find("dbcarpos")){
		dbNetOff= true;
		paths = new Paths();
		player= (Car)Instantiate(dbCar, GameObject.Find("dbcarpos").transform.position, Quaternion.identity);
		player.isPlayer = true;
		player.init();
		player.initPos();
		print("player.initPos()");
		cam.target= player.rigidbody;
		if(multiplayerMode == "race")StartRace();
		else StartBattle();
	}
	// The squad mode spawns three player-flagged copies of dbCar and starts a race; only the first
	// becomes player and is followed by the camera.
	if(singleplayerMode == "squad") {
		player= (Car)Instantiate(dbCar, new Vector3(0,0,0),Quaternion.identity);
		player.isPlayer = true;
		player.initPos();
		cam.target= player.rigidbody;
		//2nd car
		Car car1= (Car)Instantiate(dbCar, new Vector3(0,0,0),Quaternion.identity);
		car1.isPlayer = true;
		car1.initPos();
		// The side offsets use this Game object's right axis and not the cars' own axes, so the
		// spread depends on how this object is rotated.
		car1.transform.position= car1.transform.position + transform.right*8;
		//car2
		Car car2= (Car)Instantiate(dbCar, new Vector3(0,0,0),Quaternion.identity);
		car2.isPlayer = true;
		car2.initPos();
		car2.transform.position= car2.transform.position + -transform.right*8;
		StartRace();
	}
}

public void createMarkers(){
	int i;
	Point curPnt;
	//Place wide markers
	for(i= 0; i < paths.points.length-20; i+= 20){
		curPnt= paths.points[i] as Point;
		GameObject curMarker= null;
		curMarker= (GameObject)Instantiate(trkMarker, curPnt.position, curPnt.rotation);
		curMarker.transform.position= curMarker.transform.position + curMarker.transform.right * 40;
		curMarker= (GameObject)Instantiate(trkMarker, curPnt.position, curPnt.rotation);
		curMarker.transform.position= curMarker.transform.position - curMarker.transform.right * 40;
	}
	//Place random obstacles
	
	if(trkObstacle)
	for(i= 0; i < paths.points.length-20; i+= 20){
		curPnt= paths.points[i] as Point;
		GameObject curObs= null;
		curObs= (GameObject)Instantiate(trkObstacle, curPnt.position, Quaternion.identity);
		// Random.value * 2 - 2 gives a sideways shift between -2 and 0 units; the obstacle is then
		// raised 1 unit, given a random yaw and rolled 90 degrees onto its side.
		curObs.transform.position= curObs.transform.position + curObs.transform.right * (Random.value * 2 - 2);
		Vector3 obsPos= curObs.transform.position;
		obsPos.y+= 1;
		curObs.transform.position= obsPos;
		Vector3 obsRot= curObs.transform.eulerAngles;
		obsRot.y= Random.Range(0, 360);
		curObs.transform.eulerAngles= obsRot;
		obsRot= curObs.transform.eulerAngles;
		obsRot.z= 90;
		curObs.transform.eulerAngles= obsRot;
	}
	
	//Place Finish Box
	float origFinishY= finishBox.transform.position.y;
	Point p= paths.points[paths.points.length-1] as Point;
	finishBox.transform.position= p.position;
	finishBox.transform.rotation= p.rotation;
	Vector3 finishPos= finishBox.transform.position;
	finishPos.y= origFinishY;
	finishBox.transform.position= finishPos;
}
/// <summary>
/// Needs StatsRedTeam and StatsBlueTeam under the camera, each with TextMesh children named Kills
/// and Flags; the player then gets the message to refresh its own stats.
/// </summary>
public void updateTeamStats(){
	(cam.tf.FindChild("StatsRedTeam").transform.FindChild("Kills").gameObject.GetComponent<TextMesh>()).text= "Kills: "+teamRedKills;
	(cam.tf.FindChild("StatsRedTeam").transform.FindChild("Flags").gameObject.GetComponent<TextMesh>()).text= "Flags: "+teamRedFlags;
	(cam.tf.FindChild("StatsBlueTeam").transform.FindChild("Kills").gameObject.GetComponent<TextMesh>()).text= "Kills: "+teamBlueKills;
	(cam.tf.FindChild("StatsBlueTeam").transform.FindChild("Flags").gameObject.GetComponent<TextMesh>()).text= "Flags: "+teamBlueFlags;
	if(player!= null) player.gameObject.SendMessage("updateTeamStats");
}
public void StartBattle(){
	print("StartBattle()");
	// The clock and time budget are reset before the mode guard, so a repeated call still restarts
	// the timer and then aborts.
	startTime= Time.time;
	beganTimeLeft= totalTime;
	if(cam.arrowPointer) cam.arrowPointer.SetActive(true);
	if(mode=="battle"){
		print("WARNING: startBattle() called while battle is current mode!  ABORTing");
		return;
	}
	
	// The logo object is only deactivated here and is never destroyed.
	if(cam.tf.FindChild("logo_quadaria")) cam.tf.FindChild("logo_quadaria").gameObject.active = false;
	
	StartCoroutine(setMode("battle"));
	
}
public void resetBattle(){
	if(mode == "resetBattle"){
		print("WARNING:resetRound() called while round is already current mode!  ABORTing");
		return;
	}
	StartCoroutine(setMode("resetBattle"));
}
public void beginNextBattle(){
	// Clears the last result, unfreezes the player and hides the results text before the new round
	// starts.
	winningTeam= null;
	player.stopFreezeMode();
	showChildren(txt_staticInfo.gameObject, false);
	print("NEXT ROUND!!! beginNextBattle() ");
	// This runs from inside the "resetBattle" mode, so resetRound's guard against "battle" passes
	// and it switches back to battle.
	resetRound();
	// resetRound has already dropped both flags with false; in CTF they are dropped again here
	// with true.
	if(arenaMode == "ctf"){
		(GameObject.Find("flag-blue").GetComponent<Flag>()).drop(true);
		(GameObject.Find("flag-red").GetComponent<Flag>()).drop(true);
	}
	player.gameObject.SendMessage("resetBattleStats");
	player.gameObject.SendMessage("resetClock");
}
public void resetRound(){
	print("resetRound");
	// Guards against restarting a battle that is already running.
	if(mode == "battle"){
		print("WARNING:resetRound() called while round is already current mode!  ABORTing");
		return;
	}
	if(arenaMode == "ctf"){
		(GameObject.Find("flag-blue").GetComponent<Flag>()).drop(false);
		(GameObject.Find("flag-red").GetComponent<Flag>()).drop(false);
	}
	StartCoroutine(setMode("battle"));
}
public void StartRace(){
	winningTeam= null;
	if(mode== "race"){
		print("WARNING:StartRace() called while race is already current mode!  ABORTing");
		return;
	}
	// setMode runs synchronously until its first yield, and the race case never yields, so the HUD
	// is already in race state when startTime is set.
	StartCoroutine(setMode("race"));
	startTime= Time.time;
}
public void showStaticTxt(string txt){
	txt_staticInfo.text= txt;
	// An empty string hides the text object; any other text shows it.
	if(txt == string.Empty) showChildren(txt_staticInfo.gameObject, false);
	else showChildren(txt_staticInfo.gameObject, true);
}
public void updateRankTxt(){
	// Rank text is blank with no player and during the countdown.
	if(player== null || mode== "countdown") txt_rank.text= string.Empty;
	else{
		// The rank starts at 1 plus rankCount, and each unfinished enemy ahead adds one: ahead
		// means a higher lap, or the same lap with a higher path index, or the same path index and
		// in front of the player (positive local z).
		int curRank= 1+rankCount;
		foreach(Car enemy in getEnemies()){
			if(!enemy) continue;//hack: manually removed from list, but entry still exists in list (causes null ref exception)
			if(enemy.rankWon > 0) continue;//already crossed finish line
			if(enemy.pCurLap > player.pCurLap) {curRank++;}
			else if(enemy.pCurLap == player.pCurLap)
				 if(enemy.pCurPathNum > player.pCurPathNum){curRank++;}
			else if(enemy.pCurPathNum == player.pCurPathNum){
				Vector3 enemyPos= player.transform.InverseTransformPoint(enemy.transform.position);
				if(enemyPos.z> 0) curRank++;
			}
		}
		// Once the player has finished, the stored finishing rank replaces the live estimate; for
		// example, a rankCount of 1 with one enemy ahead shows "3rd", and ranks above 3 take "th".
		if(player.rankWon > 0) curRank= player.rankWon;
		switch(curRank){
			case 1: txt_rank.text= "1st";break;
			case 2: txt_rank.text= "2nd";break;
			case 3: txt_rank.text= "3rd";break;
			default: txt_rank.text= curRank+"th";break;
		}
	}
}
public void showChildren(GameObject obj, bool @bool){
	// A null object is ignored. Only the object's own renderer and collider are toggled, plus the
	// renderers of its children and grandchildren, so deeper descendants keep their state.
	if(obj == null) return;
	if(obj.renderer) obj.renderer.enabled= @bool;
	if(obj.collider) obj.collider.enabled= @bool;
	for(int i= 0; i < obj.transform.GetChildCount(); i++){
		Transform child= obj.transform.GetChild(i);
		child.renderer.enabled= @bool;
		for(int j= 0; j < child.transform.GetChildCount(); j++){
			Transform child2= child.transform.GetChild(j);
			child2.renderer.enabled= @bool;
		}
	}
}
public void flagCaptured(Car winCar){
	// The mode switches first, so the 1.5-second wait inside setMode starts before the winning
	// car's flag is dropped.
	StartCoroutine(setMode("flagCaptured"));
	if(winCar != null && winCar.flagAttached != null){
		winCar.flagAttached.drop(true);
		winCar.flagAttached= null;
	}
	if(winCar != null) print(winCar.nameID+" g.flagCaptured!!!");
}
public void dropAllFlags(){
	// Each flag is dropped with true and detached, for the local player first and then for every
	// enemy that carries one.
	if(player != null && player.flagAttached){
		player.flagAttached.drop(true);
		player.flagAttached= null;
	}
	foreach(Car enemy in getEnemies())if(enemy.flagAttached){
		enemy.flagAttached.drop(true);
		enemy.flagAttached= null;
	}
}
public IEnumerator setMode(string newMode){
	// Mode, pause and gameActive change before the null-player check, so even an aborted call
	// leaves the new mode set with the game inactive; only "battle" and "race" set gameActive back
	// to true.
	mode = newMode;
	paused= false;
	gameActive = false;
	print("<<<<<<<<<<<<<<<<<<<<<< NEW MODE: "+mode+" >>>>>>>>>>>>>>>>>>>>>>>");
	if(player== null){
		print("g.setMode() WARNING: g.player is NULL! (ABORT)");
		yield break;
	}
	// In multiplayer, the player object is told about every mode change.
	if(!string.IsNullOrEmpty(multiplayerMode))player.gameObject.SendMessage("updateMode",mode);
	switch(mode){
		case "pan":
			Screen.showCursor= true;
			if(cam.tf.Find("MGlogo") && sponsor != "agame.com") cam.transform.Find("MGlogo").gameObject.active = false;
			// Pan mode plays the ambient clip through the music source.
			src_music.clip = snd_ambient;
			src_music.Play();
			src_music.loop = loopMusic;
			showChildren(speedometer, false);
			showChildren(screen_Continue, true);
			break;
		case "countdown":
			Screen.showCursor= true;
			if(cam.transform.Find("MGlogo")) cam.transform.Find("MGlogo").gameObject.active=false;
			break;
		case "battle":
			gameActive= true;
			Screen.showCursor= false;
			if(cam.transform.Find("MGlogo")) cam.transform.Find("MGlogo").gameObject.active = false;
			if(screen_title) showChildren(screen_title, false);
			if(screen_bg) showChildren(screen_bg, false);
			if(cam.tf.FindChild("StatsRedTeam")){
				showChildren(cam.tf.FindChild("StatsRedTeam").gameObject, true);
				showChildren(cam.tf.FindChild("StatsBlueTeam").gameObject, true);
			}
			if(src_music) src_music.Play();
			player.timeOfLastActivity= Time.time;
			break;
		case "race":
			rankCount= 0;
			gameActive = true;
			Screen.showCursor= false;
			showChildren(speedometer, true);
			if(clockTxt) showChildren(clockTxt.gameObject, true);
			if(txt_rank) showChildren(txt_rank.gameObject, true);
			if(cam.transform.Find("MGlogo")) cam.transform.Find("MGlogo").gameObject.active = false;
			if(screen_title) showChildren(screen_title, false);
			if(screen_bg) showChildren(screen_bg, false);
			cam.healthBar.SetActive(true);
			if(cam.arrowPointer) cam.arrowPointer.active= true;
			if(cam.tf.FindChild("StatsRedTeam")){
				showChildren(cam.tf.FindChild("StatsRedTeam").gameObject, false);
				showChildren(cam.tf.FindChild("StatsBlueTeam").gameObject, false);
			}
			if(snd_music) {
				src_music.clip = snd_music;
				src_music.volume= musicVol;
				src_music.loop = loopMusic;
				src_music.Play();
			}
			player.timeOfLastActivity= Time.time;
			break;
		case "flagCaptured":
			// After the 1.5-second freeze, nextRound is sent only if nothing changed the mode
			// during the wait.
			yield return new WaitForSeconds(1.5f);
			if(mode == "flagCaptured"){
				if(player) player.gameObject.SendMessage("nextRound");
			}else print("After the flagCaptured freezeMode, we are now in:"+mode+" mode, so we abort calling nextRound()");
			break;
		case "resetBattle":
			player.SendMessage("resetGun");
			Screen.showCursor= true;
			Screen.lockCursor= false;
			if(arenaMode == "ctf") dropAllFlags();
			showChildren(screen_bg, true);//cover scene
			showChildren(cam.tf.FindChild("StatsRedTeam").gameObject, false);
			showChildren(cam.tf.FindChild("StatsBlueTeam").gameObject, false);
			
			string msg= string.Empty;
			// Flags decide first and kills break a tie in flags; for example, red 2 flags to blue
			// 1 wins for red whatever the kills, and 1-1 flags with blue 5 kills to red 3 wins for
			// blue.
			if(teamRedFlags > teamBlueFlags) {winningTeam = "red"; msg= "Team RED Wins! (x2 XP)";}
			else if(teamBlueFlags > teamRedFlags) {winningTeam = "blue"; msg= "Team BLUE Wins! (x2 XP)";}
			else if(teamBlueKills > teamRedKills) {winningTeam = "blue"; msg= "BLUE Won most Kills! (x2 XP)";}
			else if(teamRedKills > teamBlueKills) {winningTeam = "red"; msg= "RED Won most Kills! (x2 XP)";}
			else {winningTeam= null; msg= "It's a TIE!";}
			print("DETERMINED WINNING TEAM="+winningTeam);
			// The honor-point and player-list messages go out after winningTeam is set, so their
			// handlers can read the result.
			player.gameObject.SendMessage("addMyHonorPoints");
			player.gameObject.SendMessage("sortThePlayerList");
			resultsMsg= msg;
			player.startFreezeMode();
			if(!string.IsNullOrEmpty(winningTeam)){
				print("winningTeam="+winningTeam);
				print(GameObject.Find("BaseTeam-"+winningTeam));
				print(GameObject.Find("BaseTeam-"+winningTeam).transform.FindChild("Fireworks"));
				print(GameObject.Find("BaseTeam-"+winningTeam).transform.FindChild("Fireworks").GetComponent<FinishBox>());
				GameObject.Find("BaseTeam-"+winningTeam).transform.FindChild("Fireworks").GetComponent<FinishBox>().activate();
			}
			
			// WaitForSeconds uses scaled time, so a pause during this countdown stretches it.
			countdownToNextRound = (int)waitBetweenBattles;
			while(countdownToNextRound>0) {
				yield return new WaitForSeconds(1);
				countdownToNextRound -= 1;
			}
			// The fireworks started above are reset on the same base once the countdown ends.
			if(!string.IsNullOrEmpty(winningTeam)){
				print("winningTeam="+winningTeam);
				print(GameObject.Find("BaseTeam-"+winningTeam));
				print(GameObject.Find("BaseTeam-"+winningTeam).transform.FindChild("Fireworks"));
				print(GameObject.Find("BaseTeam-"+winningTeam).transform.FindChild("Fireworks").GetComponent<FinishBox>());
				GameObject.Find("BaseTeam-"+winningTeam).transform.FindChild("Fireworks").GetComponent<FinishBox>().reset();
			}
			showChildren(cam.tf.FindChild("StatsRedTeam").gameObject, true);
			showChildren(cam.tf.FindChild("StatsBlueTeam").gameObject, true);
			if(cam.transform.Find("MGlogo")) cam.transform.Find("MGlogo").gameObject.active = false;
			player.stopFreezeMode();
			// The results screen is torn down before beginNextBattle starts the next round.
			beginNextBattle();
			break;
		case "finish":
			Screen.showCursor= true;
			// Ends with the player frozen and the countdown finished; no next mode is set here.
			cam.arrowPointer.active= false;
			player.startFreezeMode();
			player.gameObject.SendMessage("rankWon");
			cam.healthBar.SetActive(false);
			countdownToNextRound = (int)waitBetweenBattles;
			while(countdownToNextRound>0) {
				yield return new WaitForSeconds(1);
				countdownToNextRound -= 1;
			}	
			break;
	}
}
public void setPause(bool @bool){
	paused = @bool;
	if(cam.tf.FindChild("txt_paused")){
		TextMesh txt_paused= cam.tf.FindChild("txt_paused").GetComponent<TextMesh>();
		txt_paused.gameObject.active= @bool;
	}
	// Pausing slows time to 0.00001 instead of stopping it; unpausing sets it back to 1.
	if(paused) Time.timeScale= 0.00001f;
	else Time.timeScale= 1;
}
public static string getClockTxt(float secs, bool showMillisecs){
	float rawTime= secs;
	int units= 0;
	// units holds hundredths of a second: 75.456 s gives floor(7545.6) % 100 = 45.
	if(showMillisecs) units= Mathf.FloorToInt(rawTime*100) % 100;
	rawTime = Mathf.Floor(rawTime);
	
	// Continuing 75.456 s: the seconds floor to 75, the minutes are 1.25 which gives "01", the
	// seconds become 15, and the result is "01:15:45", or "01:15" without hundredths.
	float minutes  = rawTime/60;
	rawTime %= 60;
	string minutesTxt= Mathf.FloorToInt(minutes).ToString();
	string secondsTxt  = Mathf.FloorToInt(rawTime).ToString();
	// Values below 10 get a leading zero; 100 or more minutes print with three digits.
	if(minutesTxt.Length < 2) minutesTxt= "0"+minutesTxt;
	if(secondsTxt.Length < 2) secondsTxt= "0"+secondsTxt;
	string returnStr;
	if(!showMillisecs) returnStr= minutesTxt+":"+secondsTxt;
	else{
		string unitsTxt  = Mathf.FloorToInt(units).ToString();
		if(unitsTxt.Length < 2) unitsTxt= "0"+unitsTxt;
		returnStr= minutesTxt+":"+secondsTxt+":"+unitsTxt;
	}
	return returnStr;
}
public void FixedUpdate(){
	// cframe counts physics steps, and elapsedTime is measured from the last startTime set by
	// StartRace or StartBattle.
	cframe++;
	elapsedTime= Time.time - startTime;
	if(mode == "race"){
		if(txt_rank) updateRankTxt();
		if(clockTxt) clockTxt.text= getClockTxt((float)elapsedTime, true);
	}else if(mode == "finish"){
		if(!string.IsNullOrEmpty(multiplayerMode)) return;
		// Single-player finish slides the finish screen up 0.04 per physics step until it reaches
		// y 0.26; the completed screen moves 0.2 per step once the finish screen is above -1.
		if(screen_finish.transform.localPosition.y< 0.26f){
			Vector3 finishPos= screen_finish.transform.localPosition;
			finishPos.y= screen_finish.transform.localPosition.y+0.04f;
			screen_finish.transform.localPosition= finishPos;
			if(screen_finish_completed)
			if(screen_finish.transform.localPosition.y > -1){
				Vector3 completedPos= screen_finish_completed.transform.localPosition;
				completedPos.y= screen_finish_completed.transform.localPosition.y+0.2f;
				screen_finish_completed.transform.localPosition= completedPos;
			}
		}
	}

}
public void Update(){
	// P works only outside multiplayer. The else pairs with the inner if, so P pauses during a
	// race or battle and otherwise unpauses.
	if(string.IsNullOrEmpty(multiplayerMode) && Input.GetKeyDown(KeyCode.P))
	if(!paused && (mode == "race" || mode== "battle")) setPause(true);
	else setPause(false);
	// M switches the whole AudioListener between full volume and silence.
	if(Input.GetKeyDown(KeyCode.M)){
		if(muteLevel == 1) { muteLevel = 0; AudioListener.volume= 1;}
		else { muteLevel = 1; AudioListener.volume= 0;}
	}
}
public static GameObject[] FindGameObjectsWithLayer (int layer) {
	GameObject[] goArray = FindObjectsOfType(typeof(GameObject)) as GameObject[];
	List<GameObject> goList = new List<GameObject>(); 
	for (int i = 0; i < goArray.Length; i++) 
		if (goArray[i].layer == layer) goList.Add(goArray[i]);
	// Returns null and not an empty array when no object is on the layer.
	if (goList.Count == 0) return null;
	return goList.ToArray();
}
public void setLap(int num){
	// Laps beyond totalLaps are ignored; with 3 laps, lap 2 shows "Lap 2 of 3" and lap 3 shows
	// "Final Lap!".
	if(num > totalLaps)return;
	if(num == totalLaps) inform("Final Lap!");
	else inform("Lap "+num+" of "+totalLaps);
}
public IEnumerator inform(string txt, float dur, Color clr){
	// No new messages start once the race has finished.
	if(mode == "finish") yield break;
	lastInformMsg= txt;
	float ySpacing= 0.3f;
	GameObject[] informObjs= GameObject.FindGameObjectsWithTag("informTxt");
	// Every message already on screen moves up 0.3, and the new clone is placed 0.3 below the
	// template, so messages stack upward.
	for(int i=0; i<informObjs.Length; i++){
		Vector3 informPos= informObjs[i].transform.localPosition;
		informPos.y= informObjs[i].transform.localPosition.y+ySpacing;
		informObjs[i].transform.localPosition= informPos;
	}
	TextMesh informTxt = Instantiate(infoTxt,infoTxt.transform.position,infoTxt.transform.rotation) as TextMesh;
	Vector3 txtPos= informTxt.transform.localPosition;
	txtPos.y= informTxt.transform.localPosition.y-ySpacing;
	informTxt.transform.localPosition= txtPos;
	informTxt.transform.parent = infoTxt.transform.parent;
	informTxt.gameObject.active= true;
	Color txtColor= informTxt.renderer.material.color;
	txtColor.a = 100;
	informTxt.renderer.material.color= txtColor;
	informTxt.transform.localScale= new Vector3(0.5f,0.5f,0.5f);
	informTxt.text = txt;
	informTxt.renderer.material.color= clr;
	// The tag lets the next inform call find this clone and push it up.
	informTxt.tag = "informTxt";
	float timeElapsed= 0;

	// Hold phase: each 0.1-second wait adds five times the current frame's deltaTime until the
	// total passes dur, or until the mode becomes "finish".
	while(true){
		timeElapsed += Time.deltaTime *5;
		if(timeElapsed > dur) break;
		if(mode == "finish") break;
		yield return new WaitForSeconds(0.1f);
	}
	// Fade phase: alpha and scale shrink by 10% every 0.02 seconds; from the starting scale
	// magnitude of about 0.866, that takes about 21 steps to reach 0.1.
	while(true) {
		if(mode == "finish") break;
		if(informTxt.renderer.material.color.a > 0){
			Color fadeColor= informTxt.renderer.material.color;
			fadeColor.a= informTxt.renderer.material.color.a*0.9f;
			informTxt.renderer.material.color= fadeColor;
		}
		if(informTxt.transform.localScale.magnitude > 0.1f){
			informTxt.transform.localScale= informTxt.transform.localScale*0.9f;
		}else{break;}
		
		yield return new WaitForSeconds(0.02f);
	}
	// The message is destroyed and lastInformMsg cleared even when "finish" cut the display short.
	Destroy(informTxt.gameObject);

	lastInformMsg= string.Empty;
}
public void inform(string txt, int dur){
	// Shows the message in white through the coroutine overload.
	StartCoroutine(inform(txt, dur, Color.white));
}
public void inform(string txt){
	// Default of a duration of 1 in white.
	StartCoroutine(inform(txt, 1, Color.white));
}
public void informDmg(int dmg, Vector3 pos){
	// Moves the popup 10 units along the camera's forward axis before it is spawned.
	pos+= (cam.tf.forward*10);
	StartCoroutine(informDmgThread(dmg, pos));
}

public IEnumerator informDmgThread(int dmg, Vector3 pos){
	// Without a player, no popup is created.
	if(player==null) yield break;
	string txt = ""+dmg;
	TextMesh informTxt = Instantiate(infoTxt,infoTxt.transform.position,infoTxt.transform.rotation) as TextMesh;
	if(player.type == "infantry")informTxt.transform.position= pos;
	else informTxt.transform.position= pos + Vector3.up*10;
	informTxt.transform.rotation= infoTxt.transform.parent.rotation;
	informTxt.gameObject.active= true;
	Color txtColor= informTxt.renderer.material.color;
	txtColor.a= 100;
	informTxt.renderer.material.color= txtColor;
	informTxt.gameObject.layer= LayerMask.NameToLayer("Default");
	
	// The scale grows with distance so far popups stay readable: 20 units away gives 5 + 10 = 15
	// before worldScaleCoef.
	float sc= 5 + Vector3.Distance(cam.tf.position, informTxt.transform.position) *0.5f;
	sc*= worldScaleCoef;
	// -999999 marks a teammate hit; the popup shows "(TeamMate)" at one fifth scale in the
	// player's team color.
	if(dmg== -999999)
	{
		txt= "(TeamMate)";
		sc*= 0.2f;
		if(player.teamName== "red") informTxt.renderer.material.color= new Color(0.9f, 0.5f, 0.1f);
		else informTxt.renderer.material.color= new Color(0.1f, 0.4f, 0.9f);
	}else{
		// The scale is multiplied by -dmg / 100, so damage passed as -50 halves it, giving 7.5
		// from 15.
		sc*= -dmg*0.01f;
		if(player.teamName== "blue") informTxt.renderer.material.color= new Color(0.6f, 0.5f, 0.1f);
		else informTxt.renderer.material.color= new Color(0.1f, 0.5f, 0.6f);
	}
	informTxt.transform.localScale= new Vector3(sc,sc,sc);

	informTxt.text = txt;
	
	// The text rises by cTime * sc * 0.3 each 0.02-second step while cTime falls from 0.4 by
	// deltaTime, so it slows as it rises and is destroyed once cTime reaches zero.
	float cTime= 0.4f;
	while(true){
		Vector3 txtPos= informTxt.transform.localPosition;
		txtPos.y= informTxt.transform.localPosition.y + cTime*sc*0.3f;
		informTxt.transform.localPosition= txtPos;
		cTime-= Time.deltaTime;
		if(cTime <= 0){
			Destroy(informTxt.gameObject);
			break;
		}
		yield return new WaitForSeconds(0.02f);
	}
}
public static int calcLevel(int xp) {
	// Zero or negative XP is level 0; with a divider of 50, 10000 XP gives sqrt 100 / 50 = level
	// 2.
	return (xp > 0) ? Mathf.FloorToInt(Mathf.Sqrt(xp)/calcLevelDivider) : 0;
}
public static int calcXPNeededForNextLevel(int xp){
	// Counts up one XP at a time until the level changes and returns that total XP, not the amount
	// still needed: from 10000 with a divider of 50, level 3 begins at 22500.
	int level= calcLevel(xp);
	int newLevel= level;
	int newXP= xp;
	while(newLevel == level)
		newLevel= calcLevel(++newXP);
	return newXP;
}
}
