/*
 * Drives the character selection screen. Start lays out one portrait per characterData entry along
 * x, spacing apart, under a holder. It puts a buy button over each locked character and records it
 * by index in buyButtons. Selecting a character slides the holder so that portrait sits at x 0,
 * stores the index for player slot 0 and shows the start button only when that character is
 * unlocked. A purchase removes the button, deducts coins, unlocks the character and saves.
 * StartGame loads the game scene.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;


public class CharacterSelectionManager : MonoBehaviour {
	public GameObject charPortraitPrefab;
	public GameObject buyButtonPrefab;
	public float spacing = 5;
	public GameObject loadingText;
	//Ui
	public Canvas worldCanvas;
	Dictionary<int,GameObject> buyButtons= new Dictionary<int,GameObject>();
	public GameObject portraitHolder;
	public Canvas canvas;
	/// <summary>
	/// This is static, so the last selection is kept when the scene reloads, and Start places the
	/// holder from it.
	/// </summary>
	public static int selectedIndex;
	
	public string X_Axis = "L_XAxis_1";
	Vector2 prevInput;
	bool loading = false;
	public static CharacterSelectionManager instance;
	//Sounds
	public AudioClip switchSound;
	public AudioClip denySound;
	public AudioClip purchaseSound;
	AudioSource audiosource; 

	public GameObject startButton;
	// Use this for initialization
	void Start () {
		instance = this;

		portraitHolder = new GameObject("portraitHolder");
		audiosource = GetComponent<AudioSource>();
		// With selectedIndex 2 and spacing 5, the holder sits at x -10, so the portrait at local x
		// 10 lands at world x 0.
		portraitHolder.transform.position = new Vector3(selectedIndex* - spacing,0);

		for (int index = 0; index < GameData.self.characterData.Count; index++) {
			var go = Instantiate(charPortraitPrefab);

			//determine player sprite
			GameObject player = GameData.self.characterData[index].playerPrefab;
			go.GetComponent<Animator>().runtimeAnimatorController = player.GetComponent<Animator>().runtimeAnimatorController;



			//adding buy buttons
			if(!GameSave.instance.unlockedCharacters.Contains(index)){
			var bb = Instantiate(buyButtonPrefab);
				
				bb.GetComponent<Canvas>().worldCamera = GameObject.Find("Camera").GetComponent<Camera>();

				bb.transform.SetParent(portraitHolder.transform,false);
				bb.transform.localPosition = new Vector2(index*spacing,0);
				
				bb.GetComponentInChildren<BuyOption>().ID = index;
				bb.GetComponentInChildren<BuyOption>().costText.text = GameData.self.characterData[index].value.ToString();
				
				buyButtons.Add(index,bb.gameObject);
			}

			go.transform.SetParent(portraitHolder.transform,false);
			go.transform.localPosition = new Vector2(index*spacing,0);

			

		}

	}


	// Update is called once per frame
	void Update () {
		Vector2 input = new Vector2(Input.GetAxis(X_Axis),0);

		// A move fires only on the frame the axis crosses 0.5, so holding the stick moves one
		// step.
		if((input.x > .5f && prevInput.x < .5f) || Input.GetKeyDown(KeyCode.RightArrow))
			MoveSelection(1);
		else if((input.x < -.5f && prevInput.x > -(.5f)) || Input.GetKeyDown(KeyCode.LeftArrow))
			MoveSelection(-1);

		prevInput = input;

		if(Input.GetButtonDown("Start_1"))
			StartGame();
		else if(Input.GetButtonDown("A_1"))
			PurchaseSelectedCharacter();
	}
	

	public bool PurchaseCharacter(int index){

		if(GameSave.instance.unlockedCharacters.Contains(index)){
			Debug.Log("trying to buy character that player already owns: " + index);
			return false;
		}


		int cost = (int)GameData.self.characterData[index].value;
		if(GameSave.instance.coins  >= cost){

				// Every locked index has a button from Start. Removing the entry after a purchase
				// keeps the dictionary matched to the locked characters.
				Destroy(buyButtons[index]);
			buyButtons.Remove(index);
			GameSave.instance.coins-= cost;
			GameSave.instance.unlockedCharacters.Add(index);
			GameSave.instance.Save();

			audiosource.PlayOneShot(purchaseSound);
		
			startButton.SetActive(true);
			
			return true;
			
		}else{
			Debug.Log("not enough money to buy character");
						
			audiosource.PlayOneShot(denySound);
			return false;
			
		
		}
		
	}
	public void PurchaseSelectedCharacter(){
		PurchaseCharacter(selectedIndex);
	
	}

	public void MoveSelection(int direction){
		selectedIndex+=direction;


		// At either end the index is clamped and Select is not called, so there is no tween or
		// sound there.
		if(selectedIndex < 0)
			selectedIndex = 0;
		else if(selectedIndex >= GameData.self.characterData.Count)
			selectedIndex = GameData.self.characterData.Count-1;
		else
		Select(selectedIndex);



	}

	public int Select(int index){
		selectedIndex = index;


		LeanTween.move(portraitHolder,new Vector3(selectedIndex* - spacing,0),.3f).setEase(LeanTweenType.easeOutElastic);
		// Player slot 0 in the session gets the chosen character, which the game scene reads when
		// it spawns the player.
		SessionData.instance.getCharSelection(0).characterIndex = selectedIndex;

		if(!GameSave.instance.unlockedCharacters.Contains(selectedIndex)){
			startButton.SetActive(false);
		}else{
			startButton.SetActive(true);
		}

		audiosource.PlayOneShot(switchSound);
		return selectedIndex;
	}

	public void StartGame(){
	// Once loading is set, later start presses in this scene do nothing.
	if(loading) return;
		if(!GameSave.instance.unlockedCharacters.Contains(selectedIndex)){
			audiosource.PlayOneShot(denySound);
			Debug.Log("have not unlocked character");
			return;
		}
		this.loadingText.SetActive(true);


		Application.LoadLevel("Game");
		loading = true;
	}
}
