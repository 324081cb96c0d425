/*
 * Unity component holding a Tilegrid reference, with empty Start and Update hooks.
 */
using UnityEngine;

public class TileColliderHolderC : MonoBehaviour
{
    public AssemblyCSharp.Tilegrid tilegrid;

    private void Start()
    {
    }

    private void Update()
    {
    }
}
