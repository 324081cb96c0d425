/*
 * Shows the saved distance record and coin count on the main menu. Each frame the coin label moves
 * 5% of the remaining gap toward the saved total, so a change such as an ad reward counts up. For
 * example, going from 100 to 200 shows 105 after one frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour {
	public Text recordText;
	public Text coinText;



	float curCoins;
	void Start(){
		recordText.text = GameSave.instance.distance_record.ToString() + "<color=#3CBCFC><size=" + (recordText.fontSize-5) + " >m</size></color>";
		coinText.text = GameSave.instance.coins.ToString();
		curCoins = GameSave.instance.coins;
	}

	void Update(){

		curCoins = Mathf.Lerp(curCoins,GameSave.instance.coins,.05f);
		coinText.text = Mathf.RoundToInt(curCoins).ToString();

	}

	public void Exit(){
		Application.Quit();
	}
}
