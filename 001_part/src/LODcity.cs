/*
 * Hides distant children of the object tagged "city" by turning their renderers off. Start caches
 * the main camera transform, builds the list, then loops forever every 0.2 s. A pass runs only
 * when the camera has moved more than 70 units since the last pass, or when forceUpdate is set. A
 * destroyed entry makes the list be rebuilt and forces another pass on the next tick.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class LODcity : MonoBehaviour
{
	private int minDist;

	private UnityScript.Lang.Array hideModels;

	private Transform camTf;

	[HideInInspector]
	public bool forceUpdate;

	public LODcity()
	{
		minDist = 400;
	}

	public virtual System.Collections.IEnumerator Start()
	{
		camTf = ((Component)Camera.main).transform;
		updateHideModels();
		Vector3 lastCamPos = camTf.position;
		while (true)
		{
			// lastCamPos changes only after a pass, so small moves add up until their total
			// distance passes 70.
			if (Vector3.Distance(lastCamPos, camTf.position) > 70f || forceUpdate)
			{
				forceUpdate = false;
				System.Collections.IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(hideModels);
				while (enumerator.MoveNext())
				{
					object current = enumerator.Current;
					if (!(current is Transform))
					{
						current = RuntimeServices.Coerce(current, typeof(Transform));
					}
					Transform transform = (Transform)current;
					// Unity treats a destroyed Transform as null; the list is rebuilt and the pass
					// is redone 0.2 s later through forceUpdate.
					if (transform == null)
					{
						updateHideModels();
						forceUpdate = true;
						break;
					}
					// Larger models stay visible farther away: with bounds extents of magnitude 10
					// the limit is 400 + 80 = 480 units.
					if (!(Vector3.Distance(transform.position, camTf.position) <= (float)minDist + ((Component)transform).renderer.bounds.extents.magnitude * 8f))
					{
						((Component)transform).renderer.enabled = false;
						UnityRuntimeServices.Update(enumerator, transform);
					}
					else
					{
						((Component)transform).renderer.enabled = true;
						UnityRuntimeServices.Update(enumerator, transform);
					}
				}
				lastCamPos = camTf.position;
			}
			yield return new WaitForSeconds(0.2f);
		}
	}

	public virtual void updateHideModels()
	{
		print("updateHideModels");
		hideModels = new UnityScript.Lang.Array();
		// With no "city" object the list stays empty and no renderer is ever changed.
		if (!(GameObject.FindGameObjectWithTag("city") == null))
		{
			Transform transform = GameObject.FindGameObjectWithTag("city").transform;
			for (int i = 0; i < transform.childCount; i++)
			{
				// Only direct children with a renderer are collected; grandchildren are not.
				if ((bool)transform.GetChild(i).renderer)
				{
					hideModels.push(transform.GetChild(i));
				}
			}
		}
	}

	public virtual void Main()
	{
	}
}
