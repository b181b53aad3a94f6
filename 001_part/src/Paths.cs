using UnityEngine;
using System;
using System.Collections.Generic;
using MiniJSON;


[System.Serializable]
public partial class Paths : MonoBehaviour {

	/// <summary>
	/// Ordered points making up the track's paths.
	/// </summary>
	public UnityScript.Lang.Array points;
	/// <summary>
	/// Index of the path that holds the finish line.
	/// </summary>
	public int pFinishLinePathNum;
	
	private Game g;
	
	/// <summary>
	/// Loads the current level's points, in track order, from the text asset "Paths/" + level name: a JSON
	/// array of {"position":[x,y,z],"rotation":[x,y,z,w]}. A level without one has no points.
	/// </summary>
	public Paths ()
	{
		points = new UnityScript.Lang.Array();
		TextAsset data = Resources.Load("Paths/" + Application.loadedLevelName) as TextAsset;
		if (data == null) return;
		foreach (object o in (List<object>) Json.Deserialize(data.text)) {
			Dictionary<string, object> pt = (Dictionary<string, object>) o;
			List<object> p = (List<object>) pt["position"];
			List<object> r = (List<object>) pt["rotation"];
			points.push(new Point(new Vector3(Convert.ToSingle(p[0]), Convert.ToSingle(p[1]), Convert.ToSingle(p[2])),
				new Quaternion(Convert.ToSingle(r[0]), Convert.ToSingle(r[1]), Convert.ToSingle(r[2]), Convert.ToSingle(r[3]))));
		}
	}
	
	/// <summary>
	/// Empty entry point, left from the UnityScript original.
	/// </summary>
	public virtual void Main () 
	{
	}
}
