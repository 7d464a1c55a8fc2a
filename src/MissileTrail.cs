using UnityEngine;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class MissileTrail : MonoBehaviour
{
	/// <summary>
	/// Four points give three quads; the per-segment steps in UpdatePoints are written out for
	/// exactly four, so this value cannot change alone.
	/// </summary>
	static int MAX_POINTS = 4;
	static int VERTEX_COUNT = MAX_POINTS * 2;
	
    public float shrinkingVelocity;
	public bool activeOnAwake = true;
	
	/// <summary>
	/// Two vertices per point, one on each side of the centre line; the triangle array is sized
	/// generously and only the first eighteen entries are used.
	/// </summary>
	Vector3[] vertices = new Vector3[VERTEX_COUNT];
	Vector2[] uvs = new Vector2[VERTEX_COUNT];
	int[] tris = new int[VERTEX_COUNT * 3];
	
	public float width = 0.15f;
	public float trailLength = 4.0f;
	public Transform target;
	
	private Vector3 trailStartPoint = Vector3.zero;
	
	Mesh mesh;
	Vector3[] points;
	
	Transform trans;
	
	bool activeTrail;
	float widthMultiplier = 1.0f;
	
	/// <summary>
	/// Does nothing before Awake has allocated points; Awake calls it once itself.
	/// </summary>
	public void Initialize()
	{
		if (points != null)
		{
			activeTrail = activeOnAwake;
			widthMultiplier = 1.0f;
			
			// HACK: a bullet will initialize aprox a millimiter away from the weapon
			// shooting, so the direction calculated by the missile will stretch
			// a possitive magnitude against such direction. If I use the next position of 
			// the target, it will draw the line behind with a clear offset, because
			// the bullet will have moved at the time this method is executed.
			// I use the current position of the transform because that offset is smaller
			// than using the next position offset.
			trailStartPoint = target.position;
			
			// All four points collapse onto one spot, so the first mesh built has zero area and
			// the trail grows from there.
			points[0] = trailStartPoint;
			points[1] = trailStartPoint;
			points[2] = trailStartPoint;
			points[3] = trailStartPoint;
			
			BuildMesh();
		}
	}
	
	public void StartTrail()
	{
		activeTrail = true;	
		GetComponent<Renderer>().enabled = true;
	}
	
	public void StopTrail()
	{
		activeTrail = false;	
		GetComponent<Renderer>().enabled = false;
	}
	
	public void Awake ()
	{
		points = new Vector3[MAX_POINTS];
		
		trans = transform;
		
		mesh = new Mesh();

		MeshFilter meshFilter = gameObject.GetComponent< MeshFilter >();
		
		if (meshFilter)
		{
			meshFilter.sharedMesh = mesh;
		}
		
		int i;
		
		for (i = 0;  i < MAX_POINTS - 1; ++i)
		{
			// assign the triangles
			int offsetTri = i * 6;
			int offsetVertex = i * 2;
			tris[offsetTri + 0] = 2 + offsetVertex;
			tris[offsetTri + 1] = 1 + offsetVertex;
			tris[offsetTri + 2] = 0 + offsetVertex;
			tris[offsetTri + 3] = 1 + offsetVertex;
			tris[offsetTri + 4] = 2 + offsetVertex;
			tris[offsetTri + 5] = 3 + offsetVertex;
			
			// Rows advance by quarters of the texture, 1, 0.75, 0.5, with the last row forced to 0
			// below.
			float uvAdvance = (float)i / (float)MAX_POINTS;
			
			// assign the UVs
			uvs[i * 2 + 0] = new Vector2(0, 1 - uvAdvance);
			uvs[i * 2 + 1] = new Vector2(1, 1 - uvAdvance);
		}
		
		uvs[(MAX_POINTS - 1) * 2 + 0] = new Vector2(0, 0);
		uvs[(MAX_POINTS - 1) * 2 + 1] = new Vector2(1, 0);
		
		mesh.vertices = vertices;
		mesh.triangles = tris;
		mesh.uv = uvs;
		
		Initialize();
	}
	
	/// <summary>
	/// Drags each point toward the one ahead so no segment exceeds the clamped travel distance, and
	/// pulls a further shrinkingVelocity when a segment is longer than that. For example, with
	/// trailLength 4 and 2 units travelled, widthMultiplier is 2 * 0.25 / 4 = 0.125, reaching full
	/// width only after 16 units.
	/// </summary>
	public void UpdatePoints ()
	{
		Vector3 targetPosition = target.position;
		float distance = (targetPosition - trailStartPoint).magnitude;
		float clampedDistance = Mathf.Clamp(distance, 0.0f, trailLength);
		widthMultiplier = Mathf.Clamp01(distance * 0.25f / trailLength);
		
		// The head follows the target; the other points chase it in order, each using the point
		// already moved ahead of it.
		points [MAX_POINTS - 1] = targetPosition;
		
		Vector3 diff = points [MAX_POINTS - 1] - points [MAX_POINTS - 2];
		float segmentDistance = Mathf.Max(0, diff.magnitude - clampedDistance);
		
		if (diff.magnitude > shrinkingVelocity)
		{
			segmentDistance += shrinkingVelocity;
		}
		
		points [MAX_POINTS - 2] += diff.normalized * segmentDistance;
		
		diff = points[MAX_POINTS - 2] - points[MAX_POINTS - 3];
		segmentDistance = Mathf.Max(0, diff.magnitude - clampedDistance);
		
		if (diff.magnitude > shrinkingVelocity)
		{
			segmentDistance += shrinkingVelocity;
		}
		
		points[MAX_POINTS - 3] += diff.normalized * segmentDistance;
		
		diff = points[MAX_POINTS - 3] - points[MAX_POINTS - 4];
		segmentDistance = Mathf.Max(0, diff.magnitude - clampedDistance);
		
		if (diff.magnitude > shrinkingVelocity)
		{
			segmentDistance += shrinkingVelocity;
		}
		
		points[MAX_POINTS - 4] += diff.normalized * segmentDistance;
	}
	
	public void LateUpdate ()
	{
		// A zero delta, as when the game is paused, freezes the trail instead of shrinking it.
		if (activeTrail && Time.deltaTime > 0)
		{
			// Points are stored in world space, so the object is pinned to the origin with no
			// rotation to draw the vertices where they are.
			trans.position = Vector3.zero;
			trans.rotation = Quaternion.identity;
		
			UpdatePoints();
		
			BuildMesh();
		}
	}
	
	public void BuildMesh()
	{		
		int i;
		
		// build quad around each point
		for (i = 0; i < MAX_POINTS; ++i)
		{
			Vector3 point = points[i];
			
			// Sums the perpendiculars of the segments before and after, in the XZ plane only, so
			// inner points bend along the mitre; height never affects the width.
			Vector2 angleNorm = Vector2.zero;
			
			if (i > 0)
			{
				Vector3 diff = point - points[i - 1];
				angleNorm += new Vector2(- diff.z, diff.x).normalized;
			}
			
			if (i + 1 < MAX_POINTS)
			{
				Vector3 diff = points[i + 1] - point;
				angleNorm += new Vector2(- diff.z, diff.x).normalized;
			}
			
			// Coincident points give a zero normal, so the quad collapses instead of producing
			// invalid values.
			Vector3 normal = new Vector3(angleNorm.x, 0, angleNorm.y).normalized;
			
			vertices[i * 2 + 0] = point + normal * width * widthMultiplier;
			vertices[i * 2 + 1] = point - normal * width * widthMultiplier;
		}
		
		mesh.vertices = vertices;
		mesh.RecalculateBounds();
	}
}
