/*
 * Hands an item to any object that collides with or triggers this one and carries an InventoryC.
 * OnPickup may spawn an effect first. It then grants either a fresh instance of the item prefab
 * or, when item is unset, this object itself. It adds the ItemC to the inventory, plays a sound,
 * and sends M_PICKED_UP with a PickupMessage through the inventory.
 */
using UnityEngine;
using AssemblyCSharp;

namespace Assets.Scripts.Items
{
    public class PickupMessage
    {
        public GameObject itemHolder;
        public ItemC item;
        public InventoryC picker;

        public PickupMessage(GameObject holder, ItemC item, InventoryC picker)
        {
            itemHolder = holder;
            this.item = item;
            this.picker = picker;
        }
    }

    public class PickupC : ManlyBehaviour
    {
        public static string M_PICKED_UP = "M_PICKED_UP";
        public GameObject pickupEffectPrefab;
        [Header("keep null to grant self")]
        public GameObject item;
        public AudioClip pickupSound;
        public int quantity = 1;
        public bool pooling = true;
        public float soundvolume = 1f;
        public bool destroyOnPickup = true;

        public void OnCollisionEnter2D(Collision2D collision)
        {
            OnPickup(collision.gameObject);
        }

        public void OnTriggerEnter2D(Collider2D collider)
        {
            OnPickup(collider.gameObject);
        }
        
        void OnPickup (GameObject picker)
        {
	        InventoryC inven = picker.GetComponent<InventoryC>();
	        if (inven == null)
		        return;

	        if (pickupEffectPrefab != null)
	        {
		        GameObject particle = Instantiate(pickupEffectPrefab);
		        particle.transform.position = transform.position;
	        }

	        bool grantSelf = false;
	        // The item field is replaced by the object actually granted: this object when the
	        // field is unset, otherwise a new instance of the prefab.
	        if (item == null)
	        {
		        item = this.gameObject;
		        grantSelf = true;
	        }
	        else
		        item = Instantiate(item);

	        ItemC itemC = item.GetComponent<ItemC>();
	        inven.AddItem(itemC, quantity, destroyOnPickup);

	        if (pickupSound != null) 
	        {
				spawnSound (pickupSound, soundvolume);
	        }

	        inven.dispatchMessage(M_PICKED_UP, new PickupMessage(gameObject, itemC, inven));

	        // This line destroys the object only when it handed out a separate instance; a
	        // self-granted object is left in place here.
	        if (!grantSelf)
		        Destroy(this.gameObject);
		}
	}
}
