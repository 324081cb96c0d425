using System.Collections.Generic;
using System;
using UnityEngine;

public class RandomSpriteC : MonoBehaviour
{

    public List<Sprite> sprites;
    SpriteRenderer spriteRenderer;

    // Use this for initialization
    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        // The -0.01 keeps the floored index below Count; an empty list makes this throw.
        spriteRenderer.sprite = sprites[Mathf.FloorToInt(UnityEngine.Random.Range(0, sprites.Count - 0.01f))];
    }

    // Update is called once per frame
    void Update()
    {

    }
}
