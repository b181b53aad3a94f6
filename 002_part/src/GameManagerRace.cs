/*
 * Runs the race mode of a networked Unity racing game on top of the GameManager base, using Photon
 * rooms. Start either creates the room (host), starts a local game (single player) or joins an
 * existing room. StartGame publishes the player's stats as string custom properties, spawns the
 * chosen car on the grid and starts the shared countdown from a start time kept in the room
 * properties. When the countdown ends the race starts, and bots fill the grid when startBots is
 * called. At the finish, per-player properties are read back into the cars, sorted by rank and
 * drawn by OnGUI as a results table.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Linq;
using Photon;

public class GameManagerRace : GameManager
{

    public Stoplight stoplight;
    public Texture bgResultsRace;
    public int bgResultsRace_Ypos;
    /// <summary>
    /// Width unit for the results-table columns: the name column is three units wide, the time
    /// column two, and the kills, xp and level columns one each (180, 120, 60, 60 and 60 pixels at
    /// the default of 60).
    /// </summary>
    public int bgResultsRace_Xsep =60;
    public int bgResultsRace_Xpos=20;
    public int returnToLobbyYPos = -100;
    public GUIStyle activeStyle;
    /// <summary>
    /// Starts far above any real countdown value so the first whole second computed in
    /// startRaceCountdown is always lower and gets stored.
    /// </summary>
    private int raceCountdownSecondsLeft = 999999;



    /// <summary>
    /// Grid spacing used by getStartPos, both sideways and (doubled) forwards between rows.
    /// </summary>
    public int lineUpDistSep = 15;

    public float botDifficultyCoef = .2f; //reduce speed (esp topSpeed)

    void Start()
    {
        g = FindObjectOfType(typeof(Game)) as Game;

        // With networking turned off this manager removes itself, so none of the room logic below
        // runs.
        if (Game.dbNetOff)
        {
            Destroy(gameObject);
            return;
        }

        if (MainMenu.pRoomName == null && Application.loadedLevelName != "Splash")
        {
            Application.LoadLevel("Splash");
        }

        bgResults = bgResultsRace;

        photon = GameObject.Find("Photon");
        chat = photon.GetComponent<ChatVik>();

        levelName = Application.loadedLevelName;



        // Scenes numbered below Game.offsetLevelNum only get the references above and never create
        // or join a room.
        if (Application.loadedLevel < Game.offsetLevelNum)
        {
            return;
        }


        if (Game.isSinglePlayer || MainMenu.pIsHost)
        {

            // Initial room state. The countdown keys start as placeholders and are overwritten by
            // the master client once the countdown runs.
            ExitGames.Client.Photon.Hashtable roomProps = new ExitGames.Client.Photon.Hashtable();
            roomProps.Add("levelName", levelName);
            roomProps.Add("netVersion", Game.netVersion);
            roomProps.Add("kills", 0);

            roomProps.Add("startTimeRaceCountdown", (double)0);

            roomProps.Add("curMode", "");
            roomProps.Add("countdownToRace", -1);
            roomProps.Add("totalTimeRaceCountdown", Game.totalTimeRaceCountdown);


            string[] roomPropsInLobby;

            // Only these three keys are visible to clients still in the lobby, so a room list can
            // show the level, the seconds to the start and the net version.
            roomPropsInLobby = new string[3];
            roomPropsInLobby[0] = "levelName";
            roomPropsInLobby[1] = "countdownToRace";
            roomPropsInLobby[2] = "netVersion";



            bool isVisible = true;
            bool isOpen = true;
            int maxPlayers = Game.maxPlayers;

            if (Game.isSinglePlayer)
            {
                // Single player has no room to create, so the game starts at once; in multiplayer
                // only the room is created here.
                StartGame();
            }
            else
            {
                PhotonNetwork.CreateRoom(MainMenu.pRoomName, isVisible, isOpen, maxPlayers, roomProps, roomPropsInLobby);
            }
        }
        else
        {
            print("...PhotonNetwork.JoinRoom");
            PhotonNetwork.JoinRoom(MainMenu.pRoomName);
            // Joining clients also start checkConnection from the base class, which watches
            // whether the join succeeds.
            StartCoroutine(checkConnection());
        }
    }

    override public void StartGame()
    {

        // Every value is stored as a string; updateCarInfoPhotonPlayers and GUI_DrawPlayers cast
        // them back to string and parse them.
        myProps = new ExitGames.Client.Photon.Hashtable();

        myProps.Add("xpEarned", "0");
        myProps.Add("killsWon", "0");
        myProps.Add("rankWon", "999");
        myProps.Add("rankWonElapsedTime", "0");

        myProps.Add("honorPoints", "" + phpLogin.honorPoints);
        myProps.Add("login", "" + phpLogin.formLogin);
        myProps.Add("upgrades", phpLogin.getUpgradesTxt());

        myProps.Add("avatarConfig", PlayerPrefs.GetString(MTAvatar.prefName));

        PhotonNetwork.player.SetCustomProperties(myProps);
    
        



        // chosenCarNum is 1-based, so car N uses playerPrefabs[N-1]; a number past the end of the
        // array falls back to car 1.
        if (Game.chosenCarNum - 1 >= playerPrefabs.Length)
        {
            print(">>>>>>>>>>>>>>>>>>>>>>>> WARNING :  chosenCar does not exist!");
            Game.chosenCarNum = 1;
        }

        // In the editor a car number of 0 skips spawning and everything after it.
        if (Application.isEditor && Game.chosenCarNum == 0) return;


        GameObject tmpCarGO;
        if (Game.isSinglePlayer)
		{
            tmpCarGO = Resources.Load(playerPrefabs[Game.chosenCarNum - 1].name) as GameObject;
            car = (Instantiate(tmpCarGO, transform.position, Quaternion.identity) as GameObject).GetComponent<Car>();
        }
		else
		{
            tmpCarGO = PhotonNetwork.Instantiate(playerPrefabs[Game.chosenCarNum - 1].name, transform.position, Quaternion.identity, 0);
            car = tmpCarGO.GetComponent<Car>();
        }
		       
        Game.paths = new Paths ();

        g.player = car;
        g.player.isPlayer = true;

        g.player.init();
        g.player.initPos();

        // The player count in the room is used as the grid slot, so with three players present the
        // local car takes slot 3 (left side, second row).
        g.player.tf.position = getStartPos(car.spawnPos, PhotonNetwork.playerList.Length);

        g.cam.target = g.player.rb;

        // The countdown start time comes from one clock: Time.time in single player, otherwise the
        // master's PhotonNetwork.time, which it writes to the room so every client counts down
        // from the same moment.
        if (Game.isSinglePlayer)
            g.startTimeRaceCountdown = Time.time;
        else if (PhotonNetwork.isMasterClient)
        {
            g.startTimeRaceCountdown = PhotonNetwork.time;
            PhotonNetwork.room.customProperties["startTimeRaceCountdown"] = g.startTimeRaceCountdown;
            PhotonNetwork.room.SetCustomProperties(PhotonNetwork.room.customProperties);
        }
        else
        {
            g.startTimeRaceCountdown = (double)PhotonNetwork.room.customProperties["startTimeRaceCountdown"];
            // A client that joins after the room has left countdown mode cannot take part in the
            // race, so it goes back to the lobby.
            if ((string)PhotonNetwork.room.customProperties["curMode"] != "countdown")
            {
                print("PROBLEM:  Mode is NOT countdown .. assume Race Already Started - Go Back To Lobby");
                LeaveRoom();
            }
        }
        StartCoroutine(startRaceCountdown());
            

    }

	/// <summary>
	/// Gives a grid slot relative to the spawn transform: odd slots go to its left and even slots
	/// to its right, with each pair of slots two spacings further forward. For example, slot 4 with
	/// spacing 15 is 15 right and 30 forward. Slot 0 or any slot above 6 returns the spawn position
	/// unchanged.
	/// </summary>
	private Vector3 getStartPos(Transform tf, int posNum)
	{
		Vector3 newPos = tf.position;

		switch(posNum)
		{
		case 1: 
			newPos -= tf.right * lineUpDistSep;
			break;
			
		case 2: 
			newPos += tf.right * lineUpDistSep;
			break;
			
		case 3:
			newPos -= tf.right * lineUpDistSep;
			newPos += tf.forward * lineUpDistSep*2;
			break;
			
		case 4: 
			newPos += tf.right * lineUpDistSep;
			newPos += tf.forward * lineUpDistSep*2;
			break;
			
		case 5: 
			newPos -= tf.right * lineUpDistSep;
			newPos += tf.forward * lineUpDistSep*4;
			
			break;
			
		case 6:	
			newPos += tf.right * lineUpDistSep;
			newPos += tf.forward * lineUpDistSep*4;
			break;			
			
		}
		return newPos;
	}//end get start pos



	override public void startBots()
	{
		


        
        int botCount = 0;
		// The loop spawns cars until five objects tagged Enemy exist, so any already in the scene
		// count toward the five.
		int botNum = 5;



		
		int prefabCounter=0;
		while (GameObject.FindGameObjectsWithTag("Enemy").Length < botNum)
		{
			botCount++;
			
			// One title picks a random prefab for each bot. Otherwise prefabs are used in turn and
			// wrap back to the first, and another title is limited to its first three prefabs.
			if (Game.title == "RoadRage") prefabCounter= UnityEngine.Random.Range(1, (playerPrefabs.Length+1));
			else if (++prefabCounter > playerPrefabs.Length) prefabCounter=1;
			if (Game.title == "MotorToons" && prefabCounter>3) prefabCounter=1;

			GameObject carObj = (GameObject) Instantiate(playerPrefabs[prefabCounter-1].gameObject,car.tf.position,car.tf.rotation);


			// Bots take the grid slots after the human players, so with one player, bots 1 to 5
			// fill slots 2 to 6. The spawn is raised so the car does not start inside the ground.
			carObj.transform.position = getStartPos(g.player.spawnPos,botCount+PhotonNetwork.playerList.Length);
			carObj.transform.position += car.tf.up*6;

            Car bot = carObj.GetComponent<Car>();


			bot.isBot = true;
           
            bot.isRaceBot = true;

            bot.isEnemy = true;
			bot.isPlayer = false;
            bot.teamName = "bot";
            carObj.gameObject.tag = "Enemy";
            bot.nickname = "Bot "+botCount;
			bot.nameID = bot.nickname;
            // Later bots are faster before scaling: bot 1 gets topSpeed minus 14 and bot 5 gets
            // plus 10, and then the whole speed is multiplied by botDifficultyCoef.
            bot.topSpeed +=(6*botCount) - 20;

            bot.topSpeed *= botDifficultyCoef;
            

            NetCar bot_NetCarCmp = carObj.GetComponent<NetCar>();
            bot_NetCarCmp.avatarConfig = "";
            bot.init();


		}
		
	}//end start bots

	
	
	override public void finish()
	{
		if (g.finishBox)
		{
			g.finishBox.finish();
		}
		// Results keep being resorted while the race or finish mode lasts, so cars that finish
		// later still move into place.
		StartCoroutine(refreshSortThePlayerList());
	}

	override public IEnumerator refreshSortThePlayerList()
	{
		while (g.mode == "finish" || g.mode == "race")
		{
			sortThePlayerList();
			yield return new WaitForSeconds(.5f);
		}
	}

	private IEnumerator startRaceCountdown()
	{
		// A full room waits 30 seconds for other players, and a lone player waits only 6.
		Game.totalTimeRaceCountdown = 30;
		if (PhotonNetwork.playerList.Length <= 1)
			Game.totalTimeRaceCountdown = 6;
		
		StartCoroutine(g.setMode("countdown"));
		
		
		// Waits, checking every 0.1 s, until a start time is known. The master stamps it from
		// PhotonNetwork.time, which can read 0 before the clock syncs, and others read it from the
		// room props.
		while (g.startTimeRaceCountdown == 0 )
		{
            
            if (Game.isSinglePlayer)
                g.startTimeRaceCountdown = Time.time;
            else if (PhotonNetwork.isMasterClient)
            {
                g.startTimeRaceCountdown = PhotonNetwork.time;
                if (g.startTimeRaceCountdown > 0)
                {
                    print("__NEW startTime:" + g.startTimeRaceCountdown);
                    PhotonNetwork.room.customProperties["startTimeRaceCountdown"] = g.startTimeRaceCountdown;
                    PhotonNetwork.room.SetCustomProperties(PhotonNetwork.room.customProperties);
                    break;
						
                }
						
            }
            else
            {
                                if (PhotonNetwork.room != null)
                                        g.startTimeRaceCountdown = (double)PhotonNetwork.room.customProperties["startTimeRaceCountdown"];
                                else
                                        g.startTimeRaceCountdown = 0;
                if (g.startTimeRaceCountdown > 0) break;
            }
				
            yield return new WaitForSeconds(.1f);
        }
		
		
		// In multiplayer the countdown stops if the connection drops, because the loop condition
		// then fails.
		while (Game.isSinglePlayer || PhotonNetwork.connected)
		{
			double totalTime = Game.totalTimeRaceCountdown;
            if (Game.isSinglePlayer)
                g.elapsedTime = (Time.time - g.startTimeRaceCountdown);
            else
                g.elapsedTime = (PhotonNetwork.time - g.startTimeRaceCountdown);
			
			g.curTimeLeft = (totalTime-g.elapsedTime);
			// Example: 30 s total with 24.5 s elapsed leaves 5.5 s, so secsLeft is 5. The flag
			// girl is already showing by then (6 s or less), and the stoplight starts at 3 s or
			// less.
			int secsLeft = Mathf.FloorToInt((float)g.curTimeLeft);
			
			
			if (secsLeft < raceCountdownSecondsLeft)
			{
				raceCountdownSecondsLeft = secsLeft;
				// The master republishes the lobby-visible countdownToRace once per whole second,
				// not on every frame.
				if (!Game.isSinglePlayer && PhotonNetwork.isMasterClient)
                    setMyRoomProp("countdownToRace", raceCountdownSecondsLeft);
			}
			
			
			
			// The stoplight is looked up again on every pass, so a scene object named "stoplight"
			// must exist for the whole countdown.
			stoplight = GameObject.Find("stoplight").GetComponent(typeof(Stoplight)) as Stoplight;
			
			
			if (!stoplight.isFlagGirlActive && g.curTimeLeft <= 6)
				stoplight.startFlagGirl();
			
			if (!stoplight.isActive && g.curTimeLeft <= 3)
				StartCoroutine(stoplight.startCountdown());
			
			if (g.curTimeLeft < 1)
			{				
                // Only the master (or single player) starts on time; its startRace starts the other
                // clients (RPCstartRace), and one that is already more than 1 s past the start
                // (curTimeLeft below -1) starts itself.
                if (Game.isSinglePlayer || PhotonNetwork.isMasterClient || g.curTimeLeft<-1)
                                        g.player.gameObject.SendMessage("startRace");
                //set the race mode to RUNNING, after instructions from masterPlayer
                g.clockTxt.text = "";
                // The countdown ends about one second before zero, so the start of the race lines
                // up with the final stoplight step.
                g.curTimeLeft = 0;
                break;
					
			}
			// The clock text is updated about every 0.01 s and shows no milliseconds during the
			// countdown.
			g.clockTxt.text = Game.getClockTxt((float)g.curTimeLeft,false); //no millisecs on countdown
			yield return new WaitForSeconds(.01f);
		}		

	}
	
	
	
	override public int getMyRankPointsEarned(int rankWon)
	{
		print ("getMyRankPointsEarned for RANK:"+rankWon);
		
		int rankPointsEarned = 0;
		
		// Rank must be between 1 and maxPlayers - 1. Points count down from the top: with 6 racers
		// and a coefficient of 10, first place earns 60 and sixth earns 10. A rank beyond
		// totalRacers would give a negative number, which is clamped to 0 below.
		if (rankWon > 0 && rankWon < Game.maxPlayers)
		{
			rankPointsEarned = (int) ( (Game.totalRacers-rankWon+1) * Game.rankPointsCoef ); //changed because 5racers was only 5pts for last
			
			print ("Game.totalRacers:"+Game.totalRacers+"  Game.rankPointsCoef="+Game.rankPointsCoef);
			
			print ("SO rankPoints=" +rankPointsEarned);			
		}
		else
			print ("getMyRankPointsEarned:WARNING rankWon is either 0, or "+rankWon+" >=Game.maxPlayers:"+Game.maxPlayers);
		
		if (rankPointsEarned < 0)
		{
			print ("WARNING: points<0 so defaulting to 0");
			rankPointsEarned = 0;
		}
		print ("rankPoints=" +rankPointsEarned);
		return rankPointsEarned;
	}
	
	/// <summary>
	/// Copies the string properties of remote players back onto their cars. The local car is
	/// skipped because its values are set locally. A missing kills or rank value resets to 0 or
	/// 999, so an unfinished car sorts last.
	/// </summary>
	private void updateCarInfoPhotonPlayers()
	{
		foreach (PhotonPlayer curPhotonPlayer in PhotonNetwork.playerList)
		{
            Car curCar = g.getCarByID(curPhotonPlayer.ID);
			if (!curCar) continue;
			if (curCar.isPlayer) continue;
			
			
			
            curCar.killsWon = 0;
            curCar.rankWon = 999;
            if (curPhotonPlayer.customProperties["killsWon"] != null)
                curCar.killsWon = int.Parse((string)curPhotonPlayer.customProperties["killsWon"]);
            if (curPhotonPlayer.customProperties["rankWon"] != null)
                curCar.rankWon = int.Parse((string)curPhotonPlayer.customProperties["rankWon"]);
            if (curPhotonPlayer.customProperties["rankWonElapsedTime"]!=null)
				curCar.rankWonElapsedTime = double.Parse((string)curPhotonPlayer.customProperties["rankWonElapsedTime"]);


			
			
			
			
			if (curPhotonPlayer.customProperties["xpEarned"] != null)
				curCar.xpEarned =	int.Parse((string)curPhotonPlayer.customProperties["xpEarned"]);
			if (curPhotonPlayer.customProperties["honorPoints"] != null)
				curCar.curXP = int.Parse((string) curPhotonPlayer.customProperties["honorPoints"]) + curCar.xpEarned ;
			curCar.assignLevel(curCar.curXP); //jump in points, guess level here
		}
	}
	
	public override void sortThePlayerList()
	{
		updateCarInfoPhotonPlayers();
		
		
		int counter=0;
        // Unioning with the previous list keeps cars that are no longer found in the scene, such
        // as players who left after finishing, while the union drops duplicates.
        if (sortedPlayerList != null && sortedPlayerList.Length > 0) //carryover cars that had been removed already
        {
			sortedPlayerList = sortedPlayerList.Union(FindObjectsOfType(typeof(Car)) as Car[]).ToArray();
		}
        else
        {
			sortedPlayerList = FindObjectsOfType(typeof(Car)) as Car[];
		}
		// Sorts by rankWon ascending, so placed cars come first and unfinished ones (999) come
		// last.
		Array.Sort(sortedPlayerList, new CarPlayerCompare());
		
		sortedPlayerListResults= new ExitGames.Client.Photon.Hashtable[sortedPlayerList.Length];
		
		counter= 0;
		foreach(Car curCar in sortedPlayerList)
		{
			int xpEarned = Mathf.FloorToInt(curCar.xpEarned * Game.xpCoef);
			string name = curCar.nickname;
			string kills = ""+curCar.killsWon;
			string time = ""+curCar.rankWonElapsedTime;
			string xp = "+"+xpEarned;
			int total = xpEarned;
			string level = ""+curCar.curLevel;
			
			
			sortedPlayerListResults[counter] = new ExitGames.Client.Photon.Hashtable();
            sortedPlayerListResults[counter]["name"] = name;
            sortedPlayerListResults[counter]["rankWonElapsedTime"] = time;
            // Bot rows only get name, time and isPlayer; their kills, xp and level read back as
            // null in OnGUI and show as empty cells.
            if (!curCar.isBot)
			{
                sortedPlayerListResults[counter]["kills"] = kills;
                sortedPlayerListResults[counter]["xp"] = xp;
                sortedPlayerListResults[counter]["total"] = ""+total;
                sortedPlayerListResults[counter]["level"] = level;
			}
            sortedPlayerListResults[counter]["isPlayer"] = (curCar == g.player);
			
				
			counter++;
		}

	}
	
	public class CarPlayerCompare : System.Collections.Generic.Comparer<Car>
	{               
		public override int Compare(Car playerX, Car playerY) {
			return playerX.rankWon - playerY.rankWon;
		}
	}
	
	
	
	void Update()
	{
		if (g.mode.Equals("race") && PhotonNetwork.room != null && g.player && Time.time - g.player.timeOfLastActivity > inactivityLogout)
		{
			// After inactivityLogout seconds idle there is a 10-second grace period: with a limit
			// of 60 and 61.2 s idle this gives ceil(8.8) = 9. The warning is shown once per
			// changed value, and at 0 or below the player leaves the room.
			logoutCountdown = Mathf.CeilToInt(inactivityLogout+10.0f - (Time.time - g.player.timeOfLastActivity));
			
			if (logoutCountdown != prevLogoutCountdown)
			{
				if (logoutCountdown > 0) g.inform ("[INACTIVE] You will be logged out in:"+logoutCountdown);
				else LeaveRoom();
				
				prevLogoutCountdown = logoutCountdown;
			}
		}
	}
	
	void OnGUI()
	{


		if(GUI.Button(new Rect(0, 0, 50, 24), "MENU"))
		{
			g.cam.gameObject.SendMessage("toggleVisibleOptionMenu");
		}		


		if(!Game.isSinglePlayer && PhotonNetwork.room ==null)
		{
			if(attemptingRoomConnection)
			{
				Rect r5 = new Rect(Screen.width/2-60,Screen.height/2-25,150,50);
				// The message switches to the unavailable text during the last 3 seconds before
				// the connection attempt times out.
				if (attemptingRoomConnectionSecs < (attemptingRoomConnectionTimeout-3))
					GUI.Label(r5," ... Connecting ... ");
				else
					GUI.Label(r5,"Room is Unavailable!");
			}
			return;
		}
				
		if (Game.optionsMenuVisible) return; //suppress (overlaps)
		
		
		GUI.skin = customSkin;		
		activeStyle = new GUIStyle(GUI.skin.button);

		GUIStyle style = customSkin.GetStyle("headerBig");

		GUIStyle s2 = GUI.skin.GetStyle("header");
		
		GUI.skin.label.alignment = TextAnchor.UpperCenter;
		style.alignment = TextAnchor.UpperCenter;

        cGUIframeTime+= Time.deltaTime;

		if (g.mode == "countdown")
		{	
			GUILayout.FlexibleSpace();


			
			Rect guiR2 = new Rect(Screen.width/2-200, Screen.height*.9f, 400, 800);		
			// In the early countdown the banner sits near the top of the screen; from 9 seconds
			// down it moves to the bottom. At 3 seconds or less no text is drawn, leaving the
			// stoplight clear.
			if (raceCountdownSecondsLeft > 9)
				guiR2.y = Screen.height*.15f;
			GUILayout.BeginArea(guiR2);
			GUILayout.BeginVertical();
			GUILayout.BeginHorizontal();
			
			
			if (raceCountdownSecondsLeft > 9)
				GUILayout.Label("Waiting For Players", style,GUILayout.Width(400));
			else if (raceCountdownSecondsLeft > 3)
				GUILayout.Label("GET READY!", style,GUILayout.Width(400));
			
			GUILayout.EndHorizontal();
			GUILayout.EndVertical();			
			GUILayout.EndArea();			
		}


		if (cInformKillTexture > 0)
		{
			
				
				// The XP popup counts down using frame time. It is drawn three times, a dark
				// shadow offset by +4, a red outline offset by -2 and green text on top, to give a
				// layered look.
				cInformKillTexture -= Time.deltaTime;
			
				string str = "+"+curInformKillTextureXP+"xp";
				GUIStyle gs = GUI.skin.GetStyle("huge");
			
				float dis = 0;
				float top=Screen.height*.6f;
				
				
				Rect posR = new Rect(dis+4, top+4, Screen.width, Screen.height);
				gs.normal.textColor = new Color(.1f,.15f,.1f);				
				GUI.Label(posR, str, gs);
				
				posR= new Rect(dis-2, top-2, Screen.width, Screen.height);
				gs.normal.textColor = new Color(.5f,.0f,.0f);
				GUI.Label(posR, str, gs);
				
				posR = new Rect(dis, top, Screen.width, Screen.height);
				gs.normal.textColor = new Color(.2f,1f,.2f);
				GUI.Label(posR, str, gs);
		}


		//DRAW PLAYER LIST

		if (sortedPlayerListResults!= null && sortedPlayerListResults.Length==0)
		{
			print ("WARNING: sortedPlayerListResults.Length==0");
		}

		if (g.mode == "finish" && sortedPlayerListResults != null && sortedPlayerListResults.Length > 0)
		{
			g.clockTxt.text = "";
			Rect guiR = new Rect(Screen.width/2-bgResults.width/2, -50, bgResults.width, bgResults.height);
			GUI.Label(guiR, bgResults);

			
			GUILayout.BeginArea(guiR);
			
			
			GUILayout.BeginVertical();
			
			GUILayout.BeginVertical();
			
			GUILayout.Space(bgResultsRace_Ypos);
			
			int row = 0;
			for (int c=0; c<sortedPlayerListResults.Length; c++)
			{
				string timeChk = (string)sortedPlayerListResults[c]["rankWonElapsedTime"];
				double timeSecs =  double.Parse(timeChk);
				string time = Game.getClockTxt((float)timeSecs,true);
				
				
				// Cars with a finishing time of 0, such as unfinished cars and bots, get no row,
				// so the row numbers count only cars that finished.
				if (timeSecs == 0)  continue;
				row++;
				
				
				string name = "#"+row+". "+(string)sortedPlayerListResults[c]["name"]+":";
				string xp = (string)sortedPlayerListResults[c]["xp"];
				string kills = (string)sortedPlayerListResults[c]["kills"];
				string level = (string)sortedPlayerListResults[c]["level"];
				bool isPlayer =	(bool)sortedPlayerListResults[c]["isPlayer"];
				
				GUI.skin.label.alignment = TextAnchor.UpperLeft;
			
				
				s2.normal.textColor = GameManager.clr_brightBlue2;
				// The local player's row blinks: cGUIframeTime runs in a 0.6 s cycle and the text
				// is white during its second half.
				if (isPlayer && cGUIframeTime > .3)
				{
				s2.normal.textColor =Color.white;
					if (cGUIframeTime > .6)
						cGUIframeTime = 0;
				}
				

				int xSep2 = bgResultsRace_Xsep;
				GUILayout.BeginVertical();
				GUILayout.BeginHorizontal();
				GUILayout.Space(bgResultsRace_Xpos);
				GUILayout.Label(name, s2,GUILayout.Width(xSep2*3));
				GUILayout.Label(time, s2,GUILayout.Width(xSep2*2));
				GUILayout.Label(kills, s2,GUILayout.Width(xSep2));
				GUILayout.Label(xp,s2,GUILayout.Width(xSep2));
				GUILayout.Label(level,s2,GUILayout.Width(xSep2));

				GUILayout.EndHorizontal();
				
				GUILayout.EndVertical();
			}
			GUILayout.EndVertical();
			GUILayout.EndVertical();
			
			
			GUILayout.EndArea();	


			Rect guiR1 = new Rect(Screen.width/2-bgResults.width/2, bgResults.height+returnToLobbyYPos, bgResults.width, bgResults.height);
			GUILayout.BeginArea(guiR1);
			
			
			GUILayout.BeginVertical();
			
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			style.normal.textColor = Color.white;
			GUILayout.Label(""+g.countdownToNextRound, style);
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
			
			// When the next-round countdown reaches zero, the player goes back to the lobby
			// automatically.
			if (g.countdownToNextRound <= 0) LeaveRoom();
			
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			
			
			GUI.skin.label.alignment = TextAnchor.UpperCenter;
			
			if(GUILayout.Button("<< Lobby"))
			{
				LeaveRoom();
			}
			// The external games button appears only from level 2 on and not for one sponsor
			// value. It opens the page both through page script and through OpenURL.
			if (phpLogin.curLevel >=2 && Game.sponsor !="beldatro")
			{
				GUILayout.Space(180);
				if(GUILayout.Button("Games >>"))
				{
					Application.ExternalEval("window.open('http://games.example', '_top');");
					Application.OpenURL("http://games.example");
				}
			}
			
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
			GUILayout.EndVertical();
			GUILayout.EndArea();	
		}
		else
		{
			GUI_DrawPlayers();
		}
		
	}


	/// <summary>
	/// Lists every room player at the top left with name, level (0 when no car is found for that
	/// ID) and kills (once that property exists).
	/// </summary>
	override public void GUI_DrawPlayers()
	{
		GUILayout.BeginArea(new Rect(10, 60, 100, 400));
		GUILayout.BeginVertical();
		GUI.skin.label.normal.textColor = Color.white;
		GUI.skin.label.alignment = TextAnchor.UpperLeft;
		string str="";
		foreach(PhotonPlayer player in PhotonNetwork.playerList)
		{
			Car carCmp = g.getCarByID(player.ID);
			int curLvl = 0;
			if (carCmp != null)
				curLvl = carCmp.curLevel;
			GUILayout.BeginHorizontal();
			str = player.name;
			str += "\nLvl: "+curLvl;
			if (player.customProperties["killsWon"] != null)
				str += "\nK: "+(string)player.customProperties["killsWon"];
			
			GUILayout.Label(str);
			GUILayout.EndHorizontal();
		}
		
		GUILayout.EndVertical();
		GUILayout.EndArea();
	}
}
