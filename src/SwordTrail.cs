/*
 * Draws a ribbon mesh behind a weapon by sampling two transforms each frame and keeping the last
 * four pairs of positions. Awake builds the mesh, triangles and UVs once. Initialize snaps all
 * stored pairs to the current positions and starts a timed run. LateUpdate shifts in a new pair
 * and rebuilds the vertices until the timeout passes, when Stop hides the renderer. The object is
 * held at the origin so world positions serve as local vertices.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class SwordTrail : MonoBehaviour
{	
	static int MAX_POINTS = 4;
	static int VERTEX_COUNT = MAX_POINTS * 2;
	
	Vector3[] vertices = new Vector3[VERTEX_COUNT];
	Vector2[] uvs = new Vector2[VERTEX_COUNT];
	int[] tris = new int[VERTEX_COUNT * 3];

	public Transform primaryPoint;
	public Transform secondaryPoint;
	
	// Timeout out of the trail so it stops after a while
	float timeout = 1.0f;
	
	Mesh mesh;
	Vector3[] points;
	
	Transform trans;
	
	bool activeTrail;
	float timeCounter;
	
	public void Initialize(float timeout = 1.0f)
	{
		// A negative timeout clamps to 0, which stops the trail on the first frame with a positive
		// deltaTime.
		this.timeout = Mathf.Max(0, timeout);
		timeCounter = 0;
		GetComponent<Renderer>().enabled = true;
		// points is only allocated in Awake, so a call before Awake enables the renderer but
		// leaves the trail inactive.
		if (points != null)
		{
			activeTrail = true;
				
			// HACK: During the attack the trail is recalled twice.
			// The first call enables it, but it doesn't reset the timeCounter
			// leading to cutting the trail in the middle of the attack.
			// It needs to start from the new location.
			Vector3 p0 = primaryPoint.position;
			Vector3 p1 = secondaryPoint.position;
			
			// Even slots hold primaryPoint and odd slots secondaryPoint, and slots 0 and 1 are the
			// newest pair.
			for (int i = 0; i < MAX_POINTS; i++)
			{
				points[i * 2] = p0;
				points[i * 2 + 1] = p1;
			}
		}
	}
	
	public void Stop()
	{
		trans.position = Vector3.zero;
		trans.rotation = Quaternion.identity;
		
		timeCounter = 0;
		activeTrail = false;	
		GetComponent<Renderer>().enabled = false;
	}
	
	public void Awake ()
	{
		// Two positions per sample gives 8 entries, which matches VERTEX_COUNT.
		points = new Vector3[MAX_POINTS * 2];
		
		trans = transform;
		
		mesh = new Mesh();

		MeshFilter meshFilter = gameObject.GetComponent< MeshFilter >();
		
		if (meshFilter)
		{
			meshFilter.sharedMesh = mesh;
		}
		
		int i;
		
		// Three quads join the four samples, each made of two triangles over vertices 2i to 2i+3;
		// for example, i=1 gives (4,3,2) and (3,4,5).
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
			
			// V falls from 1 at the newest pair through 0.75 and 0.5 to 0 at the oldest pair.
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
	}
	
	public void UpdatePoints ()
	{
		if (Time.deltaTime > 0)
		{
			Vector3 p0 = primaryPoint.position;
			Vector3 p1 = secondaryPoint.position;
			
			// Shifts every pair two slots toward the end, dropping the oldest; this is skipped
			// while deltaTime is 0.
			for (int i = MAX_POINTS * 2 - 1; i > 1; i--)
			{
				points[i] = points[i - 2];
			}
			
			points[1] = p1;
			points[0] = p0;
		}
	}
	
	public void LateUpdate ()
	{	
		// With position and rotation reset, the world-space points can be used directly as local
		// vertex coordinates.
		trans.position = Vector3.zero;
		trans.rotation = Quaternion.identity;
		
		if (activeTrail)
		{
			timeCounter += Time.deltaTime;
			
			// Stop runs before the last UpdatePoints and BuildMesh, so the mesh is rebuilt once
			// more after the renderer is already hidden.
			if (timeCounter > timeout)
			{
				Stop();
			}
			
			UpdatePoints();
		
			BuildMesh();
		}
	}
	
	public void BuildMesh()
	{		
		int i;
		
		for (i = 0; i < MAX_POINTS; ++i)
		{
			// Vertices copy points one-to-one, so the pair order used by tris and uvs is the
			// sample order.
			vertices[i * 2] = points[i * 2];
			vertices[i * 2 + 1] = points[i * 2 + 1];
		}
		
		mesh.vertices = vertices;
		// The bounds must follow the moved vertices, or culling would use stale bounds.
		mesh.RecalculateBounds();
	}
}
