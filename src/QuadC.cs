/*
 * Builds a row of textured quads on the MeshFilter's mesh at Start or when Build is called. Each
 * segment is a rectangle shaped to the aspect ratio of UVRect, and every segment shows the same
 * UVRect region of the material. Segments lie side by side along x, each pulled back by the
 * overlap share of its width. The renderer and filter are looked up lazily, so Build can run again
 * after fields change.
 */
using UnityEngine;


public class QuadC : MonoBehaviour {
	
	protected Vector3[] vertices;
    public int size = 1;
    /// <summary>
    /// Number of quads in the row. It sets the array sizes of 4 vertices and 6 triangle indices per
    /// quad.
    /// </summary>
    public int segments = 1;
    public Rect _UVRect = new Rect(0, 0, 1, 1);
    public Rect UVRect
    {
        get
        {
            return _UVRect;
        }

        set
        {
            _UVRect = value;
        }
    }
    public Material material;
    /// <summary>
    /// Share of a segment's width that overlaps the segment before it.
    /// </summary>
    public Vector2 overlap = Vector2.zero;
    protected MeshFilter meshFilter;
    protected Mesh mesh;
    protected MeshRenderer renderer;
    protected Vector2[] uvCoords;
    protected Color[] colors;
    protected int[] triangles; 
	
	void Start () {
		Build();
	}
	
	void OnEnable () {
	}
	
	public void Build()
	{
        if (renderer == null)
        {
            renderer = this.GetComponent<MeshRenderer>();
        }

        if (meshFilter == null)
        {
            meshFilter = this.GetComponent<MeshFilter>();
        }

        // Assigns the material only when it differs; sharedMaterial is used since reading
        // renderer.material creates a new instance.
        if (renderer.sharedMaterial == null || renderer.sharedMaterial != material)
        {
            renderer.sharedMaterial = material;
        }

        mesh = meshFilter.mesh;
        vertices = new Vector3[segments * 4];
        uvCoords = new Vector2[segments * 4];
        triangles = new int[segments * 6];

        Texture tex = material.GetTexture(0);

        Vector2 scale = Vector2.one;

        // The longer side of the UV rect becomes 1. For example, a rect 0.5 wide and 0.25 high
        // gives scale (1, 0.5).
        if(_UVRect.width>_UVRect.height)
        {
            scale.Set(1, Mathf.Abs(_UVRect.height)/_UVRect.width);
        } else
        {
            scale.Set(_UVRect.width/Mathf.Abs(_UVRect.height), 1);
        }
        for (int i = 0; i < segments; i++)
		{
            // For example, with scale.x 1 and overlap.x 0.25, segment 2 starts at 2 - 0.5 = 1.5.
            float x1 = i*(scale.x)-(scale.x*overlap.x*i);
            float x2 = x1 + scale.x;

			float y2 = scale.y;
			vertices[i*4] 	= new Vector3(x1, 0, 0);
			vertices[i*4 + 1] = new Vector3(x2, 0, 0);
			vertices[i*4 + 2] = new Vector3(x2, y2, 0);
			vertices[i*4 + 3] = new Vector3(x1, y2, 0);

			// The bottom vertices take the rect's yMax and the top vertices its y.
			uvCoords[i*4] 	= new Vector2(UVRect.x, 					UVRect.yMax);
			uvCoords[i*4 + 1] = new Vector2(UVRect.xMax, 				UVRect.yMax);
			uvCoords[i*4 + 2] = new Vector2(UVRect.xMax, 				UVRect.y);
			uvCoords[i*4 + 3] = new Vector2(UVRect.x,					UVRect.y);
			
			// Two triangles per quad, (3,1,0) and (3,2,1), offset by 4 for each segment.
			triangles[(i)*6 + 0] = 3 + i*4;
			triangles[(i)*6 + 1] = 1 + i*4;
			triangles[(i)*6 + 2] = 0 + i*4;
			
			triangles[(i)*6 + 3] = 3 + i*4;
			triangles[(i)*6 + 4] = 2 + i*4;
			triangles[(i)*6 + 5] = 1 + i*4;
		}
		refreshMesh();
	}
	
	private void refreshMesh()
	{
		// Clearing first removes the old triangles before the new vertex array is set, so no
		// triangle points past the vertices.
		mesh.Clear();
	    mesh.vertices = vertices;
		 
		mesh.triangles = triangles;
	    mesh.uv = uvCoords;
		mesh.Optimize();
	}
}
