/*
 * Pairs an item reference with a count whose setter clamps negatives to zero (setting -3 stores
 * 0); Start copies the item's ITEM into itemType.
 */
using UnityEngine;

public class ItemSocket:MonoBehaviour{
	public Assets.Scripts.Items.ITEM itemType;
	public Assets.Scripts.Items.ItemC item;


    public int _quantity;
    public int quantity 
    {
        get
        {
            return _quantity;
        }
        set
        {
            _quantity = value;
            if(_quantity < 0)
            {
                _quantity = 0;
            }
        }
    }

	void Start(){
		itemType = item.item;
	}
}
