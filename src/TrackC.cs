/*
 * Makes this transform follow a target on the x–y plane while keeping its own z. Start snaps it
 * partway toward the target according to modifier. Each LateUpdate builds a goal from that blend
 * plus a lead along the target Rigidbody2D's velocity, then moves toward the goal with
 * Vector2.SmoothDamp.
 */
using UnityEngine;
using AssemblyCSharp;

public class TrackC : ManlyBehaviour
{
    public Transform target;
    Vector3 pastFollowerPosition;
    Vector3 pastTargetPosition;
    public float treshHold;

    public Vector3 offset = Vector3.zero;
    public Vector2 headingModifier = Vector2.zero;
    public float speed = 1f;
    public bool useDeltaTime = true;
    public Vector3 modifier = Vector3.one;
    public bool prelerp = true;

    Vector2 velocity = Vector2.zero;

    void Start()
    {
        if (target == null)
            return;
     
        // Each axis of modifier sets how far to move on that axis: 0 stays put, 1 lands on the
        // target, 0.5 goes halfway.
        float x = Mathf.Lerp(tf.position.x, target.position.x, modifier.x);
        float y = Mathf.Lerp(tf.position.y, target.position.y, modifier.y);
        Vector3 pos = new Vector3(x, y, tf.position.z);
        tf.position = pos;
    }

    void LateUpdate()
    {
        if (target == null)
            return;

        float deltaTime = 1;
        if (useDeltaTime)
            deltaTime = Time.deltaTime;

        float x = Mathf.Lerp(tf.position.x, target.position.x, modifier.x);
        float y = Mathf.Lerp(tf.position.y, target.position.y, modifier.y);
        Vector3 targetPos = new Vector3(x, y, tf.position.z);

        Rigidbody2D body = target.GetComponent<Rigidbody2D>();
        float yMod = headingModifier.y;
        // While the body moves upward, there is no vertical lead. For example, velocity (4, -2)
        // with headingModifier (0.5, 0.25) adds a lead of (2, -0.5).
        if (body.velocity.y > 0)
        {
            yMod = 0;
        }
        targetPos += new Vector3(body.velocity.x * headingModifier.x, body.velocity.y * yMod, 0);

        float zDepth = tf.position.z;
        targetPos.y = 4;

        {
            // SmoothDamp's smooth time is speed, scaled by deltaTime when useDeltaTime is on.
            // Vector2 drops z, so the next line restores the saved depth.
            tf.position = Vector2.SmoothDamp(tf.position, targetPos + offset, ref velocity, speed * deltaTime);
            tf.position = new Vector3(tf.position.x, tf.position.y, zDepth);
        }
    }

    Vector3 SuperSmoothLerp(Vector3 followerOld, Vector3 targetOld, Vector3 targetNew, float t, float k)
    {
        Vector3 f = followerOld - targetOld + (targetNew - targetOld) / (k * t);
        return targetNew - (targetNew - targetOld) / (k * t) + f * Mathf.Exp(-k * t);
    }
}
