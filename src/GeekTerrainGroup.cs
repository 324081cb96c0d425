/*
 * Keeps a list of child path holders in step with this holder's own path. Each point add or remove
 * is passed on to every entry in layers. A full build, or an append, runs setChildPoints for every
 * layer: it copies each point's position, shifted by tf.position, and its enabled flag into the
 * child point at the same index, appending child points where the child path is shorter. A layer
 * is rebuilt at once only in the editor outside play mode; otherwise its dirty flag leads its own
 * Update to rebuild it.
 */
using UnityEngine;
using TalteNix;
using System.Collections.Generic;

public class GeekTerrainGroup : ObsanoPathHolder {

    public List<ObsanoPathHolder> layers;

    private void Start () {
        
	}

	protected override void Update () {
		base.Update ();
    }

    public override void BuildImmediate () {
        base.BuildImmediate();
        updateLayerPoints();
    }

    public void updateLayerPoints () {
        for (int l = 0; l < layers.Count; l++)
        {
            setChildPoints(l);
        }
    }

    /// <summary>
    /// The loop covers only this holder's points, so child points past that count keep their old
    /// values. With 3 points here and 5 in a child, child points 0-2 are overwritten and 3-4 stay
    /// as they were.
    /// </summary>
    public void setChildPoints (int l, bool build = true) {
        
        for (int p = 0; p < path.points.Count; p++)
        {
            ObsanoPathPoint childPoint = null;
            if (p < layers[l].path.Length) {
                childPoint = layers[l].path.points[p];
            } else {
                childPoint = layers[l].addPoint();
            }
            // Adding tf.position to the stored position means moving this holder shifts every
            // child point on the next sync.
            childPoint.position = tf.position + path.points[p].position;
            childPoint.settings.enabled = path.points[p].settings.enabled;
        }

        layers[l].dirty = true;
        // During play the dirty flag set above is enough, because the layer's Update rebuilds it.
        if (!Application.isPlaying && build) {
            layers[l].BuildImmediate();
        }
    }

    public override ObsanoPathPoint addPoint(bool build = true, bool copySettings = true) {
        ObsanoPathPoint point = base.addPoint(build, copySettings);
        updateLayerPoints();
        return point;
    }

    /// <summary>
    /// Unlike addPoint, an insert is mirrored point by point through each layer's own addPointAt
    /// rather than through a sync, so child positions stay as that method places them until the
    /// next updateLayerPoints.
    /// </summary>
    public override ObsanoPathPoint addPointAt(int index, bool build = true, bool copySettings = true) {
        ObsanoPathPoint point = base.addPointAt(index, build, copySettings);
        for (int l = 0; l < layers.Count; l++)
        {
            layers[l].addPointAt(index, build, copySettings);
        }
        return point;
    }

    public override void removePoint(bool build = true) {
        base.removePoint(build);
        // Iterating as ObsanoTerrainLayer throws if a layer holds another ObsanoPathHolder type.
        foreach (ObsanoTerrainLayer l in layers) {
            l.removePoint(build);
        }
    }

    public override void removePointAt(int index, bool build = true) {
        base.removePointAt(index, build);
        foreach (var l in layers) {
            l.removePointAt(index, build);
        }
    }

    /// <summary>
    /// Layers are trimmed by the removed point's ID, which is passed to them as an index.
    /// </summary>
    public override void removePoint(ObsanoPathPoint point, bool build){
        base.removePoint(point, build);
        foreach (ObsanoPathHolder l in layers) {
            l.removePointAt(point.ID, build);
        }
    }

}
