using UnityEngine;
using System.Collections;

/// <summary>
/// The room side of a play level, on the "Photon" object: it starts the game once the room is
/// joined or created, keeps the player's and the room's properties, the XP earned and its popup,
/// and leads back to the lobby. GameManagerRace is the race's; this class alone is the arena's,
/// where the players of two teams battle in timed rounds.
/// </summary>
public class GameManager : Photon.MonoBehaviour
{
	public static Color clr_brightBlue2 = new Color(.4f, .7f, 1f);

	[HideInInspector]
	public Game g;
	[HideInInspector]
	public GameObject photon;
	[HideInInspector]
	public ChatVik chat;
	[HideInInspector]
	public string levelName;
	[HideInInspector]
	public Texture bgResults;
	[HideInInspector]
	public Car car;

	public GameObject[] playerPrefabs;
	public GUISkin customSkin;

	public ExitGames.Client.Photon.Hashtable myProps = new ExitGames.Client.Photon.Hashtable();
	public Car[] sortedPlayerList;
	public ExitGames.Client.Photon.Hashtable[] sortedPlayerListResults;
	public double prevRankTime;

	// Seconds the player list stays shown.
	public float cDisplayPlayers;
	public float cGUIframeTime;
	// Seconds the "+XP" popup stays shown, and its value.
	public float cInformKillTexture;
	public int curInformKillTextureXP;
	public float informKillTextureSecs = 3;

	public float inactivityLogout = 120;
	public int logoutCountdown;
	public int prevLogoutCountdown;

	public bool attemptingRoomConnection;
	public int attemptingRoomConnectionSecs;
	public int attemptingRoomConnectionTimeout = 10;

	/// <summary>
	/// The arena's start: the player joins the smaller team, its car comes in at the team's spawn
	/// point and the battle begins, its rounds timed by battleClock.
	/// </summary>
	public virtual void StartGame()
	{
		setMyCustomProp("honorPoints", "" + phpLogin.honorPoints);
		setMyCustomProp("login", "" + phpLogin.formLogin);
		setMyCustomProp("upgrades", phpLogin.getUpgradesTxt());
		setMyCustomProp("avatarConfig", PlayerPrefs.GetString(MTAvatar.prefName));
		setMyCustomProp("teamName", smallerTeam());

		car = PhotonNetwork.Instantiate(playerPrefabs[Game.chosenCarNum - 1].name, transform.position, Quaternion.identity, 0).GetComponent<Car>();
		g.player = car;
		car.assignTeam((string)myProps["teamName"]);
		g.cam.target = car.rb;
		car.SendMessage("resetBattleStats");
		g.StartBattle();
		StartCoroutine(battleClock());
	}
	public virtual void startBots() { }
	public virtual void finish() { }
	public virtual IEnumerator refreshSortThePlayerList() { sortThePlayerList(); yield break; }
	public virtual int getMyRankPointsEarned(int rankWon) { return 0; }
	public virtual void sortThePlayerList() { }
	public virtual void GUI_DrawPlayers() { }

	// The arena's room: the host creates the game named in the lobby, the others join it.
	void Start()
	{
		g = FindObjectOfType(typeof(Game)) as Game;
		if (MainMenu.pIsHost)
		{
			ExitGames.Client.Photon.Hashtable roomProps = new ExitGames.Client.Photon.Hashtable();
			roomProps["levelName"] = Application.loadedLevelName;
			roomProps["netVersion"] = Game.netVersion;
			PhotonNetwork.CreateRoom(MainMenu.pRoomName, true, true, Game.maxPlayers, roomProps, new string[] { "levelName", "netVersion" });
		}
		else
		{
			PhotonNetwork.JoinRoom(MainMenu.pRoomName);
			StartCoroutine(checkConnection());
		}
	}

	// The team with fewer players in the room; red when they are even.
	string smallerTeam()
	{
		int red = 0, blue = 0;
		foreach (PhotonPlayer p in PhotonNetwork.playerList)
		{
			if ((string)p.customProperties["teamName"] == "red") red++;
			else if ((string)p.customProperties["teamName"] == "blue") blue++;
		}
		return blue < red ? "blue" : "red";
	}

	// The battle clock: Game.totalTime from each round's start, shown on clockTxt; at 0 the round ends.
	IEnumerator battleClock()
	{
		while (true)
		{
			if (g.mode == "battle" || g.mode == "flagCaptured")
			{
				g.curTimeLeft = g.beganTimeLeft - g.elapsedTime;
				if (g.curTimeLeft <= 0)
				{
					g.curTimeLeft = 0;
					g.player.SendMessage("resetBattle");
				}
				if (g.clockTxt) g.clockTxt.text = Game.getClockTxt((float)g.curTimeLeft, false);
			}
			yield return null;
		}
	}

	// Between the arena's rounds, the result and the seconds to the next round; the "+XP" popup.
	void OnGUI()
	{
		if (g.mode == "resetBattle")
		{
			GUILayout.BeginArea(new Rect(Screen.width / 2 - 200, Screen.height * .3f, 400, 200));
			GUILayout.Label(g.resultsMsg);
			GUILayout.Label("" + g.countdownToNextRound);
			GUILayout.EndArea();
		}
		if (cInformKillTexture > 0)
		{
			cInformKillTexture -= Time.deltaTime;
			GUI.Label(new Rect(0, Screen.height * .6f, Screen.width, 100), "+" + curInformKillTextureXP + "xp");
		}
	}

	// A room joined or created (the host's too): the game begins.
	void OnJoinedRoom()
	{
		attemptingRoomConnection = false;
		StartGame();
	}

	/// <summary>Waits for the room that was asked to join; past the timeout, back to the lobby.</summary>
	public IEnumerator checkConnection()
	{
		attemptingRoomConnection = true;
		attemptingRoomConnectionSecs = 0;
		while (PhotonNetwork.room == null)
		{
			if (attemptingRoomConnectionSecs >= attemptingRoomConnectionTimeout)
			{
				print("attemptingRoomConnection... timed out: back to the lobby");
				attemptingRoomConnection = false;
				LeaveRoom();
				yield break;
			}
			yield return new WaitForSeconds(1);
			attemptingRoomConnectionSecs++;
		}
		attemptingRoomConnection = false;
	}

	public void LeaveRoom()
	{
		PhotonNetwork.LeaveRoom();
		MainMenu.pRoomName = null;
		Application.LoadLevel("Splash");
	}

	public void setMyRoomProp(string key, object value)
	{
		if (PhotonNetwork.room == null) return;
		PhotonNetwork.room.customProperties[key] = value;
		PhotonNetwork.room.SetCustomProperties(PhotonNetwork.room.customProperties);
	}

	public void setMyCustomProp(string key, string value)
	{
		myProps[key] = value;
		PhotonNetwork.player.SetCustomProperties(myProps);
	}

	public void resetMyProps()
	{
		if (g.player != null) g.player.xpEarned = 0;
		setMyCustomProp("xpEarned", "0");
		setMyCustomProp("killsWon", "0");
		setMyCustomProp("flagsWon", "0");
		setMyCustomProp("rankWon", "999");
		setMyCustomProp("rankWonElapsedTime", "0");
	}

	// The next battle's clock.
	public void startClock()
	{
		g.StartBattle();
	}

	/// <summary>Adds the rank points to the XP earned, and the XP earned to the player's honor points.</summary>
	public void addMyHonorPoints()
	{
		if (g.player == null) return;
		g.player.xpEarned += getMyRankPointsEarned(g.player.rankWon);
		setMyCustomProp("xpEarned", "" + g.player.xpEarned);
		phpLogin.honorPoints += Mathf.FloorToInt(g.player.xpEarned * Game.xpCoef);
		setMyCustomProp("honorPoints", "" + phpLogin.honorPoints);
		phpLogin.updateXPstats();
	}

	/// <summary>Shows "+XP" for a kill, an assist or a flag.</summary>
	public void informKillTexture(int xp, string kind)
	{
		print("informKillTexture: " + kind + " +" + xp + "xp");
		curInformKillTextureXP = xp;
		cInformKillTexture = informKillTextureSecs;
	}
}
