/*
 * Plays its child AnimSeg objects one after another, in child order; each segment calls playNext
 * when it finishes. After the last child, it starts again from the first if loopSeq is set, or
 * otherwise stops the parent's animation.
 */
using UnityEngine;
using System;

[Serializable]
public class AnimSequence : MonoBehaviour {
	public bool loopSeq = true;
	private GameObject objectWithAnims;
	
	private int curAnimNum=0;
	public virtual void Awake(){
		objectWithAnims = transform.parent.gameObject;
	}
	public virtual void Start () {
	}
	
	public virtual void playSeq () {
		playNext();
	}
	
	public virtual void playNext () {
		curAnimNum++;
		
		// curAnimNum counts from one. With 3 children, values 1 to 3 play children 0 to 2, and 4
		// resets to 0 and recurses to play child 0.
		if(curAnimNum>transform.childCount){
			if(loopSeq && transform.childCount > 0){
				curAnimNum = 0;
				playNext();
			}else{
				objectWithAnims.animation.Stop();
			}
		}else{		
			StartCoroutine(((AnimSeg)transform.GetChild(curAnimNum-1).GetComponent(typeof(AnimSeg))).playAnim());
		}
	}
}
