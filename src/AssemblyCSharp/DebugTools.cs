/*
 * Static helpers for visual debugging: reading a 2D collider's size and offset, drawing gizmo
 * rectangles, building a red LineRenderer circle, plotting a pixel circle into a texture, and
 * caching one-pixel textures per color in the shared colors dictionary.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
namespace AssemblyCSharp{
	public class DebugTools{
		public static Dictionary<String, Texture2D> colors = new Dictionary<string, Texture2D>();
		public static string debugText = string.Empty;
		/// <summary>
		/// A box collider's size comes back as stored, while a circle's diameter is multiplied by
		/// the transform's local scale per axis: radius 0.5 with scale (2, 1) gives (2, 1). No
		/// collider, or another shape, gives zero.
		/// </summary>
		public static Vector2 GetColliderSize(GameObject obj){
			if(obj.GetComponent<Collider2D>() is BoxCollider2D){
				return ((BoxCollider2D)obj.GetComponent<Collider2D>()).size;
			}
			if(obj.GetComponent<Collider2D>() is CircleCollider2D){
				float diameter = ((CircleCollider2D)obj.GetComponent<Collider2D>()).radius * 2f;
				return new Vector2(diameter * obj.transform.localScale.x, diameter * obj.transform.localScale.y);
			}
			return Vector2.zero;
		}
		public static Vector2 GetColliderVenter(GameObject obj){
			if(obj.GetComponent<Collider2D>() is BoxCollider2D){
				return ((BoxCollider2D)obj.GetComponent<Collider2D>()).offset;
			}
			if(obj.GetComponent<Collider2D>() is CircleCollider2D){
				return ((CircleCollider2D)obj.GetComponent<Collider2D>()).offset;
			}
			return Vector2.zero;
		}
		/// <summary>
		/// Only the rect's width and height are used; the box is centred on pos and drawn at z -10.
		/// </summary>
		public static void GizmosDrawRect(Vector3 pos, Rect rect){
			float halfWidth = rect.width / 2f;
			float halfHeight = rect.height / 2f;
			Gizmos.DrawLine(new Vector3(pos.x - halfWidth, pos.y - halfHeight, -10f), new Vector3(pos.x + halfWidth, pos.y - halfHeight, -10f));
			Gizmos.DrawLine(new Vector3(pos.x + halfWidth, pos.y - halfHeight, -10f), new Vector3(pos.x + halfWidth, pos.y + halfHeight, -10f));
			Gizmos.DrawLine(new Vector3(pos.x + halfWidth, pos.y + halfHeight, -10f), new Vector3(pos.x - halfWidth, pos.y + halfHeight, -10f));
			Gizmos.DrawLine(new Vector3(pos.x - halfWidth, pos.y + halfHeight, -10f), new Vector3(pos.x - halfWidth, pos.y - halfHeight, -10f));
		}
		/// <summary>
		/// Midpoint circle: each step plots one octant point and its seven mirrors, and x steps
		/// inward when the error turns positive; for r = 2, x drops from 2 to 1 at i = 1 and i ends
		/// at 2. Pixels are only set, so the caller must Apply the texture.
		/// </summary>
		private static void drawCircle(Texture2D tex, int cx, int cy, int r, Color col) {
			int x = r;
			float radiusError = 0f - r;

			float endX = Mathf.Ceil(r / Mathf.Sqrt(2));
			for (int i = 0; i <= endX; i ++) {
				tex.SetPixel(cx + i, cy + x, col);
				tex.SetPixel(cx + i, cy - x, col);
				tex.SetPixel(cx - i, cy + x, col);
				tex.SetPixel(cx - i, cy - x, col);
				tex.SetPixel(cx + x, cy + i, col);
				tex.SetPixel(cx - x, cy + i, col);
				tex.SetPixel(cx + x, cy - i, col);
				tex.SetPixel(cx - x, cy - i, col);
				radiusError += 2 * i + 1;
				if (radiusError > 0f) {
					radiusError += 2 - 2 * x--;
				}

			}
		}
		public static GameObject debugCircle(float r){
			GameObject debugObject = new GameObject("debugObject");
			float deltaTheta = 0.1f;
			// theta is a vertex count, not an angle: the loop sets one position per step of 2π/0.1,
			// 63 in all.
			float theta = 2* Mathf.PI / deltaTheta;
			LineRenderer lineRenderer = debugObject.AddComponent<LineRenderer>();
			lineRenderer.material = new Material(Shader.Find("Particles/Additive"));
			lineRenderer.SetColors( Color.red, Color.red );
			lineRenderer.SetWidth(0.2f, 0.2f);
			// Vertex count and loop both derive from deltaTheta, so changing the step keeps them
			// matched; a count below the loop's steps would make SetPosition index past the end.
			lineRenderer.SetVertexCount( Mathf.CeilToInt(theta) );
			int i = 0;
			float xpos =0f;
			float ypos = 0f;
			for( float angle = 0; angle < 2*Mathf.PI; angle += deltaTheta ) {
				xpos = r*Mathf.Cos( angle );
				ypos = r*Mathf.Sin( angle );
				Vector3 pos = new Vector3(xpos,ypos, 0);
				lineRenderer.SetPosition( i, pos );
				i++;
			}
			return debugObject;
		}
		public static void DrawQuad ( Rect position, Color color ) {
			Texture2D texture;
			// Colors whose ToString matches share one cached texture; only the first request
			// creates and uploads it.
			if(!colors.ContainsKey(color.ToString())){
				 texture = new Texture2D( 1, 1 );
				texture.SetPixel(0,0,color);
				texture.Apply();
				colors.Add(color.ToString(), texture);
			}else{
				texture = colors[color.ToString()];
			}
		}
	}
}
