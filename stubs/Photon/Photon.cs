// Photon Unity Networking (PUN) stand-in: the offline mode of one local player who is the master
// client. It connects at once; a room it creates is its own and lives until it leaves it, so joining
// any other name fails as a join to a missing room does. PhotonNetwork.Instantiate loads the prefab
// through Resources with view ids actorID*1000+n; RPCs to All (or to the master client, or to the local
// player) run here at once with the PhotonMessageInfo appended where the method takes it, RPCs to
// Others go nowhere; callbacks (OnCreatedRoom, OnJoinedRoom, OnLeftRoom, OnPhotonInstantiate...) go to
// every script. The PUN enums in 002_part/src/enum.cs (ConnectionState...) are used from there.
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

namespace ExitGames.Client.Photon
{
    /// <summary>PUN's Hashtable: a dictionary whose indexer gives null for a missing key.</summary>
    public class Hashtable : System.Collections.Generic.Dictionary<object, object>
    {
        public new object this[object key]
        {
            get { object value; return TryGetValue(key, out value) ? value : null; }
            set { base[key] = value; }
        }
    }
}

namespace Photon
{
    /// <summary>A script with a photonView: the PhotonView on its GameObject.</summary>
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
    }
}

public enum PhotonTargets { All, Others, MasterClient }

public class PhotonPlayer
{
    public readonly int ID;
    public string name = "";
    public readonly ExitGames.Client.Photon.Hashtable customProperties = new ExitGames.Client.Photon.Hashtable();

    public PhotonPlayer(int id) { ID = id; }

    /// <summary>Merges the given properties into this player's.</summary>
    public void SetCustomProperties(ExitGames.Client.Photon.Hashtable props)
    {
        if (props != customProperties) foreach (var p in props) customProperties[p.Key] = p.Value;
    }

    public override string ToString() { return name; }
}

public class RoomInfo
{
    public string name;
    public ExitGames.Client.Photon.Hashtable customProperties = new ExitGames.Client.Photon.Hashtable();
}

public class Room : RoomInfo
{
    /// <summary>Merges the given properties into the room's (the game mutates the live table and passes it back).</summary>
    public void SetCustomProperties(ExitGames.Client.Photon.Hashtable props)
    {
        if (props != customProperties) foreach (var p in props) customProperties[p.Key] = p.Value;
    }
}

public class PhotonMessageInfo
{
    public readonly PhotonPlayer sender;
    public PhotonMessageInfo(PhotonPlayer sender) { this.sender = sender; }
}

/// <summary>The stream of OnPhotonSerializeView; with no remote players nothing is ever sent or read.</summary>
public class PhotonStream
{
    readonly System.Collections.Generic.Queue<object> data = new System.Collections.Generic.Queue<object>();
    public bool isWriting;
    public void SendNext(object value) { data.Enqueue(value); }
    public object ReceiveNext() { return data.Dequeue(); }
}

/// <summary>A networked object's view: its id and owner (a scene view has none), and RPCs to its scripts.</summary>
public class PhotonView : UnityEngine.MonoBehaviour
{
    public int viewID;
    /// <summary>The owner's actor id: 0 for a view placed in the scene.</summary>
    public int ownerId;

    public PhotonPlayer owner { get { return ownerId == PhotonNetwork.player.ID ? PhotonNetwork.player : null; } }
    public bool isMine { get { return ownerId == 0 ? PhotonNetwork.isMasterClient : owner == PhotonNetwork.player; } }

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (target == PhotonTargets.All || target == PhotonTargets.MasterClient && PhotonNetwork.isMasterClient)
            Execute(methodName, parameters);
    }

    public void RPC(string methodName, PhotonPlayer target, params object[] parameters)
    {
        if (target == PhotonNetwork.player) Execute(methodName, parameters);
    }

    /// <summary>Runs the RPC method of that name on every script of this GameObject.</summary>
    void Execute(string methodName, object[] parameters)
    {
        parameters = parameters ?? new object[0];
        foreach (var script in GetComponents<UnityEngine.MonoBehaviour>())
            for (var t = script.GetType(); t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != methodName) continue;
                    var ps = m.GetParameters();
                    object[] args = parameters;
                    if (ps.Length == parameters.Length + 1 && ps[ps.Length - 1].ParameterType == typeof(PhotonMessageInfo))
                        args = parameters.Concat(new object[] { new PhotonMessageInfo(PhotonNetwork.player) }).ToArray();
                    if (ps.Length != args.Length) continue;
                    try { m.Invoke(script, args); }
                    catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
                }
    }
}

public static class PhotonNetwork
{
    static ConnectionState state = ConnectionState.Disconnected;
    static int lastViewNumber;

    public static int sendRate = 20;
    public static int sendRateOnSerialize = 10;
    public static readonly PhotonPlayer player = new PhotonPlayer(1);
    public static Room room;

    public static bool connected { get { return state == ConnectionState.Connected; } }
    public static ConnectionState connectionState { get { return state; } }
    public static bool isMasterClient { get { return room != null; } }
    /// <summary>Players online in this application: the local one, once connected.</summary>
    public static int countOfPlayers { get { return connected ? 1 : 0; } }
    public static PhotonPlayer[] playerList { get { return room != null ? new[] { player } : new PhotonPlayer[0]; } }
    /// <summary>The server's clock in seconds: here the game clock.</summary>
    public static double time { get { return Time.time; } }
    public static string playerName { get { return player.name; } set { player.name = value ?? ""; } }

    public static bool ConnectUsingSettings(string gameVersion)
    {
        state = ConnectionState.Connected;
        return true;
    }

    /// <summary>Leaves the room and the server: a fresh start for the host.</summary>
    public static void Disconnect()
    {
        room = null;
        state = ConnectionState.Disconnected;
        player.customProperties.Clear();
        lastViewNumber = 0;
    }

    /// <summary>The rooms of the lobby, with their lobby properties: none while this player is in none.</summary>
    public static RoomInfo[] GetRoomList()
    {
        if (room == null) return new RoomInfo[0];
        return new[] { room };
    }

    public static bool CreateRoom(string roomName, bool isVisible, bool isOpen, int maxPlayers,
        ExitGames.Client.Photon.Hashtable customRoomProperties, string[] propsToListInLobby)
    {
        if (!connected || room != null) return false;
        room = new Room { name = roomName ?? Guid.NewGuid().ToString() };
        if (customRoomProperties != null) room.SetCustomProperties(customRoomProperties);
        SendMonoMessage("OnCreatedRoom", null);
        SendMonoMessage("OnJoinedRoom", null);
        return true;
    }

    /// <summary>Joins a room by name: only the room this player is already in exists here.</summary>
    public static bool JoinRoom(string roomName)
    {
        if (!connected) return false;
        if (room == null || room.name != roomName) SendMonoMessage("OnPhotonJoinRoomFailed", null);
        return true;
    }

    public static void LeaveRoom()
    {
        if (room == null) return;
        room = null;
        SendMonoMessage("OnLeftRoom", null);
    }

    /// <summary>Instantiates the prefab of that name from Resources as this player's networked object.</summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
    {
        var prefab = Resources.Load(prefabName) as GameObject;
        if (prefab == null) { Debug.LogWarning("PhotonNetwork.Instantiate: no prefab '" + prefabName + "' in Resources"); return null; }
        // The ids go on the prefab's views before cloning, so the clone's Awake already sees them.
        var views = prefab.GetComponentsInChildren<PhotonView>();
        var saved = views.Select(v => new[] { v.viewID, v.ownerId }).ToArray();
        foreach (var v in views) { v.viewID = player.ID * 1000 + ++lastViewNumber; v.ownerId = player.ID; }
        var go = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
        for (int i = 0; i < views.Length; i++) { views[i].viewID = saved[i][0]; views[i].ownerId = saved[i][1]; }
        go.SendMessage("OnPhotonInstantiate", new PhotonMessageInfo(player), SendMessageOptions.DontRequireReceiver);
        return go;
    }

    /// <summary>A PUN callback: sent to every active GameObject, reaching disabled scripts too.</summary>
    static void SendMonoMessage(string method, object value)
    {
        foreach (GameObject go in UnityEngine.Object.FindObjectsOfType(typeof(GameObject)))
            if (go) go.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
    }
}
