using UnityEngine;
using System.Collections;

/// <summary>
/// The room side of a play level, on the "Photon" object: it starts the game once the room is
/// joined or created, keeps the player's and the room's properties, the XP earned and its popup,
/// and leads back to the lobby. GameManagerRace is the race's.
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

	public virtual void StartGame() { }
	public virtual void startBots() { }
	public virtual void finish() { }
	public virtual IEnumerator refreshSortThePlayerList() { sortThePlayerList(); yield break; }
	public virtual int getMyRankPointsEarned(int rankWon) { return 0; }
	public virtual void sortThePlayerList() { }
	public virtual void GUI_DrawPlayers() { }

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
