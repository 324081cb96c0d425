/*
 * Static helpers for reading controller sticks, drawing rectangle gizmos, measuring the main
 * camera's view, sizing 2D colliders and turning angles or movement into directions. Some helpers
 * build on others: getStickAngle reads getStickVec, getRect uses getCollidersize, and
 * getDirectionVec wraps getDirection.
 */
using UnityEngine;
using System;

public class ManlyTools{
	
	public static String LEFT = "L_";
	public static Vector2 getStickVec(String stickSide, int controllerID ){
		// Axis names join the side prefix, the axis and the controller ID, for example
		// "L_XAxis_1". The Y reading is negated.
		Vector2 v = new Vector2(Input.GetAxis(stickSide+"XAxis_"+controllerID), -Input.GetAxis(stickSide+"YAxis_"+controllerID));
		return v;
	}
	
	/// <summary>
	/// pos is the rectangle's centre, and each edge is drawn at z = -10.
	/// </summary>
	public static void GizmosDrawRect(Vector3 pos, Rect rect){
		Gizmos.DrawLine (new Vector3 (pos.x - rect.width / 2, pos.y - rect.height/2, -10), new Vector3 (pos.x + rect.width / 2, pos.y - rect.height/2, -10));
		Gizmos.DrawLine (new Vector3 (pos.x + rect.width / 2, pos.y - rect.height/2, -10), new Vector3 (pos.x + rect.width / 2, pos.y + rect.height/2, -10));
		Gizmos.DrawLine (new Vector3 (pos.x + rect.width / 2, pos.y + rect.height/2, -10), new Vector3 (pos.x - rect.width / 2, pos.y + rect.height/2, -10));
		Gizmos.DrawLine (new Vector3 (pos.x - rect.width / 2, pos.y + rect.height/2, -10), new Vector3 (pos.x - rect.width / 2, pos.y - rect.height/2, -10));
		
	}
	
	/// <summary>
	/// Here rect.x and rect.y are a corner, so the rectangle is not centred.
	/// </summary>
	public static void GizmosDrawRect(Rect rect){
		Gizmos.DrawLine (new Vector3 (rect.x, rect.y, -10), new Vector3 (rect.x+ rect.width , rect.y, -10));
		Gizmos.DrawLine (new Vector3 (rect.x + rect.width , rect.y , -10), new Vector3 (rect.x + rect.width , rect.y + rect.height, -10));
		Gizmos.DrawLine (new Vector3 (rect.x+ rect.width , rect.y + rect.height, -10), new Vector3 (rect.x, rect.y + rect.height , -10));
		Gizmos.DrawLine (new Vector3 (rect.x, rect.y + rect.height, -10), new Vector3 (rect.x, rect.y , -10));
		
	}
	
	public static Rect getCamRect(){
		// The view height is twice orthographicSize. With size 5 and aspect 1.6 the view is 10
		// high and 16 wide, and the Rect starts at its bottom-left corner around the camera
		// position. Camera.main must exist and be orthographic.
		float camY = Camera.main.orthographicSize*2;
		float camX = camY * Camera.main.aspect;
		float left = Camera.main.transform.position.x - (camX)/2;
		float bottom = Camera.main.transform.position.y - (camY)/2;
		return new Rect(left,bottom,camX,camY);
	}
	
	public static float getStickAngle(String stickSide, int controllerID)
	{
		Vector2 v = ManlyTools.getStickVec(stickSide,controllerID);
		// In degrees, so the result runs from -180 to 180.
		float angle = Mathf.Atan2(v.y,  v.x) * Mathf.Rad2Deg;
		return angle;
	}

	public static Vector3 getCollidersize(Collider2D collider){
		// The type must match exactly. Any other collider type gives Vector3.zero, and a circle's
		// size comes from its radius alone, while a box uses its world bounds.
		if (collider.GetType () == typeof(BoxCollider2D)) {
			return collider.bounds.size;
				}
		if (collider.GetType () == typeof(CircleCollider2D)) {
						return Vector3.one * ((CircleCollider2D)collider).radius * 2;
				}

				return Vector3.zero;
		}

		/// <summary>
		/// Takes radians, whereas getStickAngle and Angle return degrees.
		/// </summary>
		public static Vector2 AngleToV2(float angle)
	{
				return new Vector2 (Mathf.Cos(angle), Mathf.Sin(angle));
		}
	public static float Angle(Vector2 vector){
		return Mathf.Atan2(vector.y,vector.x)*180/Mathf.PI;
	}
	/// <summary>
	/// The collider's size as a rect centred on its transform.
	/// </summary>
	public static Rect getRect(Collider2D collider){
		Vector3 size = ManlyTools.getCollidersize (collider);
		return new Rect (collider.transform.position.x - size.x / 2, collider.transform.position.y - size.y / 2, size.x, size.y);
	}
	
	/// <summary>
	/// With countFacing set, the result is the sign of localScale.x; otherwise it is the sign of
	/// velocity.x. Zero counts as 1 in both cases.
	/// </summary>
	public static int getDirection(Rigidbody2D rb, bool countFacing = false){
	if(countFacing){
			//this is really stupid, because we don't know in what way the facing is mirrored
			// sometimes x, sometimes -x;
			if(rb.transform.localScale.x  <  0)
				return -1;
			else 
				return 1;
		}	
		if(rb.velocity.x < 0)
			return -1;
		return 1;
	}
	public static int getDirection(Rigidbody rb, bool countFacing = false){
		if(countFacing){

			if(rb.transform.localScale.x  <  0)
				return -1;
			else 
				return 1;
		}	
		if(rb.velocity.x < 0)
			return -1;
		return 1;
	}

	public static Vector2 getDirectionVec(Rigidbody2D rb2D, bool b)
	{
		// b is passed on as countFacing, and y is always 0.
		return new Vector2(ManlyTools.getDirection(rb2D,b),0);
	
	}

	public static Vector2 getDirectionVec(Rigidbody rb3D, bool b)
	{
		return new Vector2(ManlyTools.getDirection(rb3D,b),0);
	}
}
