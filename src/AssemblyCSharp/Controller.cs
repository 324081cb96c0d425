/*
 * Extends the shared ManlyBehaviour base with nothing but a public integer ID.
 */
using UnityEngine;
namespace AssemblyCSharp{
	public class Controller: ManlyBehaviour{
		public int ID;
	}
}
