using UnityEngine;

//health text display in the corner
public class HealthText : MonoBehaviour {
	
	public float healthGui;
	public Color textColor; //set the color of the text

	public float horizontalOffset = 0.0425f;
	public float verticalOffset = 0.075f;
	
	void Start () {
		guiText.material.color = textColor;
	}
	
	// Update is called once per frame
	void Update () {
		guiText.text = "Health : " + healthGui.ToString();
		// Recomputed every frame so the offset follows resolution changes; 1920 wide times 0.0425
		// gives about 82 pixels.
		guiText.pixelOffset = new Vector2(Screen.width * horizontalOffset, Screen.height * verticalOffset);
	}
}
