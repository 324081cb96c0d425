/*
 * Routes one-shot Animator bools through a single scene-surviving component that keeps one
 * AnimatorBoolManager per Animator. Callers pass an Animator, a parameter hash and a value to
 * fireBoolOnce. On each frame, Update lets every live manager reset its bools and forgets the
 * managers whose Animator has been destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

namespace AssemblyCSharp
{
    public class MecanimBoolManager : MonoBehaviour
    {
        /// <summary>
        /// Created lazily on first access as a new GameObject, and passed to DontDestroyOnLoad so
        /// that it, and the dictionary it holds, survive scene loads.
        /// </summary>
        public static MecanimBoolManager instance
        {
            get {
                if (_instance == null) {
                    _instance = new GameObject("MecanimBoolManager").AddComponent<MecanimBoolManager>();
                    DontDestroyOnLoad(_instance);
                }

                return _instance;
            }
        }
        private static MecanimBoolManager _instance;

        protected Dictionary<int, AnimatorBoolManager> animBoolManagers = new Dictionary<int, AnimatorBoolManager>();

        public void fireBoolOnce(Animator anim, int hash, bool value)
        {
            // Keyed by instance ID, so each Animator gets its own bool set; Update drops the entries
            // of destroyed Animators.
            int id = anim.GetInstanceID();

            if (!animBoolManagers.ContainsKey (id))
                animBoolManagers.Add (id, new AnimatorBoolManager (anim));

            animBoolManagers [id].fireBoolOnce (hash, value);
        }

        protected void Update()
        {
            List<int> destroyed = new List<int>();
            foreach (KeyValuePair<int, AnimatorBoolManager> boolMan in animBoolManagers)
                if (boolMan.Value.animator == null)
                    destroyed.Add(boolMan.Key);
                else
                    boolMan.Value.resetBools ();
            // Removal waits for this second loop because a dictionary cannot be changed while it
            // is being enumerated.
            foreach (int id in destroyed)
                animBoolManagers.Remove(id);
        }
    }
}
