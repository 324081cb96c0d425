/*
 * Empty base class for data objects passed around as messages, such as DamageMessage.
 */
using UnityEngine;

namespace AssemblyCSharp
{
	public class Message
	{
		public Message ()
		{
		}
	}
}
