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
        // Reads through target before the null check, so a missing target throws here; both
        // branches below do the same thing.
        renderer = target.GetComponent<Renderer>();
            if (target != null)
            {
                renderer.sortingLayerName = layer;
                renderer.sortingOrder = sortingOrder;
            }
            else
            {
                renderer.sortingLayerName = layer;
                renderer.sortingOrder = sortingOrder;
            }
    }

    private void Update()
    {
    }
}
