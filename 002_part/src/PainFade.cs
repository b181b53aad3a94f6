using UnityEngine;
using System.Collections;

//makes surrounding blink red and fade from red like the player has been hurt.
//also handles removing the texture that is applied to GUITexture (bad GC usage)
public class PainFade : MonoBehaviour {
	[HideInInspector]
	public GameObject painFadeObj;
	public void FadeIn(Color color, float fadeLength) {
		
		// A 1x1 texture of the given color, which the GUITexture stretches over the whole screen.
		Texture2D myTexture2D = new Texture2D(1, 1);  
      	myTexture2D.SetPixel(0, 0, color);
		myTexture2D.Apply();
		
		painFadeObj.layer = 14; //"GUI" Layer
		painFadeObj.AddComponent<GUITexture>();
		
		// Viewport coordinates, so 0.5,0.5 is the screen centre; the large z draws it above other
		// GUI elements.
		painFadeObj.transform.position = new Vector3(0.5f,0.5f,1000.0f);
		painFadeObj.guiTexture.texture = myTexture2D;
			
		StartCoroutine(DoFade(fadeLength, true)); //true means to delete GUITexture
	}
	
	//coroutine to reduce the alpha in from full (min 0) over a period of FadeLength
	IEnumerator DoFade(float fadeLength, bool destroyTexture) {
		//calculate fade start
		Vector4 tempColorVec = (Vector4)guiTexture.color;
		tempColorVec.w = 0.0f;
		guiTexture.color =(Color)tempColorVec;
		
		float time=0.0f;
		while(time <fadeLength) {
			time +=Time.deltaTime;
			// Alpha falls from 1 at time 0 to 0 at fadeLength, clamped; with fadeLength 0.5, time
			// 0.25 gives 0.5.
			tempColorVec.w = Mathf.InverseLerp(fadeLength, 0.0f, time);
			guiTexture.color = (Color)tempColorVec;
			yield return 0;
		}
		
		//fade has finished, we can destroy everything
		Destroy (gameObject);
		// A runtime-created texture is not freed with the object, so it is destroyed here.
		if(destroyTexture) 
			Destroy (guiTexture.texture);
	}
}
