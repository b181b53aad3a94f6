/*
 * Keeps a ring buffer of skidmark points and rebuilds a strip mesh from them. Callers add a point
 * with AddSkidMark and pass the index returned for their previous point, or -1 to start a new
 * strip. Only after an addition, LateUpdate makes one quad for each point that has a live
 * predecessor.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class Meshtrail : MonoBehaviour
{
	public int maxMarks = 1024;     // maximum number of skidmarks
	public float groundOffset = 0.02f;  // groundOffset depth offset (to avoid z-fighting)
	public float minDistance = 0.1f;    // minimum distance from previous trail

	private int indexShift;

	private int numMarks;
	private Mesh mesh;
	private int cframe; // hack to avoid updating multiple times per frame
	private markSection[] skidmarks;    // skidmarks data
	private bool updated = false; // track if skidmarks were updated this frame

	void Awake()
	{
		mesh = ((MeshFilter)GetComponent(typeof(MeshFilter))).mesh;
		skidmarks = new markSection[maxMarks];
		for (var i = 0; i < maxMarks; i++)
		{
			skidmarks[i] = new markSection();
		}

		if (((MeshFilter)GetComponent(typeof(MeshFilter))).mesh == null)
			((MeshFilter)GetComponent(typeof (MeshFilter))).mesh = new Mesh();
	}

	/// <summary>
	/// Returns the running index of the point, not its slot; the slot is index % maxMarks.
	/// Intensity above 1 is clamped to 1, and a negative intensity stores nothing and returns -1.
	/// </summary>
	public int AddSkidMark(Vector3 pos, Vector3 normal, float intensity, int lastIndex, float markWidth)
	{
		if (intensity > 1) intensity = 1;
		if (intensity < 0) return -1;

		// place a new skidmark
		var curIndex = numMarks % maxMarks;
		// markSection is a class, so writes through curSkidMark change the stored entry. Once
		// numMarks reaches maxMarks, this overwrites the oldest point.
		var curSkidMark = skidmarks[curIndex];

		curSkidMark.pos = pos + normal * groundOffset;
		curSkidMark.normal = normal;
		curSkidMark.intensity = intensity;
		curSkidMark.lastIndex = lastIndex;

		if (lastIndex != -1)
		{
			var last = skidmarks[lastIndex % maxMarks];

			// find and set the tangent and binormals
			var dir = curSkidMark.pos - last.pos;
			// The width runs perpendicular to both the travel direction and the normal. If a point
			// repeats the previous position, this direction is zero and the mark has no width.
			var sideDir = Vector3.Cross(dir, normal).normalized;
			curSkidMark.posl = curSkidMark.pos + sideDir * markWidth * 0.5f;
			curSkidMark.posr = curSkidMark.pos - sideDir * markWidth * 0.5f;
			curSkidMark.tangent = new Vector4(sideDir.x, sideDir.y, sideDir.z, 1.0f);

			// if last one is the first of the section
			if (last.lastIndex == -1)
			{
				// calculate the section's first tangent
				last.tangent = curSkidMark.tangent;

				// calculate the section's first left and right positions according to direction
				last.posl = last.pos + sideDir * markWidth * 0.50f;
				last.posr = last.pos - sideDir * markWidth * 0.50f;
			}
		}

		numMarks++;
		updated = true;

		// return the marks index
		return numMarks - 1;
	}

	public void LateUpdate()
	{
		// only update once per frame
		if (!updated) return;
		updated = false;

		mesh.Clear();

		var count = 0;
		for (var i = 0; i < numMarks && i < maxMarks; i++)
		{
			// Example: with maxMarks 1024 and numMarks 1030, only points whose predecessor index
			// is above 6 are drawn; slots 0 to 5 already hold indices 1024 to 1029.
			if (skidmarks[i].lastIndex != -1 && skidmarks[i].lastIndex > numMarks - maxMarks)
				count++;
		}
		// The first pass only counts quads so the arrays can be sized: four vertices and six
		// triangle indices per quad.
		var vertices = new Vector3[count * 4];
		var normals = new Vector3[count * 4];
		var tangents = new Vector4[count * 4];
		var colors = new Color[count * 4];
		var uvs = new Vector2[count * 4];
		var tris = new int[count * 6];

		count = 0;
		for (var i = 0; i < numMarks && i < maxMarks; i++)
		{
			if (skidmarks[i].lastIndex != -1 && skidmarks[i].lastIndex > numMarks - maxMarks)
			{
				var curr = skidmarks[i];
				var last = skidmarks[curr.lastIndex % maxMarks];

				vertices[count * 4 + 0] = last.posl;
				vertices[count * 4 + 1] = last.posr;
				vertices[count * 4 + 2] = curr.posl;
				vertices[count * 4 + 3] = curr.posr;

				normals[count * 4 + 0] = last.normal;
				normals[count * 4 + 1] = last.normal;
				normals[count * 4 + 2] = curr.normal;
				normals[count * 4 + 3] = curr.normal;

				tangents[count * 4 + 0] = last.tangent;
				tangents[count * 4 + 1] = last.tangent;
				tangents[count * 4 + 2] = curr.tangent;
				tangents[count * 4 + 3] = curr.tangent;

				colors[count * 4 + 0] = new Color(0, 0, 0, last.intensity);
				colors[count * 4 + 1] = new Color(0, 0, 0, last.intensity);
				colors[count * 4 + 2] = new Color(0, 0, 0, curr.intensity);
				colors[count * 4 + 3] = new Color(0, 0, 0, curr.intensity);

				// U runs across the mark, and V runs from the predecessor to the current point.
				uvs[count * 4 + 0] = new Vector2(0, 0);
				uvs[count * 4 + 1] = new Vector2(1, 0);
				uvs[count * 4 + 2] = new Vector2(0, 1);
				uvs[count * 4 + 3] = new Vector2(1, 1);

				// The two triangles are (last left, curr left, last right) and (curr left, curr
				// right, last right); the swapped index slots set this winding.
				tris[count * 6 + 0] = count * 4 + 0;
				tris[count * 6 + 2] = count * 4 + 1;
				tris[count * 6 + 1] = count * 4 + 2;
				tris[count * 6 + 3] = count * 4 + 2;
				tris[count * 6 + 5] = count * 4 + 1;
				tris[count * 6 + 4] = count * 4 + 3;

				count++;
			}
		}

		// Vertices are set before triangles because the mesh checks triangle indices against its
		// current vertex count.
		mesh.vertices = vertices;
		mesh.normals = normals;
		mesh.tangents = tangents;
		mesh.triangles = tris;
		mesh.colors = colors;
		mesh.uv = uvs;
	}
	
	public void Main () {}
}
