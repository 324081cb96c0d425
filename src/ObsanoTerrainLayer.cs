/*
 * Builds a 2D strip mesh, and optionally 2D colliders, from the inherited path. BuildImmediate
 * prepares the renderer, mesh and colliders, then sizes the vertex, UV, colour and triangle arrays
 * from getPathLength. It then calls generateSegment for every point but the last. Each segment is
 * cut into quads of four vertices and six indices, placed at the slot given by getPathLengthTo.
 * Quad sizes come from sprite rects in terrainData scaled by the material's main texture and
 * settings.pixelsPerUnit. Random variation is reseeded per point and sub-segment, so an unchanged
 * path rebuilds to the same shapes, and refreshMesh finally loads the arrays into the mesh.
 */
using TalteNix;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class ObsanoTerrainLayer : ObsanoPathHolder
{

    /// <summary>
    /// Assigned to the renderer on each build and read by getHeightForGraphic and
    /// getWidthForGraphic for the size of its main texture.
    /// </summary>
    public Material material;
    /// <summary>
    /// Its sprites list is indexed by the graphic IDs stored on the points.
    /// </summary>
    public GeekTerrainData terrainData;

    // MESH VARIABLES
    protected Vector3[] vertices;
    /// <summary>
    /// Each quad takes four slots in vertices, uvCoords and colors and six in triangles; all four
    /// arrays are reallocated on every build.
    /// </summary>
    protected Vector2[] uvCoords;
    protected Color[] colors;
    protected int[] triangles;

    /// <summary>
    /// Added on the first build that has usePolygonCollider2D set, then kept serialized so later
    /// builds reuse it.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    PolygonCollider2D polygonCollider;
    /// <summary>
    /// Entry i is the collider for edge row i; the first time the list is null it is filled with
    /// the EdgeCollider2D components already on the object.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    List<EdgeCollider2D> edgeColliders;

    protected MeshFilter meshFilter;
    protected Mesh mesh;
    [HideInInspector]
    public MeshRenderer renderer;

    /// <summary>
    /// At run time, reading meshFilter.mesh gives this renderer its own mesh instance, while the
    /// editor works on sharedMesh.
    /// </summary>
    public void Start () {
        renderer = GetComponent<MeshRenderer>();
        meshFilter = GetComponent<MeshFilter>();
        if (Application.isEditor) {
            mesh = meshFilter.sharedMesh;
        } else {
            mesh = meshFilter.mesh;
        }
        renderer.sortingLayerName = settings.sortOrderLayer;
        renderer.sortingOrder = settings.sortOrder;
    }

    protected override void Update() {
		base.Update ();

        if (_dirty) {
            BuildImmediate();
        }
    }

    public override void BuildImmediate () {
        // The flag is cleared first so that an early return on an empty path still leaves the
        // layer clean.
        _dirty = false;

        if(path.points.Count == 0) {
            return;
        }

        // The components are fetched again because Start may not have run yet.
        renderer = GetComponent<MeshRenderer>();
        meshFilter = GetComponent<MeshFilter>();
        renderer.sortingLayerName = settings.sortOrderLayer;
        renderer.sortingOrder = settings.sortOrder;
        // The editor path uses the shared material and mesh, and play mode uses per-renderer ones;
        // a missing mesh is created in either case so refreshMesh has something to fill.
        if (Application.isEditor) {
            if (renderer.sharedMaterial == null || renderer.sharedMaterial != material) {
                renderer.sharedMaterial = material;
            }
            if(meshFilter.sharedMesh == null) {
                meshFilter.sharedMesh = new Mesh();
            }
            mesh = meshFilter.sharedMesh;
        } else {
            if(renderer.material == null || renderer.material != material){
                renderer.material = material;
            }
            if(meshFilter.mesh == null) {
                meshFilter.mesh = new Mesh();
            }
            mesh = meshFilter.mesh;
        }

        // Colliders are created lazily; switching a setting off later does not remove the ones
        // already created.
        if(polygonCollider == null && settings.usePolygonCollider2D){
            polygonCollider = gameObject.AddComponent<PolygonCollider2D>();
        }
        if(edgeColliders == null && settings.useEdgeCollider2D){
            edgeColliders = new List<EdgeCollider2D>(gameObject.GetComponents<EdgeCollider2D>());
        }

        // getPathLength sums every point's split, and each split unit is one quad. Splits 3, 2 and
        // 0 give 5 quads, 20 vertices and 30 triangle indices.
        int vertLen = getPathLength();
        vertices = new Vector3[vertLen * 4];
        uvCoords = new Vector2[vertLen * 4];
        colors = new Color[vertLen * 4];
        triangles = new int[vertLen * 6];

        int polLen = path.Length * 2;
        if (settings.skirt) {
            polLen = path.Length + 2;
        }
        
        Vector2[] polygonPoints = new Vector2[polLen];

        List<List<Vector2>> rowsEdge = new List<List<Vector2>>();
        int row = 0;

        // A disabled point followed by an enabled one starts a new edge-collider row.
        bool prevEnabled = true;

        rowsEdge.Add(new List<Vector2>());

        // The last point only closes the previous segment, so no segment is generated for it; it
        // still ends its edge row.
        for (int i = 0; i < path.Length; i++)
        {
             if (i < path.Length - 1)
            {
                generateSegment(i);
            }
            // Half of the point's full-scale height, scaled by colliderSCale.y and moved by
            // colliderOffset.y, lifts the collider line above the path.
            float height = getHeight(i) / 2;
            if (prevEnabled == false && path.points[i].settings.enabled == true) {
                row++;
                rowsEdge.Add(new List<Vector2>());
            }
            // A point joins the current row if it or the previous point is enabled, so a disabled
            // run keeps only its first point. Flags T,T,F,F,T give rows {0,1,2} and {4}, and the
            // second row is later dropped for having one point.
            if (i == 0 || path.points[i-1].settings.enabled || path.points[i].settings.enabled) {
                rowsEdge[row].Add(path.getPos(i, false) + new Vector2(0f, height * settings.colliderSCale.y + settings.colliderOffset.y));
            }
            prevEnabled = path.points[i].settings.enabled;
        }
        if (settings.useEdgeCollider2D) {
            // An edge needs two points, so shorter rows get no collider, and the colliders of
            // rows that are gone are removed.
            rowsEdge.RemoveAll(r => r.Count < 2);
            // Surplus colliders are taken from the tail so that the remaining indices still match
            // the rows.
            while (edgeColliders.Count > rowsEdge.Count) {
                DestroyImmediate(edgeColliders[rowsEdge.Count]);
                edgeColliders.RemoveAt(rowsEdge.Count);
            }
            for (int i = 0; i < rowsEdge.Count; i++) {
                // Missing colliders are appended in row order, so index i exists by the time its
                // points are assigned.
                if(edgeColliders.Count <= i && rowsEdge[i].Count > 1) {
                    edgeColliders.Add(gameObject.AddComponent<EdgeCollider2D>());
                }
                if(rowsEdge[i].Count > 1) {
                    edgeColliders[i].points = rowsEdge[i].ToArray();
                }
            }
        }

        refreshMesh();
    }
    
    /// <summary>
    /// Writes the quads for point i's segment into the slots that start at getPathLengthTo(i). A
    /// disabled point, or one whose first graphic ID is negative, writes nothing, and its slots
    /// keep their default values.
    /// </summary>
    public override void generateSegment (int i) {

        base.generateSegment(i);

        ObsanoPathPoint point = path.points[i];
        ObsanoPathPoint nextPoint = point;
        ObsanoPathPoint prevPoint = point;

        if(i > 0) {
            prevPoint = path.points[i-1];
        }
        // For the last generated segment (i = Length - 2), nextPoint stays the point itself; the
        // next-segment join below is gated on the same bound.
        if (i < path.Length - 2) {
            nextPoint = path.points[i+1];
        }

        if(point.settings.graphicID[0] < 0 || !point.settings.enabled) {
            return;
        }

        Vector3 v = Vector3.zero;
        if (i < path.Length) {
            v = path.getVector(i);
        }

        // Split priority runs as follows. The computed split is used unless neither the layer nor
        // the point splits, which forces 1. Otherwise the layer's lockedSplit applies, and a
        // splitting point's own lockedSplit overrides both. For example, a layer lockedSplit of 3
        // and a splitting point with lockedSplit 2 gives 2.
        int split = getSegmentSplit(i);
        if (settings.splitSegments == false && point.settings.splitSegments == false) {
            split = 1;
        } else if(settings.lockedSplit > 0) {
            split = settings.lockedSplit;
        }
        if (point.settings.splitSegments && point.settings.lockedSplit > 0) {
            split = point.settings.lockedSplit;
        }

        // This is the quad index of the segment's first quad, the sum of the splits of all earlier
        // points.
        int vert = getPathLengthTo(i);
        int currentVert = vert;

        for (int count = 0; count < split; count++) {
            
            currentVert = vert + count;

            // Reseeding before each quad makes the Random calls below return the same values on
            // every rebuild while the point's x stays where it is.
            Random.seed = getSeed(point, count);
            // In fit mode the segment length is shared evenly. Length 6 with split 3 gives width
            // 2; spacing 0.3 cuts that to 1.7, and with spaceEnd off 0.3/3 is added back, giving
            // 1.8.
            float width = v.magnitude / split;

            // Without fitting, each quad takes its own width, capped at the whole segment length.
            if (!settings.fitPath && !point.settings.fitPath) {
                width = getWidth(i, count);
                if(v.magnitude < getWidth(i, count)) {
                    width = v.magnitude;
                }
            } else {
                width -= point.settings.spacing;
                if(!point.settings.spaceEnd){
                    width += point.settings.spacing / split;
                }
            }

            Vector2 xw = v.normalized * width;
            
            int texID = getGraphicFor(i, count);
            Rect rect = terrainData.sprites[texID].rect;
            // Each quad after the first is pushed along the segment by count gaps of the point's
            // spacing.
            Vector2 spacer = v.normalized * (count * point.settings.spacing);

            
            Vector2 x = path.getPos(i, false) + xw * count + spacer;
            Vector2 z = x;

            // With more than one graphic, quads after the first start at the summed getWidth of
            // the earlier sub-segments instead of at count equal widths.
            if(point.settings.graphicID.Count > 1){
                if (count > 0) {
                    x = path.getPos(i, false) + (Vector2)v.normalized * getWidthToSegment(i, count) + spacer; 
                }
                if(settings.splitSegments) {
                    xw = v.normalized * getWidth(i, count);
                }
            }

            z = x + xw;

            Vector2 normal = VectorUtils.Normal(v, false);

            // Height is affected by pathpoint y scale
            float height = getHeight(i, count);
            height *= Random.Range(point.settings.scale.y, point.settings.maxScale.y);
            float halfH = height * 0.5f;
            // Both alignments raise the quad by a fraction of half its height. Height 2 with point
            // alignment 0.5 and layer alignment 1 gives an offset of 0.5 + 1 = 1.5.
            Vector2 heightOffset = new Vector2(0f, halfH * point.settings.alignmentY + halfH * settings.alignmentY);
            if (point.settings.orientToPath == false) {
                normal = new Vector2(0, 1);

                // x and z need to have the same y value ! 
                z.y = x.y;

                // The -90 maps the angle setting onto a tilt added to straight up. An angle of 0
                // yields (0,1), so the normal stays vertical; an angle of 90 yields (1,0), and the
                // normalised sum leans 45 degrees.
                float randomAngle = UnityEngine.Random.Range(point.settings.angle, point.settings.maxAngle) - 90;
                Vector2 angle = new Vector2(Mathf.Cos(randomAngle * Mathf.Deg2Rad), -Mathf.Sin(randomAngle * Mathf.Deg2Rad));
                normal = normal.normalized + angle.normalized;
                normal = normal.normalized;
            }

            // y and a are the two edges at the start x, and z1 and z2 the two at the end z. Each
            // pair lies halfH either side along the normal, and all four are lifted by
            // heightOffset.
            Vector2 y = x + normal.normalized * halfH + heightOffset;
            Vector2 z1 = z + normal.normalized * halfH + heightOffset;
            Vector2 a = x - normal.normalized * halfH + heightOffset;
            Vector2 z2 = z - normal.normalized * halfH + heightOffset;
            
            // CHECK IF SEGMENT IS FIRST IN ROW AND IF PART OF ROW
            bool RowStart = false;
            // A first quad between two fitted points counts as the start of a row.
            if (i > 0 && count == 0 && prevPoint.settings.fitPath && point.settings.fitPath) {
                RowStart = true;
            } 

            // FIX FIRST SEGMENT
            if (RowStart) {
                // Here the start corners are rebuilt from VectorUtils normals of the previous
                // segment's direction, and the heightOffset applied above is not included.
                if ((!settings.pinoccio && prevPoint.settings.graphicID[0] >= 0) || settings.skirt) {
                    // DIRTY HACK, hotfix
                    Vector2 fv = path.getPos(i, false) - path.getPos(i-1, false);
                    Vector2 Yn = VectorUtils.Normal(fv, false);
                    Vector2 Zn = VectorUtils.RightNormal(fv, false);
                    y = x + Yn.normalized * halfH;
                    a = x + Zn.normalized * halfH;
                }
            }

            // Only a segment's first quad joins the previous segment and only its last quad joins
            // the next, and neither join happens when the layer has a lockedSplit.
            if (settings.smoothEdgesAngle) {
                // FIX LAST SEGMENT
                if (i > 0 && count == 0 && prevPoint.settings.graphicID[0] >= 0 && prevPoint.settings.enabled && settings.lockedSplit < 0) {
                    Vector2 vPrev = path.getVector(i-1);

                    Vector2 normalPrev = normal.normalized + VectorUtils.Normal(vPrev, true);

                    float dotRes = Vector2.Dot(normal.normalized, VectorUtils.Normal(vPrev, true));
                    // This is a mitre join. The start edge follows the summed normals and is
                    // lengthened by 1/cos(half the turn). A 60 degree turn gives dot 0.5, a
                    // half-angle of 30 degrees and halfH times about 1.155. Joins with dot 0.95 or
                    // above keep the plain corners.
                    if (dotRes < 0.95f) {
                        float passAngle = Mathf.Acos(dotRes);
                        float normalPassAngle = passAngle * 0.5f;
                        float cosPassAngle = Mathf.Cos(normalPassAngle);

                        y = x + normalPrev.normalized * (halfH / cosPassAngle);
                        a = x - normalPrev.normalized * (halfH / cosPassAngle);
                    }

                }

                // Fix NEXT SEGMENT
                if (i < path.Length - 2 && count == split - 1 && nextPoint.settings.graphicID[0] >= 0 && settings.lockedSplit < 0) {
                    // The end join has no near-straight cutoff; a straight continuation gives dot
                    // 1, angle 0 and the plain halfH.
                    Vector2 vNext = path.getVector(i + 1);

                    Vector2 normalNext = VectorUtils.Normal(vNext, true) + normal.normalized;

                    float dotRes = Vector2.Dot(normal.normalized, VectorUtils.Normal(vNext, true));
                    float passAngle = Mathf.Acos(dotRes);
                    float normalPassAngle = passAngle * 0.5f;
                    float cosPassAngle = Mathf.Cos(normalPassAngle);

                    z1 = z + normalNext.normalized * (halfH / cosPassAngle);
                    z2 = z - normalNext.normalized * (halfH / cosPassAngle);

                }
            }

            // SKIRT FIX ( replace y value )
            if (settings.skirt) {
                // The skirt pins one edge at skirtY below tf.position.y. A positive skirtY moves a
                // and z2, otherwise y and z1 move. With tf.position.y 5 and skirtY 3, that edge
                // sits at y 2.
                if (settings.skirtY > 0) {
                    a = new Vector2(y.x, tf.position.y - settings.skirtY);
                    z2 = new Vector2(z1.x, tf.position.y - settings.skirtY);
                } else {
                    y = new Vector2(y.x, tf.position.y - settings.skirtY);
                    z1 = new Vector2(z1.x, tf.position.y - settings.skirtY);
                }
            }

            // OVERLAP
            float overlap = settings.overlap + Random.Range(point.settings.scale.x - 1, point.settings.maxScale.x - 1);
            // The overlap stretches the quad along the segment at both ends. It is the layer
            // overlap plus a random amount between scale.x - 1 and maxScale.x - 1, so a scale
            // range of 1 to 1.2 adds up to 0.2.
            y -= (Vector2)v.normalized * overlap;
            a -= (Vector2)v.normalized * overlap;
            z1 += (Vector2)v.normalized * overlap;
            z2 += (Vector2)v.normalized * overlap;

            float randomDepth = Random.Range(point.settings.depth, point.settings.maxDepth);


            // With this swap the two corners nearest the path are placed at z 0 and take the y
            // values of the other two, so the quad spans depth instead of height.
            if (settings.swapYforZ) {
                vertices[currentVert * 4] = new Vector3(y.x, y.y, settings.depth + randomDepth);
                vertices[currentVert * 4 + 1] = new Vector3(z1.x, z1.y, settings.depth + randomDepth);
                vertices[currentVert * 4 + 2] = new Vector3(z2.x, z1.y, 0);
                vertices[currentVert * 4 + 3] = new Vector3(a.x, y.y, 0);

            } else {
                vertices[currentVert * 4] = new Vector3(y.x, y.y, settings.depth + randomDepth);
                vertices[currentVert * 4 + 1] = new Vector3(z1.x, z1.y, settings.depth + randomDepth);
                vertices[currentVert * 4 + 2] = new Vector3(z2.x, z2.y, settings.depth + randomDepth);
                vertices[currentVert * 4 + 3] = new Vector3(a.x, a.y, settings.depth + randomDepth);
            }

            // UV STUFF
            if (settings.planarMapping) {
                // Planar mapping divides world x and y by settings.depth, so the texture repeats
                // every depth units across the layer.
                uvCoords[currentVert * 4 + 0] = new Vector2(y.x / settings.depth, y.y / settings.depth);
                uvCoords[currentVert * 4 + 1] = new Vector2(z1.x / settings.depth, z1.y / settings.depth);
                uvCoords[currentVert * 4 + 2] = new Vector2(z2.x / settings.depth, z2.y / settings.depth);
                uvCoords[currentVert * 4 + 3] = new Vector2(a.x / settings.depth, a.y / settings.depth);
            } else {
                // Rect fields are used as UV bounds: (x, y) is one corner and (width, height) is
                // the opposite one.
                uvCoords[currentVert * 4 + 0] = new Vector2(rect.x, rect.y);
                uvCoords[currentVert * 4 + 1] = new Vector2(rect.width, rect.y);
                uvCoords[currentVert * 4 + 2] = new Vector2(rect.width, rect.height);
                uvCoords[currentVert * 4 + 3] = new Vector2(rect.x, rect.height);
            }

            // COLORS
            colors[currentVert * 4] = point.settings.color;
            colors[currentVert * 4 + 1] = point.settings.color;
            colors[currentVert * 4 + 2] = point.settings.color;
            colors[currentVert * 4 + 3] = point.settings.color;

            // TRIANGLES
            triangles[currentVert * 6] = (currentVert) * 4;
            triangles[currentVert * 6 + 1] = (currentVert) * 4 + 1;
            triangles[currentVert * 6 + 2] = (currentVert) * 4 + 3;
            triangles[currentVert * 6 + 3] = (currentVert) * 4 + 1;
            triangles[currentVert * 6 + 4] = (currentVert) * 4 + 2;
            triangles[currentVert * 6 + 5] = (currentVert) * 4 + 3;
        }

        _dirty = false;
    }
    
    /// <summary>
    /// Cycles through the point's graphic IDs by sub-segment, so IDs {4,7} give 4, 7, 4 for
    /// sub-segments 0, 1, 2. With randomizeGraphic the ID is drawn from Random, so the result
    /// depends on the seed set before the call.
    /// </summary>
    int getGraphicFor (int pointID, int subSegment) {
        ObsanoPathPoint point = path.points[pointID];
        int n = subSegment % point.settings.graphicID.Count;
        if (point.settings.randomizeGraphic) {
            n = Random.Range(0, point.settings.graphicID.Count);
        }
        return point.settings.graphicID[n];
    }

    /// <summary>
    /// Gives the full-scale height of a point from its first graphic, or settings.scale.y when
    /// texture sizes are off.
    /// </summary>
    public override float getHeight (int i) {
        // Return the height relative to the pixel height of the tilemap

        // Is settings for full scale
        ObsanoPathPoint point = path.points[i];
        // Any graphic, 0 included, gives its texture height, as in getWidth.
        if (settings.useTextureSize && point.settings.graphicID[0] >= 0) {
            float height = getHeightForGraphic(point.settings.graphicID[0]);
            return height;
        }

        return settings.scale.y;
    }

    /// <summary>
    /// This overload reseeds Random itself and ignores useTextureSize, so any Random call made
    /// after it replays the sequence from getSeed(point, sp).
    /// </summary>
    public override float getHeight (int i, int sp) { 
        Random.seed = getSeed(path.points[i], sp);
        int texID = getGraphicFor(i, sp);
        return getHeightForGraphic(texID);
    }

    /// <summary>
    /// The height fraction is rect.y - rect.height, multiplied by the texture's pixel height,
    /// divided by pixelsPerUnit and multiplied by scale.y. Rect y 0.5 and height 0.25 on a 512 px
    /// texture at 100 px per unit gives 1.28.
    /// </summary>
    public float getHeightForGraphic(int graphicID) { 
        // Add texture multiplyer
        Rect rect = terrainData.sprites[graphicID].rect;
        Texture mainTexture = material.GetTexture(0);
        Vector2 flip = new Vector2(rect.width - rect.x, rect.y - rect.height);
        float rectHeight = mainTexture.height * flip.y;
        float pixelsToUnits = rectHeight / settings.pixelsPerUnit;
        // Update scale
        pixelsToUnits *= settings.scale.y;
        return pixelsToUnits;
    }

    /// <summary>
    /// With texture sizes on, this is the average width over all of the point's graphics; widths 1
    /// and 2 give 1.5.
    /// </summary>
    public override float getWidth(int pointID) {

        // Is settings for full scale
        ObsanoPathPoint point = path.points[pointID];
        if (settings.useTextureSize && point.settings.graphicID[0] >= 0) {
            float w = 0;
            for (int i = 0; i < point.settings.graphicID.Count; i++) {
                int texID = point.settings.graphicID[i];
                float imageW = getWidthForGraphic(texID);
                w += imageW;
            }
            w /= point.settings.graphicID.Count;
            return w;
        }

        return settings.scale.x; 
    }

    /// <summary>
    /// The width fraction is rect.width - rect.x. For example, 0.75 - 0.25 on a 256 px texture at
    /// 64 px per unit and scale 1 gives 2.
    /// </summary>
    public float getWidthForGraphic (int graphicID) { 
        Texture2D mainTexture = (Texture2D)material.GetTexture(0);
        // Add texture multiplyer
        Rect rect = terrainData.sprites[graphicID].rect;
        Vector2 flip = new Vector2(rect.width - rect.x, rect.y - rect.height);
        float rectWidth = mainTexture.width * flip.x;
        float pixelsToUnits = rectWidth / settings.pixelsPerUnit;
        // Update Scale
        pixelsToUnits *= settings.scale.x;
        return pixelsToUnits;
    }

    /// <summary>
    /// Sums getWidth for sub-segments below segment, so segment 0 gives 0.
    /// </summary>
    public float getWidthToSegment (int point, int segment) { 
        float w = 0;
        for (int i = 0; i < segment; i++) {
            w += getWidth(point, i);
        }
        return w;
    }

    public override ObsanoPathPoint addPoint (bool build = true, bool copySettings = true) {
        ObsanoPathPoint point = base.addPoint(build, copySettings);
        return point;
    }

    /// <summary>
    /// Clearing first lets the new, possibly smaller vertex array be set before triangles that
    /// would otherwise index past the old data.
    /// </summary>
    void refreshMesh () {
        mesh.Clear();
        mesh.vertices = vertices;
        mesh.triangles = triangles;
        mesh.uv = uvCoords;
        mesh.colors = colors;
        mesh.Optimize();
    }

    /// <summary>
    /// Returns direction for even i and its negation otherwise. For example, i 3 with direction 2
    /// gives -2, and negative odd i also gives -direction because i % 2 is -1 there.
    /// </summary>
    public int evenOrOdd (int i, int direction = 1) {
        if (i % 2 == 0) {
            return direction;
        } 
        return -direction;
    }
}
