/*
 * Keeps one networked car or on-foot avatar in step across Photon clients and relays game events
 * between them. Awake links it to the scene's Game and to the GameManager, CarManager and ChatVik
 * components on the "Photon" object, sets the car's player or enemy role from photonView
 * ownership, and disables the component when networking is off. OnPhotonInstantiate then copies
 * team, level, avatar and carried-flag state from the owner's custom properties. Local events such
 * as damage, flag grabs and captures, race finishes and entering or leaving vehicles are sent as
 * RPCs, often to the master client, which decides and rebroadcasts. OnPhotonSerializeView ships
 * the driven car's pose and controls, and FixedUpdate eases remote copies toward them.
 */
using UnityEngine;
using System.Collections;

public class NetCar : Photon.MonoBehaviour
{
	/// <summary>
	/// The Car component on this same GameObject, fetched first in Awake; nearly every method here
	/// reads or writes it, so it must exist before anything else runs.
	/// </summary>
	public Car car;
	
	public MTAvatar avatar;
	
	/// <summary>
	/// Pipe-separated avatar description: read from PlayerPrefs for the local player, from the
	/// owner's "avatarConfig" property for remote players, or one of the random presets for bots.
	/// </summary>
	public string avatarConfig=string.Empty;

	/// <summary>
	/// Copy of photonView.viewID taken in Awake; the enter and exit car RPCs send it so the master
	/// can pair this player with a vehicle netID.
	/// </summary>
	public int viewID;

	/// <summary>
	/// netID of the vehicle a remote arena player is in, parsed from the owner's "drivingCarID"
	/// property; only values above 0 are registered with carManager.
	/// </summary>
	public int drivingCarID;
	
	/// <summary>
	/// Cached from Game.isSinglePlayer in Start and recomputed from the room's player count in
	/// startRace; it gates serialization, FixedUpdate and several outgoing RPCs.
	/// </summary>
	public bool isSinglePlayer;

	GameObject photon;
	
	public CarManager carManager;
	
	private ChatVik chat;

	/// <summary>
	/// Latest pose received from the owner in OnPhotonSerializeView; FixedUpdate moves the local
	/// copy toward it rather than setting it directly.
	/// </summary>
	private Vector3 correctPlayerPos = Vector3.zero;
	private Vector3 prevCorrectPlayerPos = Vector3.zero;
	private Quaternion correctPlayerRot = Quaternion.identity;
	private Quaternion prevCorrectPlayerRot = Quaternion.identity;
			
	/// <summary>
	/// Control inputs received from the owner; FixedUpdate copies them onto the remote car every
	/// physics step.
	/// </summary>
	private float correctThrottle=0;
	private float correctSteer=0;

	[HideInInspector]
	public mgGun gun;

	/// <summary>
	/// Aim point received from the owner; this component only stores it.
	/// </summary>
	public Vector3 correctAimPos = Vector3.zero;
	private bool correctTurboActive=false;

	private Game g;
	private GameManager gameManager;
	
	/// <summary>
	/// Time.time of the last accepted flag capture, local or remote; flagWon and RPCflagWon drop
	/// captures that come within 4 seconds of it. It starts at 0.
	/// </summary>
	private float tlfw;

	[HideInInspector]
	public TextMesh nametag;
	
	/// <summary>
	/// The Garage avatar config is read before the net-off check so the garage still gets the local
	/// avatar offline; the Garage then removes the PhotonView and returns before any scene lookups.
	/// </summary>
	private void Awake ()
	{   	
		 avatarConfig=string.Empty;
		car=GetComponent<Car>();
		
		if(Application.loadedLevelName=="Garage"){
			avatarConfig=getLocalAvatarConfig();
		}
				
		// Returning here leaves g, gameManager and carManager null, and the disabled component
		// gets no FixedUpdate calls.
		if(Game.dbNetOff || Game.multiplayerMode==string.Empty){
			enabled=false;
			print("DISABLED NETCAR!");
			return;
		}

		if(Application.loadedLevelName=="Garage"){
			Object.Destroy(this.gameObject.GetComponent("PhotonView"));
			return;
		}
	
		// Precondition: the scene holds a Game object and a GameObject named "Photon" carrying
		// GameManager; photon is dereferenced right away without a null check.
		g=(Game)Object.FindObjectOfType (typeof(Game));
		
		gun=car.gameObject.GetComponentInChildren<mgGun>();

		photon=GameObject.Find ("Photon");
		gameManager=photon.GetComponent("GameManager") as GameManager;
		
		if(!Game.isSinglePlayer){
			
			// Ten network sends per second and five serializations per second, so
			// OnPhotonSerializeView data arrives about every 0.2 seconds and FixedUpdate smooths
			// between updates.
			PhotonNetwork.sendRate=10;
			PhotonNetwork.sendRateOnSerialize=5;
		
			carManager=photon.GetComponent("CarManager") as CarManager;
			chat=photon.GetComponent("ChatVik") as ChatVik;
		
			// Ownership picks the role: the owning client's copy is the player and every other
			// client's copy is an enemy. init() runs only after these flags are set.
			car.isPlayer=photonView.isMine;
			car.isNetEnemy=!photonView.isMine;
			
			car.isEnemy=!photonView.isMine;
			
			car.init();
		}

		// Registered with Game in single and multiplayer alike, so g.getCarNamed can resolve this
		// car by nameID in later RPCs.
		g.addOtherPlayer(car);
		
		if (transform.root.FindChild ("Nametag")!=null){
			nametag=transform.root.FindChild ("Nametag").GetComponent<TextMesh>();
		}
		
		// nameID is the viewID as text, e.g. viewID 1001 gives "1001". The same string keys every
		// car-name RPC argument and the "flagOwner_" room properties.
		gameObject.name+=photonView.viewID;
		car.nameID=string.Empty+photonView.viewID;
		viewID=photonView.viewID;
		
		if (photonView.owner!=null){
			car.nickname=photonView.owner.name;
		
			// The "upgrades" property holds a string that phpLogin.getUpgradesList turns into the
			// list given to assignUpgrades.
			if(Game.upgradesEnabled && photonView.owner.customProperties["upgrades"]!=null){
				car.assignUpgrades(phpLogin.getUpgradesList((string)photonView.owner.customProperties["upgrades"]));
			}
			
		}
	}
	
	void Start(){
		
		isSinglePlayer=Game.isSinglePlayer;
		
		// && binds tighter than ||, so this is (multiplayer and not owned) or a bot. Such cars are
		// tagged Enemy and get a blank nametag, which FixedUpdate fills later. The local player
		// drops its nametag so it is never labelled.
		if(!isSinglePlayer && !photonView.isMine || car.isBot){
			this.gameObject.tag="Enemy";
			
			if(nametag!=null){
				nametag.text=string.Empty;
			}
			if(car.isBot){
				avatarConfig=getRndAvatarConfig();
			}
		} else {
			avatarConfig=getLocalAvatarConfig();
			this.gameObject.tag="Player";
			nametag=null;
		}
	}
	
	void OnPhotonPlayerDisconnected (PhotonPlayer player)
	{
	   
		if(car.isPlayer){
			print (player.ID+" Departed!");
		}
	}
	
	/// <summary>
	/// Rebuilds a remote car's state from its owner's custom properties once Photon instantiates
	/// it. A null gameManager means Awake returned early, so the client leaves the room and goes to
	/// the Splash scene.
	/// </summary>
	void OnPhotonInstantiate ( PhotonMessageInfo info  )
	{
		if(car==null){
			print ("WARNING: OnPhotonInstantiate() car==null !");
			return;
		}
		if(gameManager==null){
			print ("WARNING: gameManager==null .. trying PhotonNetwork.LeaveRoom() and LoadLevel(Splash) ");
			if(PhotonNetwork.room!=null){
				PhotonNetwork.LeaveRoom();
			}
			if(Application.loadedLevelName!="Splash"){
				Application.LoadLevel("Splash");
			}
			return;
		}
		
		// In arena mode, remote cars take their team, enemy status and occupied vehicle from the
		// owner's properties.
		if(Game.multiplayerMode=="arena" && !photonView.isMine){
			string teamNameProp=(string)photonView.owner.customProperties["teamName"];
			car.assignTeam(teamNameProp);

			// assignIsEnemy runs only once the local player exists.
			if(g.player!=null){
				car.assignIsEnemy();
			}
			
			if(photonView.owner.customProperties["drivingCarID"]!=null){
				// int.Parse throws on text that is not a number. enterCar writes the vehicle netID
				// here as a string and exitCar writes "0", so 0 means on foot.
				drivingCarID=int.Parse((string)photonView.owner.customProperties["drivingCarID"]);
				if(drivingCarID>0){
					carManager.insertPlayer(drivingCarID, viewID);
				}
			}
		}
		
		
		// The "honorPoints" string is parsed and used as the car's level; when it is missing the
		// level is 0.
		if(photonView.owner.customProperties["honorPoints"]!=null){			
			int level=int.Parse((string)photonView.owner.customProperties["honorPoints"]);
			car.assignLevel(level);
		} else {
			car.assignLevel(0);
		}
		
		if(photonView.owner.customProperties["login"]!=null){
			car.isAdmin=((string)photonView.owner.customProperties["login"]=="siteadmin");
		}

	
		// Only remote copies take the owner's avatar config here; the local player's is set in
		// Start.
		if(!photonView.isMine){	
			if(photonView.owner.customProperties["avatarConfig"]!=null){
				avatarConfig=(string)photonView.owner.customProperties["avatarConfig"];
			} else {
				avatarConfig=getRndAvatarConfig();
			}
		}
		
		// Restores a flag already being carried when this copy appears. For example, with
		// enemyTeamName "red" and room property flagOwner_red equal to "1001", the object
		// "flag-red" is attached to car "1001".
		if(PhotonNetwork.room.customProperties["flagOwner_"+car.enemyTeamName]!=null
		&& ((string)PhotonNetwork.room.customProperties["flagOwner_"+car.enemyTeamName]).Equals(car.nameID)
		){
			Flag flag=(GameObject.Find("flag-"+car.enemyTeamName).GetComponent<Flag>());
			flag.attachTo(car);
			car.flagAttached=flag;
		}
		
	}

	/// <summary>
	/// An empty stored preference falls back to a random preset.
	/// </summary>
	private string getLocalAvatarConfig(){
		
		if(PlayerPrefs.GetString(MTAvatar.prefName).Length==0){
			print ("GET RANDOM!");
			return getRndAvatarConfig();
		}
    	return PlayerPrefs.GetString(MTAvatar.prefName);
	}

	/// <summary>
	/// With integer arguments Random.Range excludes the upper bound, so it yields 1 to 8 and picks
	/// one of eight presets. Each preset alternates key and value separated by '|', with gender
	/// first.
	/// </summary>
	public static string getRndAvatarConfig(){
		switch(Random.Range (1,9)){
    		case 1:
    			return "male|eyes|male_eyes_blue|face|male_face-2|hair|male_hair-1_blond|pants|male_pants-1_green|shoes|male_shoes-1_black|top|male_top-2_orange";
    		case 2:
    			return "male|eyes|male_eyes_brown|face|male_face-1|hair|male_hair-1_orange|pants|male_pants-2_blue|shoes|male_shoes-1_black|top|male_top-1_blue";
    		case 3:
    			return "male|eyes|male_eyes_green|face|male_face-1|hair|male_hair-2_blond|pants|male_pants-2_purple|shoes|male_shoes-2_red|top|male_top-1_pink";
    		case 4:
    			return "male|eyes|male_eyes_green|face|male_face-2|hair|male_hair-1_blond|pants|male_pants-1_blue|shoes|male_shoes-1_black|top|male_top-2_gray";
    		case 5:
    			return "female|eyes|female_eyes_green|face|female_face-1|hair|female_hair-1_brown|pants|female_pants-1_dark|shoes|female_shoes-1_blue|top|female_top-1_blue";
    		case 6:
    			return "female|eyes|female_eyes_green|face|female_face-2|hair|female_hair-2_cyan|pants|female_pants-2_orange|shoes|female_shoes-2_yellow|top|female_top-2_orange";
    		case 7:
    			return "female|eyes|female_eyes_brown|face|female_face-2|hair|female_hair-1_brown|pants|female_pants-1_green|shoes|female_shoes-1_yellow|top|female_top-1_pink";
    		case 8:
    			return "female|eyes|female_eyes_brown|face|female_face-1|hair|female_hair-1_red|pants|female_pants-2_black|shoes|female_shoes-2_blue|top|female_top-2_green";
    	}
    	return string.Empty;
	}

	/// <summary>
	/// Does nothing when carManager is null, as it is in single player.
	/// </summary>
	public void spawnCarNearMe(){

		if(carManager!=null){
			carManager.spawnCarNearPlayer(g.player);
		}
	}

	/// <summary>
	/// Only the master client writes the "curMode" room property, and the "flagCaptured" mode is
	/// never written.
	/// </summary>
	private void updateMode(string newMode){
		if(PhotonNetwork.isMasterClient){
			
			if(newMode=="flagCaptured"){
				print ("--NEW:isMasterClient:  do not update room props for flagCaptured mode");
				return;
			}
			gameManager.setMyRoomProp("curMode",newMode);
		}
	}

	private void nextRound(){
		print ("nextRound()");
		g.resetRound();
		gameManager.cDisplayPlayers=10;
		
	}

	[RPC]
	void RPCnextRound(){
		print ("RPCnextRound()");
	}

	/// <summary>
	/// Zeroes the Game team counters and this client's copy of the room's kill and flag entries,
	/// then lets Game refresh its team stats display.
	/// </summary>
	private void resetBattleStats(){
		gameManager.sortedPlayerList=null;
		gameManager.resetMyProps();
		
		g.teamBlueKills=0;
		g.teamRedKills=0;
		g.teamBlueFlags=0;
		g.teamRedFlags=0;
		PhotonNetwork.room.customProperties["blueKills"]=0;
		PhotonNetwork.room.customProperties["redKills"]=0;
		PhotonNetwork.room.customProperties["blueFlags"]=0;
		PhotonNetwork.room.customProperties["redFlags"]=0;
		g.updateTeamStats();
		
		
	}
	
	private void resetBattle(){
		print ("NetCar: resetBattle()");
		
		g.resetBattle();
	}
	
	private void resetClock(){
		print ("NetCar: resetClock!");
		
		gameManager.startClock();
	}

	
	/// <summary>
	/// Starts the race locally, then tells the other clients. When a multiplayer room has one
	/// player, isSinglePlayer becomes true and stays true, which also stops serialization and
	/// FixedUpdate syncing for this component afterwards.
	/// </summary>
	private void startRace(){
		
		print ("NetCar: startRace()");
		
		gameManager.startBots();
		
		g.StartRace();
		
		if(!Game.isSinglePlayer){
			if(PhotonNetwork.playerList.Length<=1){
				isSinglePlayer=true;
			} else {
				isSinglePlayer=false;
			}
		}
		
		if(!isSinglePlayer){
			photonView.RPC("RPCstartRace", PhotonTargets.Others);
		}
		
	}

	[RPC]
	void RPCstartRace(){
		print ("RPCstartRace()");
		gameManager.startBots();
		g.StartRace();
	}
	
	
	/// <summary>
	/// Unity's bool test on Car skips a null or destroyed car. The whole room property table is
	/// pushed again, including the updated flagOwner entry.
	/// </summary>
	private void updateFlagOwner(string flagName, Car grabCar){

		if(grabCar){
				print ("updateFlagOwner:"+flagName+":"+grabCar);
				PhotonNetwork.room.customProperties["flagOwner_"+flagName]=grabCar.nameID;
				PhotonNetwork.room.SetCustomProperties(PhotonNetwork.room.customProperties);
		}

	}

	/// <summary>
	/// An empty string never equals a nameID, so OnPhotonInstantiate will not reattach a cleared
	/// flag.
	/// </summary>
	private void removeFlagOwner(string flagName){
		if(Game.isSinglePlayer || PhotonNetwork.isMasterClient){
			print ("removeFlagOwner:"+flagName);
			
			PhotonNetwork.room.customProperties["flagOwner_"+flagName]=string.Empty;
			PhotonNetwork.room.SetCustomProperties(PhotonNetwork.room.customProperties);
		}
	}

		
	/// <summary>
	/// Runs when the local player grabs the enemy flag: it shows the message locally, tells the
	/// others, and records the owner only if this client is the master. Otherwise the master
	/// records it when it handles RPCflagGrab.
	/// </summary>
	private void flagGrab(){
		if(g.mode!="battle"){ return; }
		
		string grabMsg=g.player.nickname+" grabbed "+g.player.enemyTeamName+" flag!";
		
		if(string.Equals(g.mode,"battle")){
			g.inform(grabMsg,1);
		}
		
		
		if(!Game.isSinglePlayer){
			photonView.RPC("RPCflagGrab", PhotonTargets.Others, g.player.nameID, grabMsg);
		}
		
		if(Game.isSinglePlayer || PhotonNetwork.isMasterClient){
			updateFlagOwner(g.player.enemyTeamName, g.player);
		}
		
	}
	
	[RPC]
	void RPCflagGrab(string carName, string msg){
		if(string.Equals(g.mode,"battle")){
			g.inform(msg,1);
		}
		
		Car grabCar=g.getCarNamed(carName);
		
		if(grabCar){
		    Flag flag=(GameObject.Find("flag-"+grabCar.enemyTeamName).GetComponent<Flag>());
		    flag.attachTo(grabCar);
		    grabCar.flagAttached=flag;
		    
		    gameManager.cDisplayPlayers=10;

            if(Game.isSinglePlayer || PhotonNetwork.isMasterClient){
				updateFlagOwner(grabCar.enemyTeamName, grabCar);
			}
		}
	}

	/// <summary>
	/// The coroutine runs on this component, so it stops if this GameObject is deactivated or
	/// destroyed.
	/// </summary>
	public void sortThePlayerList(){
		 StartCoroutine(gameManager.refreshSortThePlayerList());
	}
	
	/**
	 * tell masterClient (called by local player only)
	 */
	
	private void rankWon(){
		
		// In multiplayer the master assigns the rank from the reported time; offline the rank is
		// assigned locally through rankWonBot.
		gameManager.finish();
					
		if(!isSinglePlayer && !Game.dbNetOff){
			photonView.RPC("RPCrankWon", PhotonTargets.MasterClient, g.player.nameID, g.elapsedTime);
		} else {
			
			// bypass MasterClient
			rankWonBot(g.player.nameID);
		}
		
	}
	
	/// <summary>
	/// Increments the static Game.rankCount and turns it into an ordinal: 1, 2 and 3 become "1st",
	/// "2nd" and "3rd", and any other value n becomes n+"th", e.g. 5 gives "5th".
	/// </summary>
	private void rankWonBot(string rankWonCarName){
		Game.rankCount++;
		
		Car player=g.getCarNamed(rankWonCarName);
		
		player.rankWon=Game.rankCount;
		player.rankWonElapsedTime=g.elapsedTime;
	 	
        string place=string.Empty;
        switch (Game.rankCount) {
            case 1:
                place="1st";
                break;
            case 2:
                place="2nd";
                break;
            case 3:
                place="3rd";
                break;
            default:
                place=Game.rankCount+"th";
                break;
        }   
        
        string rankMsg=player.nickname+" finished "+place+" place!";
           
        g.inform(rankMsg,4);
        
        sortThePlayerList();
		}

	
	[RPC]
	void RPCrankWon(string rankWonCarName, double elapsedTime){
		print ("MasterClient=> RPCrankWon: "+rankWonCarName+" ... elapsedTime:"+elapsedTime);
			
			// masterClient must accept winning ranks that are no greater than 3 seconds off
			// if rank is greater than 3 seconds, adjust it for masterClient:
			if(elapsedTime<g.elapsedTime){
				print ("MasterClient=> RPCrankWon: time discrepancy="+(g.elapsedTime-elapsedTime));
				if(g.elapsedTime-elapsedTime>3){
					// limit the winner's time to discrepancy of less than 3
					elapsedTime=g.elapsedTime;
				}
				
			}
			
			if(gameManager.prevRankTime<=elapsedTime){
			  print ("RPCrankWon=> WARNING: prevRankTime<elapsedTime for this player! (ADJUSTING) "+rankWonCarName);
			  elapsedTime=gameManager.prevRankTime-0.1;
			}
			
			
			
			Game.rankCount++;
			
			// Sent to All, so the master also applies the rank through RPCrankWonInform.
			photonView.RPC("RPCrankWonInform", PhotonTargets.All, rankWonCarName, Game.rankCount, elapsedTime);
			
			print ("XXXX CALL:RPCrankWonInform: "+rankWonCarName+":"+Game.rankCount+":"+elapsedTime);

	}
	
	[RPC]
	void RPCrankWonInform(string rankWonCarName, int rankNum, double elapsedTime){
		
		if(rankNum>Game.rankCount){
			Game.rankCount=rankNum;
		}
		
		Car player=g.getCarNamed(rankWonCarName);
		
		player.rankWon=rankNum;
		player.rankWonElapsedTime=elapsedTime;
		
		print ("---RPCrankWonInform-----------");                       
        print ("rankWonCarName:"+rankWonCarName);  
        print ("rankWon:"+player.rankWon);
        print ("rankWonElapsedTime:"+player.rankWonElapsedTime);
	
			if(g.player!=null && player==g.player){
                gameManager.setMyCustomProp("rankWonElapsedTime",string.Empty+elapsedTime);
				gameManager.setMyCustomProp("rankWon",string.Empty+rankNum);
				gameManager.addMyHonorPoints();
				print ("-- ADDED HONOR POINTS --");
				
				print ("TODO: update the player's clock display to the now adjusted, authoritated elapsed time");
            } else {
				string place=string.Empty;
                switch (rankNum) {
                    case 1:
                        place="1st";
                        break;
                    case 2:
                        place="2nd";
                        break;
                    case 3:
                        place="3rd";
                        break;
                    default:
                        place=rankNum+"th";
                        break;
                }   
                    
                string rankMsg=player.nickname+" finished "+place+" place!";
                   
                g.inform(rankMsg,4);
			}

        
		sortThePlayerList();
		
	}

	public void addMyHonorPoints(){
		gameManager.addMyHonorPoints();
	}
	
	/// <summary>
	/// Runs when the local player captures a flag. With tlfw 100.0, a call at 102.5 is ignored.
	/// tlfw is updated before the mode check, so a call outside battle mode still starts a new 4
	/// second window.
	/// </summary>
	private void flagWon(){
		print ("flagWon");

		float tdif=Time.time-tlfw;
		if(tdif<4){
			print ("!!!!!!!!!!!!!!   CHEATER   !!!!!!!!!!!!!!!!!!!");
			return;
		}

		tlfw=Time.time;
		
		if(!string.Equals(g.mode,"battle")){ return; }
		
		Car player=g.player;
		
		player.flagsWon++;
		
		string winnerMsg=player.nickname+" captured the flag! +1 "+player.teamName+" Team!";
		
		// The others are told before the local totals change; RPCflagWon applies the same team
		// flag increment on each of them.
		photonView.RPC("RPCflagWon", PhotonTargets.Others, g.player.nameID, winnerMsg);
		
		g.inform(winnerMsg,5);
		
		g.winningTeam=player.teamName;
		
		g.flagCaptured(player);

		if(g.winningTeam=="red"){ g.teamRedFlags++; }
		else if(g.winningTeam=="blue"){ g.teamBlueFlags++; }
		g.updateTeamStats();
		
		gameManager.setMyCustomProp("flagsWon",string.Empty+g.player.flagsWon);
		
		// XP is floor(flagWinBonusCoef*(enemies+1)*0.6), halved with integer division when there
		// are no enemies. If the coefficient were 100, three enemies give 240 and no enemies give
		// 60 and then 30.
		int xpEarned=Mathf.FloorToInt(Game.flagWinBonusCoef*(g.getTeamEnemies().length+1)*0.6f);
		if(g.getTeamEnemies().length==0){
			xpEarned=Mathf.FloorToInt(xpEarned/2);
		}
		g.player.xpEarned+=xpEarned;
		gameManager.informKillTexture(Mathf.FloorToInt(xpEarned*Game.xpCoef),"Flag");
		
		// Clears the damage counter that feeds the capture assist bonus in RPCflagWon.
		g.player.damageICausedSinceCapture=0;
	}

	[RPC]
	void RPCflagWon(string winningCarName, string msg){
		
		if(tlfw!=0){
			float tdif=Time.time-tlfw;
			if(tdif<4){
				print ("This might be a CHEATER! (IGNORING)");
				return;
			}
		}
		tlfw=Time.time;
		
		Car winCar=g.getCarNamed(winningCarName);
	
		if(g.player!=null && winCar==g.player){
			print ("WARNING: receiving RPCflagWon, but i am the winner!  ABORTing");
			return;
		}
		if(winCar.flagAttached){
			winCar.flagAttached.attachTo(GameObject.Find("BaseTeam-"+winCar.teamName));
			winCar.flagAttached=null;
		}

		g.inform(msg,5);
		
		g.winningTeam=winCar.teamName;
		g.flagCaptured(winCar);
		
		// Teammates of the capturer earn 25% of the damage they caused since the last capture,
		// capped at floor(flagWinBonusCoef*(enemies+1)*0.5). For example, 200 damage gives 50 XP.
		// Amounts under 10 are not awarded. doDamage adds -dmg to this counter.
		if(g.player!=null && g.winningTeam==g.player.teamName){
			// this player is eligible for the assist bonus
			int captureAssistXP=Mathf.FloorToInt(g.player.damageICausedSinceCapture*0.25f);
			
			print ("--->g.player.damageICausedSinceCapture="+g.player.damageICausedSinceCapture);
			print ("--->xpShareFlagBonus>>>captureAssistXP="+captureAssistXP);
			int maxXP=Mathf.FloorToInt(Game.flagWinBonusCoef*(g.getTeamEnemies().length+1)*0.5f);
			if(captureAssistXP>maxXP){
				print("--->captureAssistXP is bigger than half the winner's earning.  Clamping to:"+maxXP);
				captureAssistXP=maxXP;
			}
			
			if(captureAssistXP>=10){
				g.player.xpEarned+=captureAssistXP;
				gameManager.informKillTexture(Mathf.FloorToInt(captureAssistXP*Game.xpCoef),"Flag");
			}
		}
		
		if(g.player!=null){
			g.player.damageICausedSinceCapture=0;
		}

		if(g.winningTeam=="red"){ g.teamRedFlags++; }
		else if(g.winningTeam=="blue"){ g.teamBlueFlags++; }
		g.updateTeamStats();

	}
	
	
	
	/// <summary>
	/// Sends only the shooter's nameID and aim point; receivers draw it through RPCshowFireAim.
	/// </summary>
	public void showFireAim(Vector3 _aimPos){
		
		if(isSinglePlayer || Game.dbNetOff){ return; }
		
		photonView.RPC("RPCshowFireAim",PhotonTargets.Others,g.player.nameID,_aimPos);
		
	}
	
	[RPC]
    void RPCshowFireAim(string carFiring_Name, Vector3 _aimPos){

    	Car carFiring=g.getCarNamed(carFiring_Name);
    	if(!carFiring){ return; }
    	
    	float distToCam=carFiring.distToCam;
    	
    	float viewCoefficient=0;

    	if(g.player!=null){
			Vector3 thisPlayerAimDir=(carFiring.aimPos-carFiring.tf.position).normalized;
			Vector3 distanceToCarDir=(g.player.tf.position-carFiring.tf.position).normalized;	
			viewCoefficient=Vector3.Dot(thisPlayerAimDir, distanceToCarDir);
		
			if(carFiring.teamName==g.player.teamName){
				distToCam*=2;
			}
		}

    	if(distToCam<4000){
    		if(distToCam>250){
			
				if(viewCoefficient<0.2 && Time.time-carFiring.timeOfLastShowFire < distToCam*0.01f){ return; }
				
				if(viewCoefficient<0.6){
					if(Time.time-carFiring.timeOfLastShowFire < distToCam*0.001f){ return; }
				} else {
					if(Time.time-carFiring.timeOfLastShowFire < distToCam*0.0005f){ return; }
				}
				
    		} else {
    			// the car that is firing is very close to camera, and WILL see this even if it is not looking directly at it
    		}
			
			carFiring.showFireAim(_aimPos);
    	} else {
    		// this player will not see the car that is firing, will disregard it
    	}
    }
    
    /// <summary>
    /// Only the master pushes the Game team counters into the room properties.
    /// </summary>
    private void updateTeamStats(){
		
		if(PhotonNetwork.isMasterClient){
			PhotonNetwork.room.customProperties["blueKills"]=g.teamBlueKills;
			PhotonNetwork.room.customProperties["redKills"]=g.teamRedKills;
			PhotonNetwork.room.customProperties["blueFlags"]=g.teamBlueFlags;
			PhotonNetwork.room.customProperties["redFlags"]=g.teamRedFlags;
			PhotonNetwork.room.SetCustomProperties(PhotonNetwork.room.customProperties);
		}

	}
    
    /// <summary>
    /// A fixed 50 XP; the displayed amount is scaled by Game.xpCoef.
    /// </summary>
    private void valentineKill(){
    	int xpEarned=50;
    	g.player.xpEarned+=xpEarned;
    	gameManager.informKillTexture(Mathf.FloorToInt(xpEarned*Game.xpCoef),"Valentine");
    }

    private void bugKill(){
    	int xpEarned=100;
    	g.player.xpEarned+=xpEarned;
    	gameManager.informKillTexture(Mathf.FloorToInt(xpEarned*Game.xpCoef),"Kill");
    }

    /// <summary>
    /// Receivers put the car's nickname in front of msg and treat the car as destroyed.
    /// </summary>
    private void netSelfDestruct(string msg){
    	if(g.player!=null){
			photonView.RPC("RPCselfDestruct", PhotonTargets.Others, g.player.nameID, msg);
    	}
    }
    
    [RPC]
    void RPCselfDestruct(string carName, string msg){
  
    	Car target=g.getCarNamed(carName);
    	if(target==null){ return; }
    	
  		msg=target.nickname+" "+msg;
		if(g.mode=="battle" || g.mode=="race"){
    		g.inform(msg,1);
		}
    	
    	// give the player the level of the car that was killed: xpEarnedForDeath
    	if(g.player!=null && target.damageICaused>0){
    		
			int xpEarned=target.xpEarnedForDeath+target.curLevel*5;
			
			print ("RPCselfDestruct=====>You caused damage:"+target.damageICaused);
			int assistXPbonus=Mathf.FloorToInt(xpEarned*target.damageICaused*0.003f);
			print ("RPCselfDestruct======> assistXPbonus="+assistXPbonus);
			if(assistXPbonus>xpEarned){
				assistXPbonus=xpEarned;
				print ("RPCselfDestruct======> assistXPbonus is GREATER than max .. RESET TO: "+assistXPbonus);
			}
			xpEarned=assistXPbonus;
			target.damageICaused=0;
			
			if(xpEarned<10){
				
				print ("RPCselfDestruct======> You did not do enough damage to earn assist XP");
    			return;
    		}
			
    		g.player.xpEarned+=xpEarned;
    		gameManager.informKillTexture(Mathf.FloorToInt(xpEarned*Game.xpCoef),"Assist");
    	}
    	target.updateHealth(0);
    }
    
    /// <summary>
    /// Unpacks an ArrayList holding the enemy Car at index 1 and the float damage at index 2.
    /// </summary>
    public void doDamageParams(System.Collections.ArrayList p){
		
		Car enemy=(Car)p[1];
		float dmg=(float)p[2];
		
		doDamage(enemy,dmg);
	}
    
    /// <summary>
    /// The assist counters take -dmg before the armor scaling and before the self-hit check. For
    /// example, dmg -20 with armorCoef 0.5 adds 20 to the counters and sends -10. In multiplayer
    /// the RPC goes to All, and the target's owner applies it.
    /// </summary>
    public void doDamage(Car enemy, float dmg){

    	enemy.damageICaused+=-dmg;
    	g.player.damageICausedSinceCapture+=-dmg;

		// arm the car
		dmg*=enemy.armorCoef;
		
		
    	if(g.player.nameID==enemy.nameID){
    		print ("hitting SELF .. ABORT!");
    		return;
    	}

    	if(!isSinglePlayer && !Game.dbNetOff){

			 photonView.RPC("RPCdoDamage",PhotonTargets.All,g.player.nameID,enemy.nameID,dmg,enemy.health);
			
		} else {
		
			Car target=g.getCarNamed(enemy.nameID);
			target.addHealth(dmg);
		}
    }
    
    [RPC]
	void RPCdoDamage(string carName1, string carName2, float dmg, float newCar2health, PhotonMessageInfo info){
		
		if(carName1==carName2){
			print ("WARNING!  DAMAGE TO SELF!! RPCdoDamage:"+carName1+":"+carName2+":"+dmg+":"+info.sender);
		}
		
		Car car1=g.getCarNamed(carName1);
		Car car2=g.getCarNamed(carName2);
		
		if(!car1 || !car2){
			Debug.Log("Warning:  a car is missing! -> "+car1+":"+car2);
			return;
		}
		
		if(!car2.isActive){ return; }
		
		
		if(g.player!=null && car2==g.player && g.player.isActive){
			
			g.player.addHealth(dmg);
			
			if(((GameObject)g.player.gameObject).GetComponent<bmStatus>()!=null){
				((GameObject)g.player.gameObject).GetComponent<bmStatus>().hitSound();
			}
			
			float playerHealth=g.player.health;
			if(g.player.drivingCar){
				playerHealth=g.player.drivingCar.health;
			}
			
			photonView.RPC("RPCnewHealth",PhotonTargets.All,g.player.nameID,playerHealth);
			
			if(playerHealth<=0){
				photonView.RPC("RPCnewKill", PhotonTargets.All, car1.nameID, car2.nameID);
				// The owner counts its own death for the enemy team here. Other clients count it
				// in RPCnewHealth, which skips the local player, so each client counts the death
				// once.
				if(g.player.teamName!=string.Empty){
					if(g.player.teamName=="red"){
						g.teamBlueKills++;
					} else if(g.player.teamName=="blue"){
						g.teamRedKills++;
					}
					g.updateTeamStats();
				}
			}
		} else if(car2.isBot && car2.isActive && PhotonNetwork.isMasterClient){
			car2.addHealth(dmg);
			photonView.RPC("RPCnewHealth",PhotonTargets.All,car2.nameID,car2.health);
			if(car2.health<=0){
				photonView.RPC("RPCnewKill", PhotonTargets.All, car1.nameID, car2.nameID);
			}
			
		} 

	}
	
	[RPC]
	void RPCnewKill(string carNameKiller, string carNameKilled){
		Car killerCar=g.getCarNamed(carNameKiller);
    	Car killedCar=g.getCarNamed(carNameKilled);
    	
    	if(!killerCar){
			Debug.Log("RPCnewKill:Warning:  a car is missing! -> "+killerCar);
			return;
		}
    	
    	killerCar.killsWon++;
    	if(!killedCar){ return; }
    	
    	int xpEarned=10; 

    	
    	if(g.player!=null && killerCar.teamName==g.player.teamName){
    		gameManager.setMyCustomProp("killsWon",string.Empty+g.player.killsWon);
    		
    		// Example with upgrades: xpEarnedForDeath 50 plus level 3 times 5 gives 65; a player
    		// two levels higher gives 63; a victim with 2 kills adds 200 for 263. At 40 seconds
    		// since the victim last died that becomes 105, and the floor is 10.
    		xpEarned=killedCar.xpEarnedForDeath;
    		// add income value of the player who got killed
    		
    		if(Game.upgradesEnabled){
    		
	    		// add the upgrade value of the car
	    		xpEarned+=killedCar.curLevel*5;
	    		// add or subtract any advantage of level between the killer and the victim
	    		
	    		int compareLevel=g.player.curLevel-killedCar.curLevel;
	    		// consider level here:
	    		if(compareLevel>0){
	    			xpEarned-=compareLevel;
	    		} else if(compareLevel<0){
	    			xpEarned+=-compareLevel*10;
	    		}
    		
    		}
			
			int xpKillStreakBonus=Mathf.Clamp(killedCar.killsWon*100,0,1000);
			
			
			xpEarned+=xpKillStreakBonus;
			
			// assist flag bonus
			if(Game.arenaMode=="ctf"){
				// When the enemy-team flagger returned by getTeamFlagger is someone else, kills
				// within 2000 units of it add floor((2000-dist)*0.2) plus floor(1.5 times the XP
				// so far). At distance 500 the first part is 300.
				Car otherPlayerFlagger=g.getTeamFlagger(g.player.enemyTeamName);
				
				if(otherPlayerFlagger!=null && otherPlayerFlagger!=g.player){
					
					float dist=Vector3.Distance(killedCar.tf.position,otherPlayerFlagger.tf.position);
					
					if(dist<2000){
						
						int flagAssistBonus=Mathf.FloorToInt((2000-dist)*0.2f);
		
						flagAssistBonus+=Mathf.FloorToInt(xpEarned*1.5f);

						if(killerCar==g.player){
							g.inform("You earned Assist Bonus: +"+flagAssistBonus+"XP");
						}
						
						xpEarned+=flagAssistBonus;
						
					}
				
				} else {
					
				}
			}
			
			// this effects the local player .. definitely reset here:
			if(xpEarned>0 && killedCar.secsSinceKilled<100){
				xpEarned=(int)(xpEarned*(killedCar.secsSinceKilled*0.01));
			}

			if(killedCar.drivingCar!=null){
				// this one really doesnt matter
				killedCar.drivingCar.secsSinceKilled=0;
			}
			
			killedCar.secsSinceKilled=0; // this one is the important, and really recent
			
			if(xpEarned<10){ xpEarned=10; } // everybody deserves a minimum 
			
			if(killedCar.killedHoldingFlag){
				xpEarned+=Game.xpEarnedForKillingFlagHolder;
			}

			// Teammates who are not the killer get the same damage-share rule as RPCselfDestruct,
			// and nothing under 10.
			if(killerCar!=g.player){
				int assistXP=Mathf.FloorToInt(xpEarned*killedCar.damageICaused*0.003f);
				if(assistXP>xpEarned){
					assistXP=xpEarned;
				}
				xpEarned=assistXP;
				
				killedCar.damageICaused=0;
				
				
				if(xpEarned<10){
					return;
				}
				
			}
			
			g.player.xpEarned+=xpEarned;
				
			string assistOrKill="Kill";
			if(killerCar!=g.player){
				assistOrKill="Assist";
			}
			
			gameManager.informKillTexture(Mathf.FloorToInt(xpEarned*Game.xpCoef),assistOrKill);
			killedCar.killedHoldingFlag=false;
			
			if(killerCar==g.player && killedCar.type=="infantry"){
				killedCar.gameObject.GetComponent<PlayerDamage>().killInfantry(g.player.tf.forward);
			}
			
		}
		            	
		string msg=killedCar.nickname+" was killed by "+killerCar.nickname+"!  +1 "+killerCar.teamName+" Team!";
		if(g.mode=="battle"){
			g.inform(msg, 2);
		}
		
	}
	
	
	 [RPC]
	void RPCnewHealth(string carName, float newHealth){
			Car target=g.getCarNamed(carName);
				
			if(!target){
				Debug.Log("RPCnewHealth:Warning:  a car is missing! -> "+target);
				return;
			}
			
			if(g.player==null || target!=g.player){
		 	 		
				if(target.drivingCar!=null){
					target.drivingCar.updateHealth(newHealth);
				} else {
					target.updateHealth(newHealth);
				}
				
			
				if(newHealth<=0){
					// update kills here anyway
					if(target.teamName=="red"){
						g.teamBlueKills++;
					} else if(target.teamName=="blue"){
						g.teamRedKills++;
					}
					g.updateTeamStats();
				}
			}
	}

	
	/// <summary>
	/// Leaves any vehicle before resetting the gun.
	/// </summary>
	private void explodePlayer(){
		if(g.player==null){ return; }
		
		if(g.player.drivingCar!=null){
			g.exitCar();
		}
		
		resetGun();
		
	}

	
	private void resetGun(){
		print ("resetGun() Only Called by local player!");
		
		if(g.player.drivingCar!=null){
			g.player.drivingCar.gunTrans.GetComponent<mgGun>().reset();
		} else {
			print ("WARNING: g.player.drivingCar==null");
		}

	}
	
	
	/// <summary>
	/// Shows fire on the gun of the vehicle being driven, or otherwise on the on-foot gun found in
	/// Awake.
	/// </summary>
	private void GunShowFireAim(System.Collections.ArrayList p) {
		Vector3 _aimPos=(Vector3)p[0];
		
		if(car.drivingCar!=null){
			car.drivingCar.gunTrans.GetComponent<mgGun>().showFire(_aimPos);
		} else {
			gun.showFire(_aimPos);
		}
	}
	
	
	/// <summary>
	/// Broadcasts text to every client, the sender included; SendDebugMessage logs it with the
	/// sender.
	/// </summary>
	void RPCsendDbMsg(string txt){
		photonView.RPC("SendDebugMessage", PhotonTargets.All, txt);
	}
	
	[RPC]
  	void SendDebugMessage(string text, PhotonMessageInfo info)   {	
    	Debug.Log ("["+info.sender+"] "+text);
  	}
  	
  	/// <summary>
  	/// The CharacterController stays off while driving and is turned back on in exitCar. The
  	/// vehicle gun's netCar points here while driving. The master checks the request in
  	/// RPCenterCar.
  	/// </summary>
  	private void enterCar(Car _car){
  		
  		GetComponent<CharacterController>().enabled=false;
  		
  		_car.tf.GetComponentInChildren<mgGun>().netCar=this;
  		
  		
  		if(!isSinglePlayer && !Game.dbNetOff){
  			gameManager.setMyCustomProp("drivingCarID",string.Empty+_car.netID);
	  		photonView.RPC("RPCenterCar", PhotonTargets.MasterClient, _car.netID, viewID);
  		}
  	}
  	
  	[RPC]
	    void RPCenterCar(int _netID, int _playerViewID){
	    	// masterclient decides if this is OK:
	    	
	    	if(carManager.insertPlayer(_netID,_playerViewID)){
				// masterClient agrees tells RPCothers
				photonView.RPC("RPCmasterInsertPlayer", PhotonTargets.Others, _netID, _playerViewID);
	    	}
	    }
	    
	    [RPC]
	    void RPCmasterInsertPlayer(int _netID, int _playerViewID){
			// it is possible there tould be contention here: in the case two players enter the car at the same time
			// and one of them wins: the one that didnt win needs to be notified that they have lost:
			// masterclient already resolved this, but has not informed the loser they have lost yet.
			
			if(g.player!=null 
			&& _playerViewID!=g.player.GetComponent<NetCar>().viewID
			&& g.player.drivingCar!=null
			&& g.player.drivingCar.netID==_netID
			){
				print ("PROBLEM!  Another player has got to the car we are driving FIRST!  EJECT!!");
				g.exitCar();
			}
			
			carManager.insertPlayer(_netID,_playerViewID);
	    }
  	
  	/// <summary>
  	/// Mirrors enterCar: the master is asked to remove the player, and the property is reset to
  	/// "0".
  	/// </summary>
  	private void exitCar (Car _car){
  		GetComponent<CharacterController>().enabled=true;	
  		_car.tf.GetComponentInChildren<mgGun>().netCar=null;
  		
  		if(!isSinglePlayer && !Game.dbNetOff){
			photonView.RPC("RPCexitCar", PhotonTargets.MasterClient, _car.netID, viewID);
			gameManager.setMyCustomProp("drivingCarID","0");
  		}
  	}
  	
  	[RPC]
    void RPCexitCar(int _netID, int _playerViewID){
    	if(carManager.exitPlayer(_netID,_playerViewID)){
			photonView.RPC("RPCmasterExitPlayer", PhotonTargets.Others,_netID,_playerViewID);
		}
	}

    [RPC]
    void RPCmasterExitPlayer(int _netID, int _playerViewID){
    	carManager.exitPlayer(_netID,_playerViewID);
    }
	
	/// <summary>
	/// Both sides skip on-foot avatars that are not driving and inactive cars. The SendNext order
	/// must match the ReceiveNext order exactly: position, rotation, velocity, throttle, steer, aim
	/// point, turbo. Velocity is applied at once unless the body is kinematic; pose is stored for
	/// FixedUpdate.
	/// </summary>
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) {
		
		if(isSinglePlayer){ return; }
		if(car.carTypeNum==0 && car.drivingCar==null){ return; }
		if(!car.isActive){ return; }

		
		Car mCar=car;
		if(car.drivingCar!=null){
			mCar=car.drivingCar;
		}
		
		if(stream.isWriting) {
			// This is our player. We need to send our actual position to the network.
			stream.SendNext(mCar.tf.position);
			stream.SendNext(mCar.tf.rotation);
			stream.SendNext(mCar.rb.velocity);
			
			stream.SendNext(mCar.throttle);
			stream.SendNext(mCar.steer);
			
			stream.SendNext(mCar.aimPos);
			stream.SendNext(mCar.turboActive);
		}
		else {
			// This is someone else's player. We need to receive their position (as of a few
			// milliseconds ago, and update our version of that player.
						
			correctPlayerPos=(Vector3)stream.ReceiveNext();
			correctPlayerRot=(Quaternion)stream.ReceiveNext();
			
			Vector3 thatVelocity=(Vector3)stream.ReceiveNext();
			if(!mCar.rb.isKinematic){
				mCar.rb.velocity=thatVelocity;
			}
			
			correctThrottle=(float)stream.ReceiveNext();
			correctSteer=(float)stream.ReceiveNext();
			
			correctAimPos=(Vector3)stream.ReceiveNext();
			
			correctTurboActive=(bool)stream.ReceiveNext();
			
		}
	}
	
	 
	/// <summary>
	/// Refreshes remote nametags, then smooths remote vehicles that are not hidden. Inside
	/// FixedUpdate Time.deltaTime is the fixed step, so at 0.02 each step closes 2% of a position
	/// gap under 100 units and 6% of the rotation gap. Larger gaps snap into place. A driving
	/// avatar follows its vehicle.
	/// </summary>
	void FixedUpdate () {
		
		if(isSinglePlayer){ return; }
		if(!car.isActive){ return; }
		if(photonView==null){ return; }
		
		if(nametag!=null){
			if(car.isBot){
				nametag.text=car.nickname;
			} else {
				nametag.text=car.nickname+" - "+car.curLevel;
			}
		}
		
		if(car.carTypeNum==0 && car.drivingCar==null){ return; }
		
		Car mCar=car;
		if(car.drivingCar!=null){
			mCar=car.drivingCar;	
		}
		
		if(!photonView.isMine && mCar.cHideMe==0){
			
			
			if(Vector3.Distance(mCar.tf.position,correctPlayerPos)<100){
				mCar.tf.position=Vector3.Lerp(mCar.tf.position,correctPlayerPos,Time.deltaTime);
			} else {
				mCar.tf.position=correctPlayerPos;
			}
			mCar.tf.rotation=Quaternion.Lerp(mCar.tf.rotation, correctPlayerRot, Time.deltaTime * 3);
			
			
			if(car.drivingCar!=null){
				
				transform.position=mCar.tf.position;
				transform.rotation=mCar.tf.rotation;
			}
			
			mCar.throttle=correctThrottle;
			mCar.jetThrottle=correctThrottle;
			mCar.muTurboActive=correctTurboActive;
			mCar.steer=correctSteer;
			
		}
		
	}
	
	
	
}
