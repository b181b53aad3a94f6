using UnityEngine;

/// <summary>
/// A see-through force field's material: setOrigAlpha sets the alpha it rests at (Car.assignTeam
/// for the enemy base's field), setAlpha shows it at another (a bullet's hit), from which it fades
/// back to rest.
/// </summary>
public class FadeShader : MonoBehaviour
{
	public float fadeSpeed = 1;
	float origAlpha = 1;

	public void setOrigAlpha(float alpha)
	{
		origAlpha = alpha;
		setAlpha(alpha);
	}

	public void setAlpha(float alpha)
	{
		Color c = renderer.material.color;
		c.a = alpha;
		renderer.material.color = c;
	}

	void Update()
	{
		setAlpha(Mathf.Lerp(renderer.material.color.a, origAlpha, Time.deltaTime * fadeSpeed));
	}
}
