using System;
using UnityEngine;
using TalteNix;

namespace AssemblyCSharp
{
	/// <summary>
	/// ScriptableObject base for terrain parts; the dispatcher must be updated each frame to
	/// deliver its messages.
	/// </summary>
	[Serializable]
	public class TerrainComponent : ScriptableObject
	{
		public ManlyDispatcher dispatcher = new ManlyDispatcher();

		//called when terrain part is assigned
		public virtual void Added()
		{

		}

		//called each update
		public virtual void Update()
		{
			dispatcher.Update();
		}

		//called when terrain part is removed
		public virtual void Removed()
		{
			// Clears the dispatcher on removal so a removed part stops handling messages.
			dispatcher.clear();
		}

		//graphics set? Just override this class, and add a model to the terrain part.
		public virtual void graphicsSet (ObsanoPathPoint geekPathPoint, int[] newUVBorderIndex)
		{

		}
	}
}
