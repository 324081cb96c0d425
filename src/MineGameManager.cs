/*
 * Runs one play of the mine game. Start spawns the chosen character, points the camera at it,
 * applies the first biome and generates the first stretch of rails. Each frame Update raises the
 * cart's speed cap, updates the distance and coin labels and ends the run when the player falls
 * near the bottom bound. Every 100 units of x, a random biome takes over. Death records the run in
 * GameSave and fades the music. LateUpdate lets the current biome act on the rails within the
 * camera's view.
 */
using UnityEngine;
using TalteNix;
using UnityEngine.UI;
using System.Collections.Generic;
using AssemblyCSharp;

using Assets.Scripts.Items;
using Assets.Scripts.Biomes;

public class MineGameManager: ManlyBehaviour {
	public float time = 0;
	public Transform spawnPos;

	public Text distanceText;
	public Text coinText;
	public Text recordText;
	private float distance = 0;

	public CartC[] players;
	public TerrainGenerator rails;
	public Biome currentbiome;
	public Biome[] biomes;
	List<Biome> availableBiomes = new List<Biome>();

	public GAME_STATE state;

	private bool paused = false;

	public float speedIncrease = .01f;

	public GameObject GameOverPanel;

	public AudioClip recordSound; 

	public int section;

	// Use this for initialization
	void Start () {


		rails.offset = Random.value * 10000;

		GameObject player = Instantiate(SessionData.instance.getCharData(0).playerPrefab);
		player.transform.position = spawnPos.position;

		players = new CartC[1];
		players[0] = player.GetComponent<CartC>();

		Camera.main.GetComponent<CameraManagerC>().target = player.transform;



		recordText.text = GameSave.instance.distance_record.ToString() + "<color=#3CBCFC><size=" + (recordText.fontSize-5) + " >m</size></color>";
		// SetBiome copies the biome's heightScale and zoom into the rails before the first terrain
		// is generated.
		SetBiome(0);
		rails.pointEnd = 0;
		rails.GenerateTerrain(rails.pointStart,rails.pointEnd);


		Debug.Log("coins : " + GameSave.instance.coins);
		
		
	}



	/// <summary>
	/// Passing true freezes time, pauses all audio and shows the panel; false reverses all three.
	/// </summary>
	void togglePause(bool val){
		
		float timeScale;
		
		if(!val){
			timeScale = 1;
			Time.timeScale = timeScale;
		}else{
			timeScale = 0;
			Time.timeScale = timeScale;
		}
		
		Time.timeScale = timeScale;
		paused = val;


		GameOverPanel.SetActive(val);

	
		AudioListener.pause = val; 
	}



	// Update is called once per frame
	protected override void Update () {
		base.Update();

		if(state == GAME_STATE.GAME_OVER){
			// The label's own text is read back as the value currently shown, then moved halfway
			// toward the saved coins each frame.
			float curCoins = int.Parse(coinText.text);
			curCoins = Mathf.Lerp(curCoins,GameSave.instance.coins,.5f);

			coinText.text = string.Format("{0:000}",curCoins);

			return;
		}


		if(Input.GetButtonDown("Start_1")){
			togglePause(!paused);
		}
		time += Time.deltaTime;


		for(int i = 0;i< players.Length;i++){
			// With speedIncrease 0.01 the cap rises 0.6 per minute. Above the biome's maxSpeed, it
			// is eased back toward that limit.
			players[i].maxVelocity+= speedIncrease * Time.deltaTime;
			
			if(players[i].maxVelocity > currentbiome.maxSpeed){
				players[i].maxVelocity = Mathf.Lerp(players[i].maxVelocity,currentbiome.maxSpeed,Time.deltaTime*10);
			}
			
			// With several players, the last one's x is kept as the distance.
			distance = players[i].transform.position.x;
			distanceText.text = Mathf.Floor(distance) + "<color=#3CBCFC><size=50>m</size></color>";
			
			// The label shows saved coins plus the coins picked up this run. The latter are added
			// to the save only in Death.
			coinText.text = string.Format("{0:000}" , GameSave.instance.coins + players[i].GetComponent<InventoryC>().GetItemCount(ITEM.ITEM_COIN));
			if(players[i].transform.position.y < CameraBounds.instance.maxBounds.yMin +2){
				Death(i);
			}
		}

		// At distance 250 this is section 2, so a new biome starts each time the player passes
		// another multiple of 100.
		int currentSection = Mathf.FloorToInt(distance/100);

		if(currentSection > section){
			section = currentSection;

			// The last section's copy goes, so copies don't pile up over a run.
			Destroy(currentbiome);
			// The upper bound is exclusive for ints, so any biome index can come up, including the
			// one just used.
			SetBiome(Random.Range(0,biomes.Length));

		}
		
		
	}



	/// <summary>
	/// Playtime is added in whole seconds, and the record is kept only when the floored distance
	/// beats it.
	/// </summary>
	void Death(int playerID){
		state = GAME_STATE.GAME_OVER;
		GameSave.instance.playcount +=1;
		Debug.Log("death");


		players[playerID].gameObject.SetActive(false);
		GameOverPanel.SetActive(true);
		LeanTween.move(distanceText.rectTransform,new Vector3(0,-100),1).setEase(LeanTweenType.easeOutBounce);
		LeanTween.scale(distanceText.gameObject,Vector3.one * 1.25f ,1).setEase(LeanTweenType.easeOutBounce);


		GameSave.instance.playtime += Mathf.FloorToInt(time);
		if(Mathf.FloorToInt(distance) > GameSave.instance.distance_record){
			GameSave.instance.distance_record = Mathf.FloorToInt(distance);

			distanceText.text +="\n<color=yellow><size=40>new record!</size></color>";
			playSound(recordSound);
		}

		// The coins picked up this run are added to the saved total, which Save then writes to
		// disk.
		GameSave.instance.coins += players[0].GetComponent<InventoryC>().GetItemCount(ITEM.ITEM_COIN);
		GameSave.instance.Save();

		// The music's volume fades from 1 to 0.2 over two seconds while its pitch drops from 1 to
		// 0.95 over one second.
		LeanTween.value(BGMPlayerC.instance.gameObject,(float value)=>{
			BGMPlayerC.instance.audiosource.volume = value;
		},1,.2f,2);

		LeanTween.value(BGMPlayerC.instance.gameObject,(float value)=>{
			BGMPlayerC.instance.audiosource.pitch = value;
		},1,.95f,1f);
		

	}

	void LateUpdate(){
		

		currentbiome.UpdateBiome(rails,ManlyTools.getCamRect());
	
	}
	void SetBiome(int biomeID){
		// The biome is instantiated, so changes made during the run apply to the copy and not the
		// original.
		currentbiome = Instantiate(biomes[biomeID]);
		currentbiome.player = players[0];
		
		Debug.Log("new biome " + currentbiome);
		rails.heightScale = currentbiome.heightScale;
		rails.zoom = currentbiome.zoom;
	}


	

	/// <summary>
	/// Time scale and audio pause persist across scene loads, so a paused game would otherwise
	/// carry them into the next scene.
	/// </summary>
	public void GoToMainMenu(){
		LeanTween.cancelAll();	
		Time.timeScale = 1;
		AudioListener.pause = false;

		GUIUtils.FadeTransition(.5f,.25f,()=>{
			Application.LoadLevel("MainMenu");
		});
	}

	public void Retry(){
		LeanTween.cancelAll();	
		Time.timeScale = 1;
		AudioListener.pause = false;


		Application.LoadLevel(Application.loadedLevel);
	}

}
