using System.Collections.Generic;
using System;
using AssemblyCSharp;
using UnityEngine;
using Assets.Scripts.Items;

/// <summary>
/// Payload for inventory messages: which inventory, which item, and how many were added or removed.
/// </summary>
public class InventoryMessage:Message{
	public InventoryC inventory;
	public ItemC item;
	public int quantity = 1;
	public InventoryMessage(InventoryC targetInventory, ItemC targetItem, int quantity){
		this.inventory = targetInventory;
		this.item = targetItem;
		this.quantity = quantity;
	}
}
/// <summary>
/// Stores items as one socket per ITEM kind, each keeping a count and a single parked instance.
/// </summary>
public class InventoryC : ManlyBehaviour, ISerializationCallbackReceiver{
	public static string ON_ITEM_ADDED = "M_ON_ITEM_ADDED";
	public static string ON_ITEM_REMOVED = "M_ON_ITEM_REMOVED";


	private GameObject inventoryHolder;
	public List<ITEM> item_buffer;
	/// <summary>
	/// all the different item sockets
	/// </summary>
	protected Dictionary<ITEM,ItemSocket> itemSockets = new Dictionary<ITEM, ItemSocket> ();


    [UnityEngine.SerializeField]
    private List<ITEM> _keys = new List<ITEM>();
    [UnityEngine.SerializeField]
    private List<ItemSocket> _values = new List<ItemSocket>();
    public int bufferLength = 4;
    /// <summary>
    /// Flattens the dictionary into two parallel lists, since Unity serializes lists but not
    /// dictionaries.
    /// </summary>
    public void OnBeforeSerialize()
    {
        _keys.Clear();
        _values.Clear();
        foreach (KeyValuePair<ITEM,ItemSocket> kvp in itemSockets)
        {
            _keys.Add(kvp.Key);
            _values.Add(kvp.Value);
        }
    }

    public void OnAfterDeserialize()
    {
        itemSockets = new Dictionary<ITEM, ItemSocket>();
        // Only pairs that exist in both lists are rebuilt; a duplicate key makes Dictionary.Add
        // throw.
        for(int i = 0; i != System.Math.Min(_keys.Count, _values.Count); i++)
        {
            itemSockets.Add(_keys[i], _values[i]);
        }
    }


	// Use this for initialization
	void Start () {
		// Parent for all sockets, created at runtime; AddItem before Start has no holder to attach
		// sockets to.
		inventoryHolder = new GameObject ("Inventory");
		inventoryHolder.transform.parent = transform;
	}
	

	/// <summary>
	/// Adds item to the inventory, removes the item from it's parent and moves it into the inventory
	/// </summary>
	/// <param name="item">Item.</param>
	public void AddItem(ItemC item, int amount = 1, bool parentObject = true){
		// The first item of a kind becomes the socket's stored instance; later items of the same
		// kind go back to the pool, and only the count grows.
		if (!itemSockets.ContainsKey (item.item)) {
			GameObject socket  = new GameObject(item.item.ToString()+"_socket");
			ItemSocket itemSocket = socket.AddComponent<ItemSocket>();
			socket.transform.parent = inventoryHolder.transform;
			itemSocket.item = item;
			itemSockets.Add(item.item, (itemSocket));
			// With parentObject false, the first instance stays active and where it was while
			// still being the socket's template.
			if (parentObject) {
				item.gameObject.SetActive(false);
				item.transform.parent = socket.transform;
			}
		} else {
			ResourcePool.instance.Pool(item.gameObject , 20);
		}
        // Counting happens after the branch, so new and existing sockets both gain amount.
        itemSockets[item.item].quantity += amount;
		for(int i = 0; i < amount; i ++){
            // Newest pickups go to the front of the recent-items buffer, one entry per unit.
            item_buffer.Insert(0, item.item);
        }
        // The oldest entries are trimmed until the buffer fits bufferLength again.
        while(item_buffer.Count > bufferLength)
        {
            item_buffer.RemoveAt(item_buffer.Count - 1);
        }
		dispatchMessage<InventoryMessage> (InventoryC.ON_ITEM_ADDED, new InventoryMessage(this, item, amount));
	}

	/// <summary>
	/// gets an itemSocket by its type.
	/// </summary>
	/// <returns>The socket.</returns>
	/// <param name="item">Item.</param>
	public ItemSocket GetSocket(ITEM item){
		// Returns null for a kind that was never added, not an empty socket.
		if (!itemSockets.ContainsKey (item))
			return null;
		return itemSockets [item];
	}
	
	/// <summary>
	/// Returns an array of all the itemsSockets currently in the inventory
	/// </summary>
	/// <param name="includeEmpty">If set to <c>true</c> include empty itemSockets(itemSockets that hava no item instance in their quantity).</param>
	/// <returns>all the itemsockets</returns>
	public ItemSocket[] GetAllSockets(bool includeEmpty = true){
		List<ItemSocket> outputSockets = new List<ItemSocket> ();
		foreach(KeyValuePair<ITEM, ItemSocket> socket in itemSockets){
			if(includeEmpty || socket.Value.quantity > 0 ){
				outputSockets.Add(socket.Value);
			}
		}
		return outputSockets.ToArray();
	}

	/// <summary>
	/// Gets the reference instance of an item of type "type".
	/// nothing is removed when calling this, just use it to get a reference.
	/// </summary>
	/// <returns>The item.</returns>
	/// <param name="type">Type of item to get.</param>
	public ItemC GetItem(ITEM type){
		// Unlike GetSocket, this throws KeyNotFoundException for a kind never added.
		return itemSockets [type].item;
	}

	//returns an item from the inventory
	public ItemC FetchItem(ITEM type){
		ItemSocket socket = GetSocket(type);
		// Returns null when the kind is missing or its count is 0; nothing is dispatched then.
		if (socket == null || socket.quantity==0){
			return null;
		}

		socket.quantity--;
		// Returns a pooled copy of the stored template, never the template itself, so the socket
		// keeps its reference.
		ItemC item = ResourcePool.instance.Fetch (socket.item.gameObject).GetComponent<ItemC> ();

		// Detached to the scene root with scale reset, since the copy may come from an inventory
		// hierarchy.
		item.transform.SetParent (null, false);
		item.transform.localScale = Vector3.one;
		item.gameObject.SetActive(true);
		dispatchMessage<InventoryMessage> (InventoryC.ON_ITEM_REMOVED, new InventoryMessage(this,socket.item, 1));
		return item;
	}

	/// <summary>
	/// gets how many items of a specific type are left in the inventory.
	/// </summary>
	/// <returns>The item count.</returns>
	/// <param name="type">The type of item to check for.</param>
	public int GetItemCount(ITEM type){
		if (!itemSockets.ContainsKey (type))
			return 0;
		return itemSockets [type].quantity;
	}

	/// <summary>
	/// Returns a list of sockets that contain item instances of the specified type. if includeEmpty is set to true, empty sockets may be returned.
	/// </summary>
	/// <returns>The sockets of type.</returns>
	/// <param name="type">Type.</param>
	/// <param name="includeEmpty">If set to <c>true</c> include empty.</param>
	public List<ItemSocket> GetSocketsOfType(ITEM_TYPE type, bool includeEmpty = false){
		List<ItemSocket> outputSockets = new List<ItemSocket> ();
		foreach(KeyValuePair<ITEM, ItemSocket> socket in itemSockets){
			// Filters on the broad ITEM_TYPE category, not on the ITEM kind used as the key.
			if (socket.Value.item.itemType == type && (includeEmpty || socket.Value.quantity > 0))
				outputSockets.Add(socket.Value);
		}
		return outputSockets;
	}
}

namespace Assets.Scripts.Items{
	public enum ITEM{
		ITEM_BLUE_PUNCH = 0,
        ITEM_BOMB = 1,
        ITEM_BOMB_POWER = 5,
		ITEM_HEART_PIECE = 6,
		ITEM_COIN = 7,
		ITEM_GUNK_5 = 8,
		ITEM_SMALL_AMMO = 9,
		ITEM_ORANGE_PUNCH = 10,
        /// <summary>
        /// Takes the value 11, one past the explicit value before it.
        /// </summary>
        ITEM_PAINBALL
		
	
	}
	public enum ITEM_RESTOURATION_VALUES{
		COIN_VALUE = 1,
		SMALL_AMMO_VALUE = 3,
		BOMB_VALUE = 1,
        REGI_VALUE = 1
	}
	
	public enum ITEM_TYPE{
		TYPE_PUNCH = 0,
		TYPE_PICKUP = 1,
        TYPE_UTILITY = 2,
		TYPE_COLLECTIBLE = 3,
		TYPE_BULLET = 4
	}
	public class ItemC: ManlyBehaviour{
		public ITEM item;
		public ITEM_TYPE itemType;
		public GameObject owner;
		public bool destroyAfterUse;
		
		public int uses = 1;
		public bool enableOnUse = true;
		
		public virtual void Use(GameObject user, bool destroy = false){
			gameObject.SetActive (enableOnUse);
			uses -- ;
			if (destroyAfterUse || destroy) {
				if (uses == 0) {
					Destroy(gameObject);
				}
			}
			owner = user;
		}
		
		public virtual bool IsValid(GameObject target){
			return true;
		}
	}
}
