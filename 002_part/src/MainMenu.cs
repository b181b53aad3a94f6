using UnityEngine;

/// <summary>
/// The lobby, on the Splash level's "Photon" object, shown once phpLogin has logged in: the player's
/// level, XP and rank, the games open in the lobby, the levels of Game.levelNames to create a game
/// on or to join one by name, and the cars that the player's level and rank allow. The chosen level loads, and its
/// GameManager creates (pIsHost) or joins the room pRoomName.
/// </summary>
public class MainMenu : MonoBehaviour
{
	public static string pRoomName;
	public static bool pIsHost;

	public GUISkin customSkin;
	public string roomName = "My Game";

	void OnGUI()
	{
		if (Game.isSinglePlayer || !phpLogin.logged || !PhotonNetwork.connected) return;
		if (PhotonNetwork.playerName.Length == 0) PhotonNetwork.playerName = "Guest";

		GUI.skin = customSkin;
		GUILayout.BeginArea(new Rect(Screen.width / 2 - 150, 20, 300, Screen.height - 40));
		GUILayout.BeginVertical();

		// The player's standing, as phpLogin has it from the backend.
		GUILayout.Label(PhotonNetwork.playerName + " - Level " + phpLogin.curLevel + ", XP " + phpLogin.xp + "/" + phpLogin.xpNeeded + ", Rank " + phpLogin.curRank);
		GUILayout.Label("Games:");
		foreach (RoomInfo room in PhotonNetwork.GetRoomList())
		{
			if (!Equals(room.customProperties["netVersion"], Game.netVersion)) continue;
			string level = (string)room.customProperties["levelName"];
			if (GUILayout.Button(room.name + " - " + level)) play(room.name, level, false);
		}

		GUILayout.Label("Game Name:");
		roomName = GUILayout.TextField(roomName, 24);
		for (int i = 0; i < Game.numAvailableMaps; i++)
		{
			string level = (string)Game.levelNames[i];
			if (!Application.CanStreamedLevelBeLoaded(level))
			{
				GUILayout.Label(level);
				continue;
			}
			GUILayout.BeginHorizontal();
			if (GUILayout.Button("Create " + level)) play(roomName, level, true);
			if (GUILayout.Button("Join " + level)) play(roomName, level, false);
			GUILayout.EndHorizontal();
		}

		// Car N needs level reqLevelCars[N-1] and, where reqRankCars[N-1] is set, a rank at least that high.
		for (int c = 0; Game.reqLevelCars.Length > 1 && c < Game.reqLevelCars.Length; c++)
		{
			bool allowed = phpLogin.curLevel >= Game.reqLevelCars[c]
				&& (Game.reqRankCars[c] == 0 || (Game.curRank > 0 && Game.curRank <= Game.reqRankCars[c]));
			string carTxt = (Game.chosenCarNum == c + 1 ? "> " : "") + "Car " + (c + 1);
			if (!allowed) GUILayout.Label(carTxt + " (Lvl " + Game.reqLevelCars[c] + ")");
			else if (GUILayout.Button(carTxt)) Game.setChosenCarNum(c + 1);
		}

		GUILayout.EndVertical();
		GUILayout.EndArea();
	}

	void play(string room, string level, bool host)
	{
		if (Game.chosenCarNum < 1) Game.setChosenCarNum(1);
		pRoomName = room;
		pIsHost = host;
		Application.LoadLevel(level);
	}
}
