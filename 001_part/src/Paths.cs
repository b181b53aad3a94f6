using UnityEngine;
using MiniJSON;


[System.Serializable]
public partial class Paths {

	/// <summary>
	/// Ordered points making up the track's paths.
	/// </summary>
	public UnityScript.Lang.Array points;
	/// <summary>
	/// Index of the path that holds the finish line.
	/// </summary>
	public int pFinishLinePathNum;
	
	private Game g;
	

}
