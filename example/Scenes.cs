// The host's part of the engine: the assets the scripts load and the two scenes, built in code
// as the engine's scene files would hold them (objects, components, inspector values, button
// wiring). Art and sounds are blank placeholders.
using System;
using System.Collections.Generic;
using Assets.Scripts.Biomes;
using Assets.Scripts.Data;
using Assets.Scripts.Items;
using TalteNix;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
	/// <summary>
	/// Layer index of the ground. BuildGame puts the Rail and Dirt objects on it, and every ground
	/// mask below is 1 &lt;&lt; GroundLayer, here 1 &lt;&lt; 8 = 256, so the jump, cart and
	/// floor-alignment rays hit only objects on that layer.
	/// </summary>
	public const int GroundLayer = 8;

	/// <summary>
	/// Shared assets filled by Register and read by both scene builders, so Register has to run
	/// before any scene is loaded.
	/// </summary>
	public static Material material;
	public static Sprite sprite;
	public static AudioClip introMusic, loopMusic, switchSound, denySound, buySound, pickupSound, recordSound, jumpSound;
	public static GameObject coinPrefab;
	public static HillyBiome hills;

	/// <summary>Registers the assets and the scenes "MainMenu" (level 0) and "Game" (level 1).</summary>
	public static void Register()
	{
		// One blank texture backs both the placeholder material and the sprite.
		Texture2D texture = new Texture2D(128, 128);
		material = new Material(Shader.Find("Sprites/Default")) { mainTexture = texture, name = "placeholder" };
		// A 32 by 32 pixel rect at 32 pixels per unit gives a sprite one unit wide and high,
		// centred on its pivot.
		sprite = Sprite.Create(texture, new Rect(0, 0, 32, 32), new Vector2(0.5f, 0.5f), 32);
		introMusic = Clip("intro", 2f);
		loopMusic = Clip("loop", 4f);
		switchSound = Clip("switch", 0.1f);
		denySound = Clip("deny", 0.2f);
		buySound = Clip("buy", 0.3f);
		pickupSound = Clip("pickup", 0.2f);
		recordSound = Clip("record", 1f);
		jumpSound = Clip("jump", 0.2f);

		// The prefab is registered under "soundHolder", and its source does not play on creation.
		GameObject soundHolder = StandIn.NewPrefab("soundHolder");
		soundHolder.AddComponent<AudioSource>().playOnAwake = false;
		StandIn.AddAsset("soundHolder", soundHolder);

		coinPrefab = StandIn.NewPrefab("Coin");
		coinPrefab.AddComponent<SpriteRenderer>().sprite = sprite;
		// A trigger collider reports overlaps without the coin blocking anything.
		CircleCollider2D coinCollider = coinPrefab.AddComponent<CircleCollider2D>();
		coinCollider.radius = 0.5f;
		coinCollider.isTrigger = true;
		ItemC coinItem = coinPrefab.AddComponent<ItemC>();
		coinItem.item = ITEM.ITEM_COIN;
		coinItem.itemType = ITEM_TYPE.TYPE_COLLECTIBLE;
		coinPrefab.AddComponent<PickupC>().pickupSound = pickupSound;
		coinPrefab.AddComponent<DestroyOnInvisibleC>();
		// The same coin prefab is also the hills biome's only loot entry and its coinPRefab.
		StandIn.AddAsset("Coin", coinPrefab);

		// The biome is registered under "Biomes/Hills" and is also handed straight to the game
		// scene's manager in BuildGame.
		hills = ScriptableObject.CreateInstance<HillyBiome>();
		hills.name = "Hills";
		hills.objects.possibleDrops.Add(new Loot { item = coinPrefab, probabillity = 1 });
		hills.minSpacing = 3;
		hills.maxSpacing = 6;
		hills.heightScale = 8;
		hills.zoom = 15;
		hills.maxSpeed = 9;
		hills.coinPRefab = coinPrefab;
		StandIn.AddAsset("Biomes/Hills", hills);

		GameData data = ScriptableObject.CreateInstance<GameData>();
		data.name = "GameData";
		// names and prices are read by the same index, so the two arrays must stay the same
		// length. Jumper, at index 2, gets one double jump and the others none; the prices are 0,
		// 100 and 250.
		string[] names = { "Miner", "Digger", "Jumper" };
		float[] prices = { 0, 100, 250 };
		for (int i = 0; i < names.Length; i++)
			data.characterData.Add(new CharacterData { playerPrefab = Player(names[i], i == 2 ? 1 : 0), value = prices[i] });
		StandIn.AddAsset("Data/GameData", data);

		// Each scene is given as a builder method that creates its objects.
		StandIn.AddScene("MainMenu", BuildMainMenu);
		StandIn.AddScene("Game", BuildGame);
	}

	/// <summary>
	/// The sample count is seconds times 44100 at 44100 Hz, so the clip lasts the given seconds:
	/// 0.1 gives 4410 samples and 0.1 s. The int cast truncates any fraction of a sample.
	/// </summary>
	static AudioClip Clip(string name, float seconds) { return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false); }

	/// <summary>
	/// A controller with a single idle state whose one-second clip is named after the character.
	/// </summary>
	static RuntimeAnimatorController Controller(string name)
	{
		RuntimeAnimatorController controller = new RuntimeAnimatorController { name = name };
		controller.AddState("idle", new AnimationClip { name = name + "_idle", length = 1, frameRate = 12 });
		return controller;
	}

	/// <summary>
	/// Builds a character prefab. Every ground-sensing component gets the same GroundLayer mask;
	/// the cart's ray is 0.6 units long and the floor alignment's ray 1 unit. Besides the name,
	/// only doubleJumps differs between characters.
	/// </summary>
	static GameObject Player(string name, int doubleJumps)
	{
		GameObject player = StandIn.NewPrefab(name);
		Rigidbody2D body = player.AddComponent<Rigidbody2D>();
		body.gravityScale = 1.5f;
		player.AddComponent<BoxCollider2D>().size = new Vector2(1.2f, 0.6f);
		player.AddComponent<Animator>().runtimeAnimatorController = Controller(name);
		player.AddComponent<SpriteRenderer>().sprite = sprite;
		player.AddComponent<AudioSource>().playOnAwake = false;
		JumpC jump = player.AddComponent<JumpC>();
		jump.groundMask = 1 << GroundLayer;
		jump.jumpPower = 8;
		jump.jumpSustain = 12;
		jump.maxJumpTimer = 0.3f;
		jump.maxDoubleJumpTimer = 0.2f;
		jump.maxJump = 10;
		jump.maxDoubleJump = doubleJumps;
		jump.doubleJumpPower = 6;
		jump.jumpSound = jumpSound;
		player.AddComponent<PlayerControllerC>().ID = 1;
		RotateInAirC rotate = player.AddComponent<RotateInAirC>();
		rotate.speed = 20;
		rotate.maxAngularVelocity = 200;
		// Sparks is a child object, so it is part of every copy of the player. SetParent with
		// false keeps its local values, which puts it at the player's origin.
		GameObject sparks = StandIn.NewPrefab("Sparks");
		sparks.transform.SetParent(player.transform, false);
		CartC cart = player.AddComponent<CartC>();
		cart.groundMask = 1 << GroundLayer;
		cart.groundRayLength = 0.6f;
		cart.speed = 0.3f;
		cart.maxVelocity = 6;
		// The cart's particle system lives on the Sparks child, not on the player itself.
		cart.sparkParticles = sparks.AddComponent<ParticleSystem>();
		AlignToFloorC align = player.AddComponent<AlignToFloorC>();
		align.groundMask = 1 << GroundLayer;
		align.groundRayLength = 1;
		align.rotationLerp = 0.2f;
		align.requireGrounded = true;
		player.AddComponent<InventoryC>();
		SquishyC squishy = player.AddComponent<SquishyC>();
		// Landing and jumping use mirrored x and y values: 1.2/0.8 for landing and 0.8/1.2 for
		// jumping.
		squishy.landSquish = new Vector4(1.2f, 0.8f, 1, 1);
		squishy.jumpSquish = new Vector4(0.8f, 1.2f, 1, 1);
		squishy.landEasingIn = squishy.jumpEasingIn = LeanTweenType.easeOutQuad;
		squishy.landEasingOut = squishy.jumpEasingOut = LeanTweenType.easeOutBack;
		return player;
	}

	/// <summary>
	/// Without a parent the object stays at the scene root. SetParent with false keeps its local
	/// position, rotation and scale unchanged under the parent.
	/// </summary>
	static GameObject Obj(string name, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent, false);
		return go;
	}

	static Text Label(string name, Transform parent, string text, int size)
	{
		Text t = Obj(name, parent).AddComponent<Text>();
		t.text = text;
		t.fontSize = size;
		return t;
	}

	/// <summary>
	/// Creates a button and wires action to it. Program.Click finds buttons by these object names,
	/// so "StartButton", "RetryButton" and the others are also the names the click command takes.
	/// </summary>
	static Button Click(string name, Transform parent, UnityEngine.Events.UnityAction action)
	{
		Button b = Obj(name, parent).AddComponent<Button>();
		b.onClick.AddListener(action);
		return b;
	}

	/// <summary>
	/// At z = -10 the camera sits in front of objects at z = 0. The orthographic size is half the
	/// view height in units: 5 in the menu and 6 in the game.
	/// </summary>
	static Camera MakeCamera(float size)
	{
		Camera cam = Obj("Camera").AddComponent<Camera>();
		cam.orthographicSize = size;
		cam.transform.position = new Vector3(0, 0, -10);
		return cam;
	}

	/// <summary>
	/// Each scene builds its own music object. The source starts on the intro clip, and
	/// ignoreListenerVolume keeps AudioListener.volume from scaling it.
	/// </summary>
	static void Music()
	{
		GameObject music = Obj("Music");
		AudioSource source = music.AddComponent<AudioSource>();
		source.clip = introMusic;
		source.ignoreListenerVolume = true;
		music.AddComponent<BGMPlayerC>().bgm = new BGM { intro = introMusic, loop = loopMusic };
	}

	static void BuildMainMenu()
	{
		Camera cam = MakeCamera(5);
		Transform canvas = Obj("Canvas").AddComponent<Canvas>().transform;

		MainMenu menu = Obj("MainMenu").AddComponent<MainMenu>();
		menu.recordText = Label("RecordText", canvas, "0", 40);
		menu.coinText = Label("CoinText", canvas, "0", 40);
		Obj("SoundOptions").AddComponent<LoadSoundOptions>();

		GameObject ads = Obj("AdManager");
		ads.AddComponent<AudioSource>().playOnAwake = false;
		AdManager adManager = ads.AddComponent<AdManager>();
		// The ad manager shares the menu's CoinText label, so both write the same text.
		adManager.coinText = menu.coinText;
		adManager.buySound = buySound;
		adManager.videoButton = Click("VideoButton", canvas, adManager.ShowVideoAdd);
		// The video button starts hidden.
		adManager.videoButton.gameObject.SetActive(false);

		// Portrait and BuyButton are prefabs, not scene objects; they are handed to the selection
		// manager below.
		GameObject portrait = StandIn.NewPrefab("Portrait");
		portrait.AddComponent<SpriteRenderer>().sprite = sprite;
		portrait.AddComponent<Animator>();

		GameObject buyButton = StandIn.NewPrefab("BuyButton");
		// A world-space canvas places the buy button in world coordinates rather than on the
		// screen.
		buyButton.AddComponent<Canvas>().renderMode = RenderMode.WorldSpace;
		GameObject buy = StandIn.NewPrefab("Buy");
		buy.transform.SetParent(buyButton.transform, false);
		BuyOption option = buy.AddComponent<BuyOption>();
		// The Buy button calls buy on the BuyOption of its own object, and the price text is on
		// the Cost child.
		buy.AddComponent<Button>().onClick.AddListener(option.buy);
		GameObject cost = StandIn.NewPrefab("Cost");
		cost.transform.SetParent(buy.transform, false);
		option.costText = cost.AddComponent<Text>();

		GameObject selection = Obj("CharacterSelection");
		selection.AddComponent<AudioSource>().playOnAwake = false;
		CharacterSelectionManager manager = selection.AddComponent<CharacterSelectionManager>();
		manager.charPortraitPrefab = portrait;
		manager.buyButtonPrefab = buyButton;
		manager.spacing = 5;
		manager.canvas = canvas.GetComponent<Canvas>();
		manager.switchSound = switchSound;
		manager.denySound = denySound;
		manager.purchaseSound = buySound;
		// The loading label starts inactive, and the manager holds it as a GameObject rather than
		// as the Text.
		manager.loadingText = Label("LoadingText", canvas, "Loading...", 30).gameObject;
		manager.loadingText.SetActive(false);
		// The manager keeps only the start button; the exit button is just wired to menu.Exit.
		manager.startButton = Click("StartButton", canvas, manager.StartGame).gameObject;
		Click("ExitButton", canvas, menu.Exit);

		Music();
	}

	static void BuildGame()
	{
		Camera cam = MakeCamera(6);
		CameraManagerC follow = cam.gameObject.AddComponent<CameraManagerC>();
		follow.speed = new Vector2(10, 3);
		follow.offset = new Vector3(5, 1, 0);
		follow.headingModifier = new Vector2(0.5f, 0.2f);
		CameraBounds bounds = cam.gameObject.AddComponent<CameraBounds>();
		// The rect starts at (-1000, -4) and is 1000000 wide and 1000 high, so the bounds run from
		// x = -1000 to 999000 and from y = -4 to 996.
		bounds.maxBounds = new Rect(-1000, -4, 1000000, 1000);

		GeekTerrainData terrainData = ScriptableObject.CreateInstance<GeekTerrainData>();
		// As GeekTerrainData reads it, this rect holds UV corners rather than a position and size:
		// u runs from 0 to 1 and v from 1 to 0, which covers the whole texture.
		terrainData.sprites.Add(Sprite.Create((Texture2D)material.mainTexture, new Rect(0, 1, 1, 0), new Vector2(0.5f, 0.5f)));
		GameObject railsObject = Obj("Rails");
		GeekTerrainGroup group = railsObject.AddComponent<GeekTerrainGroup>();
		group.layers = new List<ObsanoPathHolder>();
		// Both layers sit on GroundLayer and join the same group. Only Rail gets an edge collider,
		// and its sort order of 1 against Dirt's 0 places it above Dirt.
		foreach (string layerName in new[] { "Rail", "Dirt" })
		{
			GameObject layerObject = Obj(layerName, railsObject.transform);
			layerObject.layer = GroundLayer;
			ObsanoTerrainLayer layer = layerObject.AddComponent<ObsanoTerrainLayer>();
			layer.material = material;
			layer.terrainData = terrainData;
			layer.settings.useEdgeCollider2D = layerName == "Rail";
			layer.settings.sortOrder = layerName == "Rail" ? 1 : 0;
			group.layers.Add(layer);
		}
		// The generator writes its points into the group. With spacing 1.5 and margin 8, points
		// are added 1.5 units apart up to 8 units past the camera's right edge, and are dropped
		// once they fall 8 units behind its left edge.
		TerrainGenerator rails = railsObject.AddComponent<TerrainGenerator>();
		rails.path = group;
		rails.spacing = 1.5f;
		rails.pointStart = -15;
		rails.margin = 8;

		Transform canvas = Obj("Canvas").AddComponent<Canvas>().transform;
		GameObject spawn = Obj("SpawnPoint");
		// The spawn point is 11 units up.
		spawn.transform.position = new Vector3(0, 11, 0);

		GameObject managerObject = Obj("GameManager");
		MineGameManager manager = managerObject.AddComponent<MineGameManager>();
		manager.spawnPos = spawn.transform;
		manager.distanceText = Label("DistanceText", canvas, "0", 60);
		manager.coinText = Label("CoinText", canvas, "000", 40);
		manager.recordText = Label("RecordText", canvas, "0", 40);
		manager.rails = rails;
		// Hills is the only biome in the game scene.
		manager.biomes = new Biome[] { hills };
		manager.recordSound = recordSound;
		// The retry and menu buttons are added under the panel before it is hidden, so they are
		// hidden and shown with it.
		manager.GameOverPanel = Obj("GameOverPanel", canvas);
		Click("RetryButton", manager.GameOverPanel.transform, manager.Retry);
		Click("MenuButton", manager.GameOverPanel.transform, manager.GoToMainMenu);
		manager.GameOverPanel.SetActive(false);

		Music();
	}
}
