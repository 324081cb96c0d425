/*
 * Hosts a SpriteParticleSystem on a GameObject, keeps its spawn position on this transform, and
 * starts it with a cap of 10.
 */
using UnityEngine;

public class SpriteParticleSystemC : MonoBehaviour
{
    public AssemblyCSharp.SpriteParticleSystem particleSystem;

    protected bool onEnabled;

    protected void Awake()
    {
        particleSystem.position = transform.position;
    }

    protected void Start()
    {
        particleSystem.position = transform.position;
        particleSystem.Start(10);
    }

    protected void OnEnable()
    {
        onEnabled = true;
    }

    protected void Update()
    {
        particleSystem.position = transform.position;
        particleSystem.Update();

        // The burst is put off from OnEnable to the next Update, so that on first enable it runs
        // after Start has set up the system.
        if (onEnabled)
        {
            particleSystem.OnEnable();
            onEnabled = false;
        }
    }
}
