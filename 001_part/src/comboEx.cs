/*
 * Empty component with only a constructor and an empty Main method.
 */
using System;
using UnityEngine;

[Serializable]
public class comboEx : MonoBehaviour
{
	public comboEx()
	{
	}

	public virtual void Main()
	{
	}
}
