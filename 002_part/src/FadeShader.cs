using UnityEngine;

/// <summary>
/// A force field's see-through material: a bullet hit sets its alpha, which then fades back to the
/// field's own alpha (set by Car for the enemy team's field).
/// </summary>
public class FadeShader : MonoBehaviour
{
	float origAlpha = 1.0f;

	public void setOrigAlpha(float alpha)
	{
		origAlpha = alpha;
		setAlpha(alpha);
	}

	public void setAlpha(float alpha)
	{
		Color clr = renderer.material.color;
		clr.a = alpha;
		renderer.material.color = clr;
	}

	void Update()
	{
		Color clr = renderer.material.color;
		clr.a = Mathf.Lerp(clr.a, origAlpha, Time.deltaTime);
		renderer.material.color = clr;
	}
}
