/*
 * Declares the empty MyClass in the TileFramework namespace.
 */
using UnityEngine;

namespace TileFramework{
	public class MyClass{
	 
	}
}
