// Stand-in for the engine's rendering data: meshes, renderers, materials, textures, sprites,
// cameras, line renderers and particle systems. Nothing is drawn; renderers only track whether
// the main camera sees their bounds. Our own code, written from the game's callers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];
		public Vector2[] uv = new Vector2[0];
		public Color[] colors = new Color[0];
		public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; colors = new Color[0]; }
		public void Optimize() { }
	}

	public class MeshFilter : Component
	{
		Mesh m_mesh;
		/// <summary>
		/// Here mesh hands back the filter's own mesh object, the same one sharedMesh returns.
		/// Unity gives the filter a private copy on the first read of mesh, so an edit made through
		/// mesh does not reach other filters sharing that mesh.
		/// </summary>
		public Mesh mesh { get { if (m_mesh == null) m_mesh = new Mesh(); return m_mesh; } set { m_mesh = value; } }
		public Mesh sharedMesh { get { return m_mesh; } set { m_mesh = value; } }
	}

	public class Shader : Object
	{
		/// <summary>
		/// Every name gives a new shader in this stub, while Unity's Shader.Find returns null for a
		/// shader it cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		Color[] pixels;
		public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
		public Color GetPixel(int x, int y) { return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]; }
		public void Apply() { }
	}

	public class Material : Object
	{
		public Shader shader;
		public Texture mainTexture;
		public Color color = Color.white;
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source.shader; mainTexture = source.mainTexture; color = source.color; }
		public Texture GetTexture(int nameID) { return mainTexture; }
		public Texture GetTexture(string name) { return mainTexture; }
	}

	public class Sprite : Object
	{
		public Texture2D texture;
		public Rect rect;
		public Vector2 pivot;
		public float pixelsPerUnit = 100;
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100)
		{
			return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit };
		}
	}

	public class MaterialPropertyBlock
	{
		readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
		public void AddVector(string name, Vector4 value) { vectors[name] = value; }
		public Vector4 GetVector(string name) { Vector4 v; return vectors.TryGetValue(name, out v) ? v : Vector4.zero; }
		public void Clear() { vectors.Clear(); }
		internal void CopyFrom(MaterialPropertyBlock o) { vectors.Clear(); foreach (var p in o.vectors) vectors[p.Key] = p.Value; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		/// <summary>
		/// Reading material here returns the shared material itself. Unity makes a copy for this
		/// renderer on first access, so a change made through material here also shows on every
		/// renderer using that material.
		/// </summary>
		public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
		public string sortingLayerName = "Default";
		public int sortingLayerID;
		public int sortingOrder;
		public bool receiveShadows;
		public bool castShadows;
		[NonSerialized] MaterialPropertyBlock block = new MaterialPropertyBlock();
		[NonSerialized] bool wasSeen;
		public void GetPropertyBlock(MaterialPropertyBlock dest) { dest.CopyFrom(block ?? (block = new MaterialPropertyBlock())); }
		public void SetPropertyBlock(MaterialPropertyBlock src) { (block ?? (block = new MaterialPropertyBlock())).CopyFrom(src); }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		// Sends OnBecameInvisible when the bounds leave the main camera's view after being in it.
		internal override void Advance()
		{
			Camera cam = Camera.main;
			if (cam == null || !enabled) return;
			Rect view = cam.ViewRect();
			Bounds b = bounds;
			bool seen = b.max.x >= view.xMin && b.min.x <= view.xMax && b.max.y >= view.yMin && b.min.y <= view.yMax;
			if (wasSeen && !seen)
			{
				wasSeen = false;
				foreach (Component c in gameObject.components.ToArray())
					if (c is MonoBehaviour && !c.destroyed) StandIn.Send(c, "OnBecameInvisible");
			}
			else if (seen) wasSeen = true;
		}
	}

	public class MeshRenderer : Renderer
	{
		public override Bounds bounds
		{
			get
			{
				MeshFilter f = GetComponent<MeshFilter>();
				if (f == null || f.sharedMesh == null || f.sharedMesh.vertices.Length == 0) return base.bounds;
				return EdgeCollider2D.PointBounds(f.sharedMesh.vertices.Select(v => (Vector2)transform.TransformPoint(v)));
			}
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public override Bounds bounds
		{
			get
			{
				if (sprite == null) return base.bounds;
				Vector3 s = transform.lossyScale;
				Vector2 size = sprite.rect.size / sprite.pixelsPerUnit;
				return new Bounds(transform.position, new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0));
			}
		}
	}

	public class LineRenderer : Renderer
	{
		Vector3[] positions = new Vector3[0];
		public int positionCount { get { return positions.Length; } set { Array.Resize(ref positions, value); } }
		public void SetVertexCount(int count) { positionCount = count; }
		public void SetPosition(int index, Vector3 p)
		{
			if (index < 0 || index >= positions.Length) throw new IndexOutOfRangeException("LineRenderer.SetPosition index out of bounds!");
			positions[index] = p;
		}
		public Vector3 GetPosition(int index) { return positions[index]; }
		public void SetColors(Color start, Color end) { }
		public void SetWidth(float start, float end) { }
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
		public void Play() { enableEmission = true; }
		public void Stop() { enableEmission = false; }
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public float aspect = 16f / 9f;
		public static Camera main
		{
			get
			{
				foreach (GameObject go in StandIn.SceneObjects())
					if (go.activeInHierarchy) { Camera c = go.GetComponent<Camera>(); if (c != null && c.enabled) return c; }
				return null;
			}
		}
		internal Rect ViewRect()
		{
			float h = orthographicSize * 2, w = h * aspect;
			Vector3 p = transform.position;
			return new Rect(p.x - w / 2, p.y - h / 2, w, h);
		}
	}
}
