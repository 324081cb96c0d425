/*
 * Holds an editable path of points and the deferred build cycle that terrain layers share. Point
 * edits change path and, when build is true, set dirty, and Update then calls BuildImmediate
 * before copying tf.position into path.rootPos. Subclasses override BuildImmediate,
 * generateSegment and the size getters; here the getters return -1. getSegmentSplit turns a
 * segment's length, width and spacing into a quad count, which getPathLength and getPathLengthTo
 * sum to size and place mesh data. ObsanoPathPoint carries each point's ID, position, settings and
 * attached TerrainComponents.
 */
using System.Collections.Generic;
using AssemblyCSharp;
using UnityEngine;

namespace TalteNix {
    public class ObsanoPathHolder : ManlyBehaviour {
        
        /// <summary>
        /// ObsanoTerrainLayer reads and clears this field directly; dirty only wraps it.
        /// </summary>
        [HideInInspector]
        public bool _dirty;
        
        public bool dirty { get{ return _dirty; } set{ _dirty = value; } }

        public TerrainSettings settings = new TerrainSettings();
		public EendTerrainPath path = new EendTerrainPath();
        public bool updateExistingSegments = true;

        /// <summary>
        /// Recreates path if it is null before any build reads it.
        /// </summary>
        protected virtual void OnEnable () {
            if( path == null ){
                path = new EendTerrainPath();
            }
        }
        
		/// <summary>
		/// rootPos is updated only after any build in this frame has run.
		/// </summary>
		protected override void Update (){
            if (dirty) {
                BuildImmediate();
            }
            path.rootPos = tf.position;
        }

        /// <summary>
        /// This defers the build: it only sets the flag, and the next Update does the work.
        /// </summary>
        public virtual void Build () {
            dirty = true;
        }
        
        public virtual void BuildImmediate () {
            dirty = false;
        }

        public virtual void generateSegment (int i) {
            ObsanoPathPoint point = path.points[i];
            // A point with no graphics gets ID 0, so later code can read graphicID[0] without a
            // bounds check.
            if (point.settings.graphicID.Count == 0) {
                point.settings.graphicID.Add(0);
            }
        }

        /// <summary>
        /// The new point lands one unit right of the last point and takes a copy of its graphic
        /// IDs. On an empty path it goes to (1,0,0) with the single ID 0 from the new int[1].
        /// </summary>
        public virtual ObsanoPathPoint addPoint (bool build = true, bool copySettings = true) {
            Vector3 pos = Vector3.zero;
            int[] uvs = new int[1];
            if (path.Length > 0) {
                ObsanoPathPoint lastPoint = path.points[path.Length - 1];
                uvs = lastPoint.settings.graphicID.ToArray();
                pos = lastPoint.position;
            }
            ObsanoPathPoint point = path.AddPoint(pos + new Vector3(1f, 0f, 0f), uvs);
            // Settings come from the previous point, which is now at Length - 2.
            if (copySettings && path.Length > 1) {
                copyPointSettings(point, path.points[path.Length - 2]);
            }
            if (build) {
                dirty = true;
            }
            return point;
        }

        /// <summary>
        /// Only layout and randomisation settings are copied; graphic IDs come in through the
        /// constructor, and color and enabled are not touched.
        /// </summary>
        void copyPointSettings (ObsanoPathPoint child, ObsanoPathPoint parent) {
            child.settings.spacing = parent.settings.spacing;
            child.settings.maxSpacing = parent.settings.maxSpacing;
            child.settings.scale = parent.settings.scale;
            child.settings.maxScale = parent.settings.maxScale;
            child.settings.splitSegments = parent.settings.splitSegments;
            child.settings.lockedSplit = parent.settings.lockedSplit;
            child.settings.fitPath = parent.settings.fitPath;
            child.settings.alignmentY = parent.settings.alignmentY;
            child.settings.depth = parent.settings.depth;
            child.settings.maxDepth = parent.settings.maxDepth;
            child.settings.spaceEnd = parent.settings.spaceEnd;
            child.settings.angle = parent.settings.angle;
            child.settings.maxAngle = parent.settings.maxAngle;
            child.settings.orientToPath = parent.settings.orientToPath;
        }

        public virtual ObsanoPathPoint addPointAt (int index, bool build = true, bool copySettings = true) {
            Vector3 pos = Vector3.zero;
            int[] uvs = new int[1];
            if (path.Length > 0) {
                // Before the insertion the right neighbour of index 0 is still at index 0.
                int neighbourIndex = index - 1;
                if (neighbourIndex < 0) {
                    neighbourIndex = index;
                }
                ObsanoPathPoint lastPoint = path.points[neighbourIndex];
                uvs = lastPoint.settings.graphicID.ToArray();
                pos = lastPoint.position;
            }
            // The new point sits one unit to the right of whichever neighbour was read.
            ObsanoPathPoint point = path.AddPointAt(index, pos + new Vector3(1f, 0f, 0f), uvs);
            // Index 0 reads index + 1, which after insertion is the old first point; this needs at
            // least two points after insertion.
            if (copySettings && path.Length > 1) {
                int neighbourIndex = index - 1;
                if (neighbourIndex < 0) {
                    neighbourIndex = index + 1;
                }
                ObsanoPathPoint parent = path.points[neighbourIndex];
                copyPointSettings(point, parent);
            }
            if (build)
            {
                dirty = true;
            }
            return point;
        }

        public virtual void removePoint (ObsanoPathPoint point, bool build = true) {
            path.RemovePoint(point);
            if (build)
            {
                dirty = true;
            }
        }
        
        public virtual void removePoint (bool build = true) {
            path.RemovePoint(path.Length - 1);
            if (build)
            {
                dirty = true;
            }
        }
        
        public virtual void removePointAt (int index, bool build = true)
        {
            path.removePointAt(index);
            if (build)
            {
                dirty = true;
            }
        }
        
        /// <summary>
        /// Total quad count: the sum of the splits of all points, the last one included.
        /// </summary>
        public virtual int getPathLength ()
        {
            int split = 0;
            for (int j = 0; j < path.Length; j++){
                split += getSegmentSplit(j);
            }
            return split;
        }

        public virtual float getPathMagnitude () { 
            float magnitude = 0f;
            for (int j = 0; j < path.Length; j++){
                magnitude += path.getVector(j).magnitude;
            }
            return magnitude;
        }
        
        /// <summary>
        /// Gives the first quad index of segment endPoint; splits 3, 2, 4 give 5 for endPoint 2.
        /// </summary>
        public virtual int getPathLengthTo (int endPoint) {
            int split = 0;
            for (int j = 0; j < endPoint; j++){
                split += getSegmentSplit(j);
            }
            return split;
        }

        public virtual float getHeight (int i) {
            return -1f;
        }

        public virtual float getHeight (int i, int sp) {
            return -1f;
        }

        public virtual float getWidth (int i) { 
            return -1f;
        }

        public virtual float getWidth (int i, int sp) {
            return -1f;
        }

        /// <summary>
        /// The seed is the point's rounded x plus 100 per sub-segment, so x 12.4 at sub-segment 2
        /// gives 212, the same as x 112 at sub-segment 1.
        /// </summary>
        protected int getSeed (ObsanoPathPoint point, int sp) { 
            return Mathf.RoundToInt(point.position.x + sp * 100);
        }

        /// <summary>
        /// A negative first ID gives 0 quads and a layer lockedSplit comes next; otherwise the
        /// length is divided by width plus spacing. Without fitPath this floors, after adding one
        /// spacing when spaceEnd is off. With fitPath it rounds up. For length 5, width 1.5 and
        /// spacing 0.5, the first gives floor(5.5/2) = 2 and the second ceil(5/2) = 3.
        /// </summary>
        virtual protected int getSegmentSplit(int i){
            
            if (path == null || path.points.Count == 0) {
                return 1;
            }

            ObsanoPathPoint point = path.points[i];
            // Uses the same default as generateSegment, so sizing and generation read the same
            // first ID.
            if (point.settings.graphicID.Count == 0) {
                point.settings.graphicID.Add(0);
            }

            if (point.settings.graphicID[0] < 0) {
                return 0;
            }

            if (settings.lockedSplit > 0) {
                return settings.lockedSplit;
            }
            
            Vector3 v = path.getVector(i);
            float spacing = point.settings.spacing;
            float width = getWidth(i) + spacing;
            float magnitude = v.magnitude;
            if (!point.settings.fitPath) {
                if(!point.settings.spaceEnd){
                    magnitude += point.settings.spacing;
                }
                return Mathf.FloorToInt(magnitude / width);
            } 
            float accurateSplit = magnitude / width;
            return Mathf.CeilToInt(accurateSplit);
        }
    }

    [System.Serializable]
    public class ObsanoPathPoint { 
        
        [SerializeField]
        int _ID;
        public int ID { get{return _ID;} }
        public Vector3 position;
        public TerrainPointSettings settings = new TerrainPointSettings();

        [SerializeField]
        List<TerrainComponent> components = new List<TerrainComponent> ();

        public static string M_POINT_GRAPHICS_SET = "M_POINT_GRAPHICS_SET";
        
        /// <summary>
        /// uvID becomes the graphic list, and color starts white so vertex colours apply no tint.
        /// </summary>
        public ObsanoPathPoint(int pID, Vector3 pos, params int[] uvID) {
            _ID = pID;
            position = pos;
            settings.graphicID = new List<int>(uvID);
            settings.color = Color.white;
        }

        public void setID (int newID) {
            _ID = newID;
        }

        public T AddComponent<T>(T component) where T : TerrainComponent 
        {
            // The component is already in the list when Added runs.
            components.Add(component);
            component.Added();
            return component;
        }

        public TerrainComponent RemoveComponent (TerrainComponent component) 
        {
            components.Remove(component);
            return component;
        }

        public T GetComponent<T>() where T : TerrainComponent 
        {
            // Matches the exact type only, so a component of a subclass of T is not returned.
            for (int i = 0; i < components.Count; i++)
                if (components[i].GetType() == typeof(T))
                    return (T)components[i];
            return null;
        }
  
        /// <summary>
        /// Replaces the graphic IDs, then passes the same new array to each attached component.
        /// </summary>
        public void setGraphics(params int[] newUVBorderIndex) {
            settings.graphicID = new List<int>(newUVBorderIndex);
            foreach (TerrainComponent comp in components)
            {
                comp.graphicsSet(this, newUVBorderIndex);
            }
        }
    }
}
