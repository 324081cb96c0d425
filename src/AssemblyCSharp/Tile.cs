/*
 * Records a tile's layer, x and y index, an ID that starts at -1 and a colour that starts white.
 * Components are attached lazily: the first AddComponent creates a GameObject for the tile and
 * later calls reuse it. GetComponent looks on that object, and OnRemove destroys it.
 */
using System;
using System.Collections.Generic;
using AssemblyCSharp;
using UnityEngine;
namespace AssemblyCSharp
{
[Serializable]
public class Tile
{
	public int lIndex;	//Layerindex
	public int xIndex;	//X-coördinate
	public int yIndex;	//Y-Coördinate
    public int ID = -1;
    public Color color = Color.white;
    public List<TileComponent> tileComponents = new List<TileComponent>();

    public GameObject componentHolder;
	//Constructor
	public Tile(int lIndex, int xIndex, int yIndex){
		this.lIndex = lIndex;
		this.xIndex = xIndex;
		this.yIndex = yIndex;
        this.ID = -1;
        this.color = Color.white;
	}

    public T AddComponent<T>() where T : TileComponent
    {
        if (componentHolder == null)
        {
            // Placed at (x, -y), so larger y indices sit lower in world space. It is parented
            // under the scene object named tilecomponents, which must exist for GameObject.Find to
            // return it.
            componentHolder = new GameObject("tile [" + lIndex + "] [" + xIndex + "][" + yIndex + "]");
            componentHolder.transform.position = new Vector3(xIndex, -yIndex);
            componentHolder.isStatic = true;
            Transform holder = GameObject.Find("tilecomponents").transform;
            componentHolder.transform.SetParent(holder);
            holder.gameObject.hideFlags = HideFlags.None;
        
        }
        T component = componentHolder.AddComponent<T>();
        // Stamps the tile's indices on the new component so it can tell which tile it belongs to.
        component.xIndex = xIndex; component.yIndex = yIndex; component.lIndex = lIndex;
        return component;
    }

    public T GetComponent<T>() where T : TileComponent
    {
        // A tile with no holder has no components yet, so this yields null.
        if (componentHolder == null) return null;
        return componentHolder.GetComponent<T>();
    }

    public void OnRemove()
    {
        UnityEngine.Object.Destroy(componentHolder);
    }
}
}//endof namespace

[Serializable]
public class TileOverlap
{
    public int tile1;
    public int tile2;
}
