/*
 * Drives the game through its registered scenes: the main menu's record and coin display, the
 * character carousel, buying and starting, and in-game running, jumping, spinning, coin pickup,
 * pausing and game over. Load seeds Random and registers the scenes before loading, so frame
 * counts give the same outcome on every run. Press holds a button for exactly one frame, while
 * Text and Cart read a UI label and the first player's cart. Tests set GameSave fields before
 * loading and call ForgetSave afterwards to check what was written to disk.
 */
using System.Linq;
using Assets.Scripts.Items;
using TalteNix;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The game's jobs, through the example host's scenes.</summary>
public class GameTests : EngineTest
{
	static void Load(string scene)
	{
		// A fixed seed keeps anything drawn from Random the same on every run, so the frame counts
		// in these tests stay valid.
		Random.seed = 7;
		Scenes.Register();
		StandIn.LoadScene(scene);
		StandIn.Frame();
	}

	static void Press(string button)
	{
		// The button is down during one frame and released after it, so any component reading it
		// sees exactly one press.
		StandIn.Press(button);
		StandIn.Frame();
		StandIn.Release(button);
	}

	static string Text(string name) { return GameObject.Find(name).GetComponent<Text>().text; }

	/// <summary>
	/// players[0] is the first player's cart in the scene's game manager.
	/// </summary>
	static CartC Cart() { return Object.FindObjectOfType<MineGameManager>().players[0]; }

	[Fact]
	public void MenuShowsTheRecordAndEasesTheCoinCount()
	{
		GameSave.instance.distance_record = 120;
		GameSave.instance.coins = 30;
		GameSave.instance.soundEnabled = false;
		Load("MainMenu");
		Assert.Equal("120<color=#3CBCFC><size=35 >m</size></color>", Text("RecordText"));
		Assert.Equal("30", Text("CoinText"));
		// With soundEnabled false, the menu mutes the listener when it loads.
		Assert.Equal(0, AudioListener.volume);

		GameSave.instance.coins = 130;
		StandIn.Frames(10);
		// Ten frames after the coins change, the shown count lies strictly between 30 and 130; 200
		// frames later it is exact, so the menu eases the number instead of jumping.
		Assert.InRange(int.Parse(Text("CoinText")), 31, 129);
		StandIn.Frames(200);
		Assert.Equal("130", Text("CoinText"));
		Program.Click("ExitButton");
		Assert.True(StandIn.quitRequested);
	}

	[Fact]
	public void CarouselMovesClampsAndStoresTheChoice()
	{
		Load("MainMenu");
		CharacterSelectionManager manager = CharacterSelectionManager.instance;
		AudioSource audio = manager.GetComponent<AudioSource>();
		// The portrait holder has two children besides its three portraits.
		Assert.Equal(3, manager.portraitHolder.transform.childCount - 2);

		Press("RightArrow");
		Assert.Equal(1, CharacterSelectionManager.selectedIndex);
		Assert.Equal(1, SessionData.instance.getCharSelection(0).characterIndex);
		// Character 1 is locked at the start, so no StartButton is shown while it is selected.
		Assert.Null(GameObject.Find("StartButton"));
		StandIn.Frames(30);
		Assert.Equal(-5, manager.portraitHolder.transform.position.x, 3);

		Press("RightArrow");
		// Three right presses from index 0 stop at 2, the last index; only two switch sounds play,
		// so the clamped press is silent.
		Press("RightArrow");
		Assert.Equal(2, CharacterSelectionManager.selectedIndex);
		Assert.Equal(2, audio.played.Count(c => c == Scenes.switchSound));

		// Holding the stick left for three frames moves only one step, and the axis goes back to
		// zero before it is pushed again.
		StandIn.SetAxis("L_XAxis_1", -1);
		StandIn.Frames(3);
		Assert.Equal(1, CharacterSelectionManager.selectedIndex);
		StandIn.SetAxis("L_XAxis_1", 0);
		StandIn.Frame();
		StandIn.SetAxis("L_XAxis_1", -1);
		StandIn.Frame();
		// Ending on index 0, the unlocked first character, brings the StartButton back.
		Press("LeftArrow");
		Assert.Equal(0, CharacterSelectionManager.selectedIndex);
		Assert.NotNull(GameObject.Find("StartButton"));
	}

	[Fact]
	public void BuyingSpendsCoinsOnlyWhenThereAreEnough()
	{
		GameSave.instance.coins = 100;
		Load("MainMenu");
		AudioSource audio = CharacterSelectionManager.instance.GetComponent<AudioSource>();
		Press("RightArrow");
		// The second character's price is 100, exactly the coins set above, so buying leaves 0.
		Assert.Equal("100", Object.FindObjectsOfType<BuyOption>()[0].costText.text);

		Assert.True(Program.Click("Buy"));
		StandIn.Frame();
		Assert.Equal(0, GameSave.instance.coins);
		Assert.Single(Object.FindObjectsOfType<BuyOption>());
		Assert.Contains(Scenes.buySound, audio.played);
		Assert.NotNull(GameObject.Find("StartButton"));
		// Reloading from disk proves the purchase and its unlock were saved.
		ForgetSave();
		Assert.Equal(new[] { 0, 1 }, GameSave.instance.unlockedCharacters);

		Press("RightArrow");
		// With no coins left, A on the next character plays the deny sound and unlocks nothing;
		// buying character 0, already owned, returns false.
		Press("A_1");
		Assert.Contains(Scenes.denySound, audio.played);
		Assert.Equal(new[] { 0, 1 }, GameSave.instance.unlockedCharacters);
		Assert.False(CharacterSelectionManager.instance.PurchaseCharacter(0));
	}

	[Fact]
	public void StartLoadsTheGameOnlyWithAnUnlockedCharacter()
	{
		Load("MainMenu");
		Press("RightArrow");
		// Start on a locked character keeps the menu, plays the deny sound and shows no loading
		// text.
		Press("Start_1");
		StandIn.Frame();
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Contains(Scenes.denySound, CharacterSelectionManager.instance.GetComponent<AudioSource>().played);
		Assert.Null(GameObject.Find("LoadingText"));

		Press("LeftArrow");
		// From an unlocked character the loading text appears at once, and two frames later the
		// Game scene is loaded with the Miner prefab's clone as the first cart.
		Program.Click("StartButton");
		Assert.NotNull(GameObject.Find("LoadingText"));
		StandIn.Frames(2);
		Assert.Equal("Game", Application.loadedLevelName);
		Assert.Equal("Miner(Clone)", Cart().name);
	}

	[Fact]
	public void RunLaysRailsAheadCountsDistanceAndChangesBiome()
	{
		Load("Game");
		MineGameManager game = Object.FindObjectOfType<MineGameManager>();
		CartC cart = Cart();
		// After 200 frames the cart is on the rails past x = 8, its top speed has risen above 6,
		// and the distance number, the text before the first '<', is above 7.
		StandIn.Frames(200);
		Assert.True(cart.GetComponent<JumpC>().grounded);
		Assert.True(cart.transform.position.x > 8);
		Assert.True(int.Parse(Text("DistanceText").Split('<')[0]) > 7);
		Assert.True(cart.maxVelocity > 6);
		GeekTerrainGroup rails = Object.FindObjectOfType<GeekTerrainGroup>();
		Assert.True(rails.path.points.Last().position.x > ManlyTools.getCamRect().xMax);
		Assert.NotEmpty(GameObject.Find("Rail").GetComponent<EdgeCollider2D>().points);

		var biome = game.currentbiome;
		// Moving the cart to x = 250 puts the run in section 2 within one frame, which replaces
		// the current biome object.
		cart.transform.position = new Vector3(250, 40);
		StandIn.Frame();
		Assert.Equal(2, game.section);
		Assert.NotSame(biome, game.currentbiome);
	}

	[Fact]
	public void AJumpsAndTheStickSpinsTheCartInTheAir()
	{
		Load("Game");
		CartC cart = Cart();
		JumpC jump = cart.GetComponent<JumpC>();
		StandIn.Frames(100);
		Assert.True(jump.grounded);

		Press("A_1");
		// A gives an upward velocity above 5 and plays the jump sound; holding the stick right in
		// the air makes the angular velocity negative.
		Assert.True(cart.rb2D.velocity.y > 5);
		Assert.Contains(Scenes.jumpSound, cart.GetComponent<AudioSource>().played);
		StandIn.SetAxis("L_XAxis_1", 1);
		StandIn.Frames(5);
		Assert.False(jump.grounded);
		Assert.True(cart.rb2D.angularVelocity < 0);

		// Player 2's D spins the cart without moving it down.
		cart.GetComponent<PlayerControllerC>().ID = 2;
		int down = 0;
		// Counting M_MOVE_DOWN messages shows that D for player 2 only spins the cart.
		cart.addMessageListener<bool>(MovementC.M_MOVE_DOWN, b => down++);
		StandIn.SetAxis("L_XAxis_1", 0);
		cart.rb2D.angularVelocity = 0;
		Press("D");
		Assert.True(cart.rb2D.angularVelocity < 0);
		Assert.Equal(0, down);
	}

	[Fact]
	public void CoinsAheadArePickedUpAndShown()
	{
		GameSave.instance.coins = 10;
		Load("Game");
		InventoryC inventory = Cart().GetComponent<InventoryC>();
		// Runs at most 900 frames and stops at the first coin picked up.
		for (int i = 0; i < 900 && inventory.GetItemCount(ITEM.ITEM_COIN) == 0; i++)
			StandIn.Frame();
		// Coins still lie ahead of the cart, so they are placed in front of it along the run.
		Assert.Contains(Object.FindObjectsOfType<PickupC>(), p => p.transform.position.x > Cart().transform.position.x);
		int count = inventory.GetItemCount(ITEM.ITEM_COIN);
		Assert.True(count > 0);
		StandIn.Frame();
		// The in-game coin text is the saved count plus the run's pickups, padded to three digits:
		// 10 saved and 3 picked up read "013".
		Assert.Equal((10 + count).ToString("000"), Text("CoinText"));
		Assert.Contains(Scenes.pickupSound, GameObject.Find("soundHolder").GetComponent<AudioSource>().played);
	}

	[Fact]
	public void StartPausesAndResumesTheRun()
	{
		Load("Game");
		StandIn.Frames(30);
		// Start sets timeScale to 0, pauses audio and shows the panel, and the cart does not move
		// for 10 frames; a second Start restores timeScale 1 and hides the panel.
		Press("Start_1");
		Assert.Equal(0, Time.timeScale);
		Assert.True(AudioListener.pause);
		Assert.NotNull(GameObject.Find("GameOverPanel"));
		Vector3 at = Cart().transform.position;
		StandIn.Frames(10);
		Assert.Equal(at, Cart().transform.position);
		Press("Start_1");
		Assert.Equal(1, Time.timeScale);
		Assert.Null(GameObject.Find("GameOverPanel"));
	}

	[Fact]
	public void FallingEndsTheRunSavesOnceAndReturnsToTheMenu()
	{
		GameSave.instance.coins = 5;
		Load("Game");
		MineGameManager game = Object.FindObjectOfType<MineGameManager>();
		CartC cart = Cart();
		StandIn.Frames(150);
		// Adds 2 coins to the run's inventory, to be added to the 5 saved ones at game over.
		cart.GetComponent<InventoryC>().AddItem(Object.Instantiate(Scenes.coinPrefab).GetComponent<ItemC>(), 2);
		// The distance is the floor of the cart's x plus 5: from x = 30.2 the cart goes to (35.5,
		// -10), below the rails, and ends the run in one frame with 35 shown.
		int distance = Mathf.FloorToInt(cart.transform.position.x) + 5;
		cart.transform.position = new Vector3(distance + 0.5f, -10);
		StandIn.Frame();

		Assert.Equal(GAME_STATE.GAME_OVER, game.state);
		Assert.NotNull(GameObject.Find("GameOverPanel"));
		Assert.StartsWith(distance + "<", Text("DistanceText"));
		Assert.Contains("new record!", Text("DistanceText"));
		Assert.Contains(Scenes.recordSound, game.GetComponent<AudioSource>().played);
		ForgetSave();
		// The save now holds one play, the distance as its record, 5 + 2 = 7 coins and a playtime
		// of 2.
		Assert.Equal(1, GameSave.instance.playcount);
		Assert.Equal(distance, GameSave.instance.distance_record);
		Assert.Equal(7, GameSave.instance.coins);
		Assert.Equal(2, GameSave.instance.playtime);
		StandIn.Frames(130);
		// 130 frames later the background music has settled at volume 0.2 and the coin label shows
		// the saved 7 as "007".
		Assert.Equal(0.2f, BGMPlayerC.instance.audiosource.volume, 4);
		Assert.Equal("007", Text("CoinText"));

		Program.Click("RetryButton");
		StandIn.Frames(2);
		Assert.NotSame(game, Object.FindObjectOfType<MineGameManager>());
		// Ending within the record's metre is no new record.
		Cart().transform.position = new Vector3(distance + 0.5f, -10);
		StandIn.Frame();
		Assert.DoesNotContain("new record!", Text("DistanceText"));
		Program.Click("MenuButton");
		// The menu is loaded after 31 frames, and its FadeOverlay is gone 16 frames after that.
		StandIn.Frames(31);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		StandIn.Frames(16);
		Assert.Null(GameObject.Find("FadeOverlay"));
		ForgetSave();
		// The retry run is counted as a second play.
		Assert.Equal(2, GameSave.instance.playcount);
	}
}
