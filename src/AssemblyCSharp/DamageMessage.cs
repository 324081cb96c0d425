/*
 * Carries the data for one hit as a Message: the object that dealt the damage, the object that
 * received it, the amount, and an integer damage type.
 */
using UnityEngine;

namespace AssemblyCSharp
{
	public class DamageMessage : Message
	{
		public GameObject damageDealer;
		public GameObject damageReceiver;
		public int damage;
		public int damageType;

		public DamageMessage (GameObject dealer, GameObject receiver, int damage, int damageType)
		{
			this.damageDealer = dealer;
			this.damageReceiver = receiver;
			this.damage = damage;
			this.damageType = damageType;
		}
	}
}
