/*
 * Returns true for a null reference or for an object that equals null, as destroyed Unity objects
 * do.
 */
using System;
using UnityEngine;

namespace AssemblyCSharp
{
	public static class ObjUtils
	{
		public static bool IsNullOrDestroyed(this System.Object value)
		{
			return (object)value == null || value.Equals(null);
		}
	}
}
