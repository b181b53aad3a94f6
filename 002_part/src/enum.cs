/*
 * Declares shared enumerations, three callback interfaces and one plain data struct; none of it
 * holds logic, so behaviour comes from code that switches on these values or implements these
 * interfaces.
 */
using UnityEngine;

public enum AIState {
	Idle,
	Patrol,
	Attacking,
	TurnPosition
}
public enum CloudRegionCode {
	eu,
	us,
	asia,
	jp,
	none
}
public enum ConnectionState {
    Disconnected,
    Connecting,
    Connected,
    Disconnecting,
    InitializingApplication,
}
/// <summary>
/// Backed by byte with explicit values, so None takes 255, far from the low codes.
/// </summary>
public enum CustomAuthenticationType : byte {
	Custom = 0,
	Steam = 1,
	Facebook = 2,
	None = byte.MaxValue
}
/// <summary>
/// The values are +1 and -1, so the integer value can serve directly as a direction sign.
/// </summary>
public enum FollowDirection { 
	Forward=1, 
	Back=-1 
}
public enum GlassType {
	SINGLE,
	DIVIDED
}
public interface IPunObservable {
	void OnPhotonSerializeView (PhotonStream stream, PhotonMessageInfo info);
}
/// <summary>
/// Implementers get three callbacks, each passed the collider and the reporting Radar.
/// </summary>
public interface IRadarReceiver {
	void OnRadarEnter(Collider other, Radar sender);
	void OnRadarExit(Collider other, Radar sender);
	void OnRadarStay(Collider other, Radar sender);
}
/// <summary>
/// Init takes the map; OnBlockGenerateBefore returns a TerraVol.Block for a position, and the two
/// chunk hooks each receive the Chunk.
/// </summary>
public interface ITerraVolEnhance {
	void Init(TerraMap map);
	TerraVol.Block OnBlockGenerateBefore(TerraVol.Vector3i position);
	void OnChunkBuildBefore(Chunk chunk);
	void OnChunkBuildAfter(Chunk chunk);
}
internal enum JoinType {
	CreateGame,
	JoinGame,
	JoinRandomGame,
	JoinOrCreateOnDemand
}
public enum LegCyclePhase {
	Stance,
	Lift,
	Flight,
	Land
}
public enum LightShaftsShadowmapMode {
	Dynamic,
	Static
}
/// <summary>
/// The values skip 1, so SqlLobby is 2 rather than the next sequential value.
/// </summary>
public enum LobbyType : byte {
	Default,
	SqlLobby = 2
}
public enum MatchmakingMode : byte {
	FillRoom,
	SerialMatching,
	RandomMatching
}
[System.Serializable]
public enum MotionType 
{
	WalkCycle,
	Grounded
}
public enum NavMode {
	Third,
	Cockpit,
	None
}
public enum OnSerializeRigidBody
{
	OnlyVelocity,
	OnlyAngularVelocity,
	All
}
public enum OnSerializeTransform
{
    OnlyPosition,
    OnlyRotation,
    OnlyScale,
    PositionAndRotation,
    All
}
public enum PhotonLogLevel {
	ErrorsOnly,
	Informational,
	Full
}
public enum ServerConnection {
    MasterServer,
    GameServer,
    NameServer
}
public enum TargetBehavior { 
	Static,
	Moving,
	Flying	
}
public enum TargetType 
{
	DestroyableObject,
	UseObject,
	Default,
	None
}

/// <summary>
/// A value type, so copies share no state; isAdded defaults to false.
/// </summary>
public struct TerrainPathCell
{
	public float heightAtCell;
	public Vector2 position;
	public bool isAdded;
}
public enum ViewSynchronization
{
	Off,
	ReliableDeltaCompressed,
	Unreliable,
	UnreliableOnChange
}
