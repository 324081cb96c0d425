/*
 * Spins the body while it is airborne. Rotate adds speed times the negated direction to the
 * angular velocity, clamps it to plus or minus maxAngularVelocity, and does nothing while JumpC
 * reports grounded.
 */
using UnityEngine;

public class RotateInAirC : MonoBehaviour {
	private JumpC jumpC;
	private Transform tf;
	private Rigidbody2D rb2D;
	public float speed = 20f;
	public float maxAngularVelocity = 10f;
	// Use this for initialization
	void Start () {
		jumpC = GetComponent<JumpC>();
		tf = transform;
		rb2D = GetComponent<Rigidbody2D>();
	}

	public void Rotate(int direction)
	{
		if(jumpC.grounded)
		{
			return;
		}
		// For example, with speed 20 and maxAngularVelocity 10, one call with direction 1 from
		// rest gives -20, which is clamped to -10.
		rb2D.angularVelocity += -direction * speed;

		if (rb2D.angularVelocity > maxAngularVelocity)
		{
			rb2D.angularVelocity = maxAngularVelocity;
		} else if(rb2D.angularVelocity < -maxAngularVelocity)
		{
			rb2D.angularVelocity = -maxAngularVelocity;
		}
	}
}
