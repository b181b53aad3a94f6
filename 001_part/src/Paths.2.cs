using UnityEngine;
using System;

[Serializable]
public partial class Paths : MonoBehaviour {
	
	/// <summary>
	/// Empty entry point; the class holds no other behaviour.
	/// </summary>
	public virtual void Main () 
	{
	}
}
