/*
 * Applies a sorting layer name and order once, at Start, to the renderer of target or, when there
 * is no target, to this object's own renderer. ExecuteInEditMode makes this also run in the
 * editor.
 */
using UnityEngine;
[ExecuteInEditMode]
public class SpriteSortingLayer : MonoBehaviour
{
    public string layer;
    public int sortingOrder;
    public Component target;

    Renderer renderer;

    private void Start()
    {
        // Without a target the object's own renderer is sorted.
            if (target != null)
            {
                renderer = target.GetComponent<Renderer>();
                renderer.sortingLayerName = layer;
                renderer.sortingOrder = sortingOrder;
            }
            else
            {
                renderer = GetComponent<Renderer>();
                renderer.sortingLayerName = layer;
                renderer.sortingOrder = sortingOrder;
            }
    }

    private void Update()
    {
    }
}
