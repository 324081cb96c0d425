using UnityEngine;
using System.Collections.Generic;

namespace AssemblyCSharp
{
	/// <summary>
	/// Tracks the bools one Animator has fired so each can be cleared a few frames later.
	/// </summary>
	public class AnimatorBoolManager
	{
		public Animator animator;

		protected Dictionary<int, MecanimBoolPair> animBools = new Dictionary<int, MecanimBoolPair> ();

		public AnimatorBoolManager (Animator anim)
		{
			animator = anim;
		}

		//updates the animator bool in the animator
		public void fireBoolOnce (int hash, bool value)
		{
			// A pair is created on first use per hash and kept for the manager's lifetime.
			if (!animBools.ContainsKey (hash))
				animBools.Add (hash, new MecanimBoolPair (animator, hash));
			
			animBools [hash].setValue (value);
		}

		//resets all animator bools. This is called each update so a bool is only kept set for a few frames. Using this over using actual triggers so it can be "locked" from being fired multiple times in the animator
		public void resetBools ()
		{
			// Must run once per frame; each call advances the frame count of every bool still set.
			foreach (KeyValuePair<int, MecanimBoolPair> pair in animBools)
				pair.Value.resetBool ();
		}
	}

	//holder for bool in mecanim, and its hash
	public class MecanimBoolPair
	{
		protected Animator parent;
		protected bool value;
		protected int hash;
		protected int frameCounter;

		public MecanimBoolPair (Animator anim, int hash)
		{
			parent = anim;
			this.hash = hash;
		}

		public void setValue (bool newValue)
		{
			// Only calls into the Animator when the value changes, so repeated fires while set
			// don't restart the count.
			if (newValue != value) {
				value = newValue;
				parent.SetBool (hash, newValue);
			}
		}

		public void resetBool ()
		{
			// A set bool is cleared on the fourth call after it was set, then the counter restarts
			// at zero.
			if (value)
				frameCounter++;
			if (value && frameCounter > 3) {
				value = false;
				parent.SetBool (hash, value);
				frameCounter = 0;
			}
		}
	}
}
