/*
 * Passes a button press to PurchaseCharacter with ID, the character index the selection manager
 * assigns.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyOption : MonoBehaviour {
	[HideInInspector]
	public int ID;
	public Text costText;


	public void buy(){
		Debug.Log("buy");
		if(CharacterSelectionManager.instance.PurchaseCharacter(ID)){

		}
	}
}
