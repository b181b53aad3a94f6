using UnityEngine;

/// <summary>
/// Same ring-buffer mesh builder as Meshtrail, but with 50 slots and a 0.1 lift off the ground.
/// </summary>
[System.Serializable]
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class Skidmarks : MonoBehaviour 
{
	/// <summary>
	/// The slot count is private and read in Awake; the whole mesh holds at most 50 quads.
	/// </summary>
	private int maxMarks = 50;// maximum number of skidmarks
	private float groundOffset = 0.1f;// groundOffset depth offset (to avoid z-fighting)
	[HideInInspector]
	public float minDistance = 3;	// minimum distance from previous trail

	private int indexShift;

	private int numMarks;
	private Mesh mesh;
	private int cframe; // hack to avoid updating multiple times per frame
	private markSection[] skidmarks; // skidmarks data
	private bool updated = false; // track if skidmarks were updated this frame

	void Awake()
	{
		mesh = ((MeshFilter)GetComponent(typeof (MeshFilter))).mesh;
		skidmarks = new markSection[maxMarks];
		for (var i = 0; i < maxMarks; i++)
		{
			skidmarks[i] = new markSection();
		}
		
		if (((MeshFilter)GetComponent(typeof(MeshFilter))).mesh==null)
			((MeshFilter)GetComponent(typeof (MeshFilter))).mesh = new Mesh();
	}

	/// <summary>
	/// Returns the running index to chain the next mark, or -1 for negative intensity. Pass -1 as
	/// lastIndex to start a new trail.
	/// </summary>
	public int AddSkidMark(Vector3 pos, Vector3 normal, float intensity, int lastIndex, float markWidth)
	{
		if (intensity > 1) intensity = 1;

		if (intensity < 0)
			return -1;

		// place a new skidmark
		var curIndex = numMarks % maxMarks;
		var curSkidMark = skidmarks[curIndex];

		curSkidMark.pos = pos + normal * groundOffset;
		curSkidMark.normal = normal;
		curSkidMark.intensity = intensity;
		curSkidMark.lastIndex = lastIndex;

		if (lastIndex != -1)
		{
			// Example: running index 53 lands in slot 3 of 50.
			var last = skidmarks[lastIndex % maxMarks];

			//find and set the tangent and binormals
			var dir = curSkidMark.pos - last.pos;
			// Side direction is perpendicular to travel and to the normal. A zero-length step
			// gives a zero vector and a degenerate quad.
			var sideDir = Vector3.Cross(dir, normal).normalized;
			curSkidMark.posl = curSkidMark.pos + sideDir * markWidth * 0.5f;
			curSkidMark.posr = curSkidMark.pos - sideDir * markWidth * 0.5f;

			curSkidMark.tangent = new Vector4(sideDir.x, sideDir.y, sideDir.z, 1.0f);

			//if last one is the first of the section
			if (last.lastIndex == -1)
			{
				//Calculate the section's first tangent
				last.tangent = curSkidMark.tangent;

				//Calculate the section's first left and right positions according to direction
				last.posl = last.pos + (sideDir * markWidth * 0.50f);
				last.posr = last.pos - (sideDir * markWidth * 0.50f);
			}
		}

		numMarks++;
		updated = true;

        //return the marks index
		return numMarks - 1;
	}

	public void LateUpdate()
	{
		//only update once per frame
		if (!updated)
			return;
		// The flag resets here, so frames without new marks leave the mesh as it is.
		updated = false;

		mesh.Clear();

		// Counting before filling keeps every array exactly count*4 or count*6 long.
		var count = 0;
		for (var i = 0; i < numMarks && i < maxMarks; i++)
		{
			// Marks whose predecessor is already overwritten are skipped. Example: numMarks 60
			// needs lastIndex above 10.
			if (skidmarks[i].lastIndex != -1 && skidmarks[i].lastIndex > numMarks - maxMarks)
				count++;
		}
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

                // Alpha holds intensity, so faded marks depend on the material reading vertex
                // alpha.
                colors[count * 4 + 0] = new Color(0, 0, 0, last.intensity);
                colors[count * 4 + 1] = new Color(0, 0, 0, last.intensity);
                colors[count * 4 + 2] = new Color(0, 0, 0, curr.intensity);
                colors[count * 4 + 3] = new Color(0, 0, 0, curr.intensity);


				uvs[count * 4 + 0] = new Vector2(0, 0);
				uvs[count * 4 + 1] = new Vector2(1, 0);
				uvs[count * 4 + 2] = new Vector2(0, 1);
				uvs[count * 4 + 3] = new Vector2(1, 1);

				//Two triangles - clockwise vertex order
				tris[count * 6 + 0] = count * 4 + 0;//1. first triangle
				tris[count * 6 + 2] = count * 4 + 1;

				tris[count * 6 + 1] = count * 4 + 2;
				
				tris[count * 6 + 3] = count * 4 + 2;//1. second triangle
				tris[count * 6 + 5] = count * 4 + 1;

				tris[count * 6 + 4] = count * 4 + 3;

				count++;
			}
		}

			// The mesh was cleared earlier, so the new triangles index only into these vertices.
			mesh.vertices = vertices;
			mesh.normals = normals;
			mesh.tangents = tangents;
			mesh.triangles = tris;
			mesh.colors = colors;
			mesh.uv = uvs;
	}
	
	public void Main () {}
}
