/*
 * Exercises the game's shared components one at a time by building objects, advancing frames with
 * StandIn and asserting what they did: timers, the resource pool and the components that return
 * objects to it, per-object messaging, sound playback, jumping, camera bounds and tracking,
 * geometry helpers, particles, meshes, sprites and sorting, the inventory, loot weights,
 * serializable collections, debug helpers and session data. The pool is shared through
 * ResourcePool.instance, so tests that pool objects check it with containsInstace and
 * containsObject.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AssemblyCSharp;
using Assets.Scripts.Data;
using Assets.Scripts.Items;
using TalteNix;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class ComponentTests : EngineTest
{
	/// <summary>
	/// Registers a prefab with StandIn.NewPrefab and adds each given component type in order; with
	/// no types the prefab comes back bare.
	/// </summary>
	static GameObject Prefab(string name, params Type[] components)
	{
		GameObject prefab = StandIn.NewPrefab(name);
		foreach (Type t in components) prefab.AddComponent(t);
		return prefab;
	}

	// Timers
	[Fact]
	public void TimerStopsLoopsAndResets()
	{
		// Before start, Update(1) passes the duration twice over without firing, so a timer counts
		// only while started.
		ManlyTimer timer = new ManlyTimer(0.5f);
		int elapsed = 0;
		timer.onElapsed += t => elapsed++;
		timer.Update(1);
		Assert.Equal(0, elapsed);
		timer.start();
		timer.Update(0.3f);
		// 0.3 + 0.3 = 0.6 crosses 0.5 once; a non-looping timer then stops and its time goes back
		// to 0.
		timer.Update(0.3f);
		Assert.Equal(1, elapsed);
		Assert.False(timer.playing);
		Assert.Equal(0, timer.time);

		timer.looping = true;
		timer.start();
		timer.Update(0.5f);
		// Looping, each 0.5 step fires once and the timer keeps playing, bringing the count from 1
		// to 3.
		timer.Update(0.5f);
		Assert.Equal(3, elapsed);
		Assert.True(timer.playing);
		timer.Update(0.2f);
		timer.reset();
		Assert.Equal(0, timer.time);
		// A negative duration never elapses, even after Update(5).
		timer.duration = -1;
		timer.Update(5);
		Assert.Equal(3, elapsed);
	}

	[Fact]
	public void DestroyAfterTimeWaitsItsDelayAndRestartsWhenFetchedAgain()
	{
		GameObject prefab = Prefab("spark");
		DestroyAfterTime timed = prefab.AddComponent<DestroyAfterTime>();
		// Delay plus duration is 0.5 s: 25 frames keep the spark active, 35 see it pooled, with
		// M_ELAPSED sent once.
		timed.delay = 0.25f;
		timed.duration = 0.25f;
		timed.pooling = true;
		StandIn.AddAsset("spark", prefab);

		GameObject spark = ResourcePool.instance.FetchResource("spark");
		int elapsed = 0;
		spark.GetComponent<DestroyAfterTime>().addMessageListener(DestroyAfterTime.M_ELAPSED, () => elapsed++);
		StandIn.Frames(25);
		Assert.True(spark.activeSelf);
		StandIn.Frames(10);
		Assert.False(spark.activeSelf);
		Assert.Equal(1, elapsed);

		// Fetched again by any of the pool's calls, it goes back after its duration once more.
		ResourcePool pool = ResourcePool.instance;
		// Twenty frames are fewer than the 25 that kept the first fetch alive, so each refetch
		// waits the duration alone and not the delay again.
		foreach (Func<GameObject> fetch in new Func<GameObject>[] { () => pool.FetchResource("spark"), () => pool.Fetch(prefab), () => pool.Fetch("spark") })
		{
			Assert.Same(spark, fetch());
			StandIn.Frames(20);
			Assert.False(spark.activeSelf);
		}

		GameObject once = new GameObject("once");
		// Without pooling the object is destroyed instead, and the engine's object equality then
		// makes it compare equal to null.
		once.AddComponent<DestroyAfterTime>().duration = 0.1f;
		StandIn.Frames(10);
		Assert.True(once == null);
	}

	// Pooling
	[Fact]
	public void PoolKeepsFetchesAndCapsObjectsByName()
	{
		GameObject prefab = Prefab("crate", typeof(PickupC));
		ResourcePool pool = ResourcePool.instance;
		// The pool is created under the name crate with a cap of 2; a fetched crate is active and
		// keeps the plain name.
		pool.CreatePool("crate", prefab, 2);
		Assert.True(pool.containsObject("crate"));

		GameObject first = pool.Fetch("crate");
		Assert.True(first.activeSelf);
		Assert.Equal("crate", first.name);
		int pooled = 0;
		// Pool sends M_ON_POOLED once and deactivates the object; the listener is gone again after
		// the crate is fetched back.
		first.GetComponent<PickupC>().addMessageListener<GameObject>(ResourcePool.M_ON_POOLED, g => pooled++);
		pool.Pool(first, 2);
		Assert.Equal(1, pooled);
		Assert.True(pool.containsInstace(first));
		Assert.False(first.activeSelf);

		GameObject extra = Object.Instantiate(prefab);
		extra.name = "crate";
		// Two fetches later the name is gone from the pool, so it held two crates here; a third at
		// cap 2 is destroyed a frame later instead of kept.
		pool.Pool(extra, 2);
		StandIn.Frame();
		Assert.True(extra == null);

		// Fetch by prefab reaches the same crate pool and hands back first.
		GameObject again = pool.Fetch(prefab);
		Assert.Same(first, again);
		Assert.False(pool.containsInstace(first));
		Assert.False(again.GetComponent<ManlyDispatcher>().hasMessageListener(ResourcePool.M_ON_POOLED));
		pool.Fetch(prefab);
		// Once empty the name is dropped, yet Fetch still builds a crate from the prefab, and an
		// unknown name gives an object of that name.
		Assert.False(pool.containsObject("crate"));
		Assert.Equal("crate", pool.Fetch(prefab).name);
		Assert.Equal("fresh", pool.Fetch("fresh", false).name);
	}

	[Fact]
	public void SpawnPrefabFetchesOnEnableAndFollows()
	{
		GameObject prefab = Prefab("glow");
		GameObject owner = new GameObject("owner");
		// The owner is inactive while SpawnPrefab is set up, so the fetch happens on activation at
		// (3, 4); two frames after the owner moves, the glow has followed.
		owner.SetActive(false);
		owner.AddComponent<SpawnPrefab>().prefab = prefab;
		owner.transform.position = new Vector3(3, 4);
		owner.SetActive(true);
		GameObject glow = GameObject.Find("glow");
		Assert.Equal(new Vector3(3, 4), glow.transform.position);
		owner.transform.position = new Vector3(5, 4);
		StandIn.Frames(2);
		Assert.Equal(new Vector3(5, 4), glow.transform.position);
	}

	// Messages
	class Listener : ManlyBehaviour { }
	/// <summary>
	/// staticSum and AddStatic give a listener whose delegate has no target object.
	/// </summary>
	static int staticSum;
	static void AddStatic(int v) { staticSum += v; }

	[Fact]
	public void MessagesReachListenersUntilTheFrameAfterRemoval()
	{
		Listener a = new GameObject("a").AddComponent<Listener>();
		int plain = 0, sum = 0;
		ManlyDispatcher.Callback onPlain = () => plain++;
		ManlyDispatcher.Callback<int> onInt = v => sum += v;
		// Adding the same callback twice still delivers one call per dispatch.
		a.addMessageListener("PING", onPlain);
		a.addMessageListener("PING", onPlain);
		a.addMessageListener<int>("ADD", onInt);
		a.dispatchMessage("PING");
		a.dispatchMessage("ADD", 5);
		Assert.Equal(1, plain);
		Assert.Equal(5, sum);
		Assert.True(a.dispatcher.hasMessageListener("ADD"));
		Assert.True(a.dispatcher.hasMessageListener(onInt, "ADD"));

		Listener b = new GameObject("b").AddComponent<Listener>();
		// tryDispatch returns whether the target object has a listener: b has no ADD and a does,
		// so only the second call adds 2 and sum goes from 5 to 7.
		Assert.False(a.tryDispatch(b.gameObject, "ADD", 1));
		Assert.True(b.tryDispatch(a.gameObject, "ADD", 2));
		Assert.Equal(7, sum);
		staticSum = 0;
		a.addMessageListener<int>("STATIC", AddStatic);
		a.dispatchMessage("STATIC", 3);
		Assert.Equal(3, staticSum);

		// Removal takes effect the next frame: an ADD on the same frame still adds 1 (sum 8),
		// while after StandIn.Frame neither ADD nor PING arrives and the name has no listener.
		a.removeMessageHandler<int>("ADD", onInt);
		a.removeMessageHandler("PING", onPlain);
		a.dispatchMessage("ADD", 1);
		Assert.Equal(8, sum);
		StandIn.Frame();
		a.dispatchMessage("ADD", 1);
		a.dispatchMessage("PING");
		Assert.Equal(8, sum);
		Assert.Equal(1, plain);
		Assert.False(a.dispatcher.hasMessageListener("ADD"));
	}

	[Fact]
	public void SoundsPlayOnIdleSourcesAndPooledHolders()
	{
		GameObject holder = Prefab("soundHolder", typeof(AudioSource));
		StandIn.AddAsset("soundHolder", holder);
		AudioClip clip = AudioClip.Create("beep", 500, 1, 1000, false);
		Listener player = new GameObject("player").AddComponent<Listener>();
		// The first sound takes one AudioSource and the second, sent while the first still plays,
		// adds another; the 0.5 s clip is over after 40 frames, so a third reuses an idle source.
		player.playSound(clip);
		player.playSound(clip);
		Assert.Equal(2, player.GetComponents<AudioSource>().Length);
		StandIn.Frames(40);
		player.playSound(clip);
		Assert.Equal(2, player.GetComponents<AudioSource>().Length);

		// spawnSound fetches the soundHolder asset from the pool, plays at the given volume and
		// returns the holder to the pool when the clip ends.
		player.spawnSound(clip, 0.5f);
		GameObject spawned = GameObject.Find("soundHolder");
		AudioSource source = spawned.GetComponent<AudioSource>();
		Assert.True(source.isPlaying);
		Assert.Equal(0.5f, source.volume);
		StandIn.Frames(40);
		Assert.False(spawned.activeSelf);
		Assert.True(ResourcePool.instance.containsInstace(spawned));
	}

	// Movement and jumps
	[Fact]
	public void JumpComponentLandsJumpsAndFalls()
	{
		GameObject rail = new GameObject("rail");
		rail.layer = 8;
		rail.AddComponent<EdgeCollider2D>().points = new[] { new Vector2(-10, 0), new Vector2(10, 0) };
		GameObject body = new GameObject("body");
		body.transform.position = new Vector3(0, 1);
		body.AddComponent<Rigidbody2D>();
		body.AddComponent<BoxCollider2D>();
		Animator animator = body.AddComponent<Animator>();
		ManlyJumpC jump = body.AddComponent<ManlyJumpC>();
		// 1 << 8 is 256, the mask bit for layer 8 that both colliders use.
		jump.groundMask = 1 << 8;
		jump.maxDoubleJump = 1;
		jump.jumpPower = 6;
		jump.maxJump = 6.5f;
		jump.jumpSustain = 3;
		// A copy resting on a 20° slope is grounded too.
		GameObject slope = new GameObject("slope");
		slope.layer = 8;
		// Rise 7.28 over run 20 is a slope of 0.364, the tangent of 20°; at x = 30 the surface is
		// at 3.64, so the copy starts 0.56 above it.
		slope.AddComponent<EdgeCollider2D>().points = new[] { new Vector2(20, 0), new Vector2(40, 7.28f) };
		GameObject onSlope = Object.Instantiate(body);
		onSlope.transform.position = new Vector3(30, 4.2f);
		var heard = new List<string>();
		// Each listener appends its own message name, so heard keeps the order the messages were
		// sent in.
		foreach (string m in new[] { ManlyJumpC.M_GET_GROUNDED, ManlyJumpC.M_GET_UNGROUNDED, ManlyJumpC.M_STARTED_FALL })
		{
			string name = m;
			jump.addMessageListener(m, () => heard.Add(name));
		}

		StandIn.Frames(40);
		Assert.True(jump.grounded);
		Assert.True(onSlope.GetComponent<ManlyJumpC>().grounded);
		// Starting in the air, each body first reports a fall and then the landing.
		Assert.Equal(new[] { "M_STARTED_FALL", "M_GET_GROUNDED" }, heard);
		Assert.True(animator.GetBool(AnimConstants.grounded));

		// An impulse sets the vertical velocity to jumpPower, 6, and a sustain raises it to
		// maxJump, 6.5.
		jump.dispatchMessage<JumpC>(ManlyJumpC.M_IMPULSE_JUMP, null);
		Assert.Equal(6, jump.rb2D.velocity.y, 3);
		StandIn.Frames(5);
		Assert.False(jump.grounded);
		Assert.Contains("M_GET_UNGROUNDED", heard);
		jump.dispatchMessage<JumpC>(ManlyJumpC.M_SUSTAIN_JUMP, null);
		Assert.Equal(6.5f, jump.rb2D.velocity.y, 3);
		// Ten sustains use up the timer; the eleventh adds nothing.
		for (int i = 0; i < 9; i++) jump.dispatchMessage<JumpC>(ManlyJumpC.M_SUSTAIN_JUMP, null);
		jump.rb2D.velocity = Vector2.zero;
		jump.dispatchMessage<JumpC>(ManlyJumpC.M_SUSTAIN_JUMP, null);
		Assert.Equal(0, jump.rb2D.velocity.y);
		jump.rb2D.velocity = new Vector2(0, 6.5f);
		// By now heard reads fall, grounded, ungrounded, fall; an impulse in the air then counts
		// as the first double jump and sets 6 again.
		StandIn.Frames(50);
		Assert.Equal("M_STARTED_FALL", heard[3]);
		jump.dispatchMessage<JumpC>(ManlyJumpC.M_IMPULSE_JUMP, null);
		Assert.Equal(6, jump.rb2D.velocity.y, 3);
		Assert.Equal(1, jump.doubleJumpCount);
		jump.dispatchMessage<JumpC>(ManlyJumpC.M_IMPULSE_JUMP, null);
		Assert.Equal(6, jump.rb2D.velocity.y, 3);
	}

	// Cameras
	[Fact]
	public void CamerasStayAboveTheirBoundAndFollowTheTarget()
	{
		// With aspect 1.6 the view is 10 high and so 16 wide, centred on the camera at the origin.
		Camera cam = MakeCamera();
		cam.aspect = 1.6f;
		Rect view = ManlyTools.getCamRect();
		Assert.Equal(new Rect(-8, -5, 16, 10), view);

		CameraBounds bounds = cam.gameObject.AddComponent<CameraBounds>();
		bounds.maxBounds = new Rect(-100, -4, 200, 100);
		// maxBounds starts at y = -4 and half the view is 5, so a camera put at -20 is lifted to
		// -4 + 5 = 1.
		cam.transform.position = new Vector3(0, -20, -10);
		StandIn.Frame();
		Assert.Equal(1, cam.transform.position.y, 3);
		Assert.Same(bounds, CameraBounds.instance);

		GameObject target = new GameObject("target");
		target.AddComponent<Rigidbody2D>().isKinematic = true;
		target.transform.position = new Vector3(10, 50);
		TrackC track = cam.gameObject.AddComponent<TrackC>();
		track.target = target.transform;
		track.speed = 10;
		// A TrackC without a target and a CameraManagerC run through the same 120 frames alongside
		// the tracking camera.
		new GameObject("untargeted").AddComponent<TrackC>();
		new GameObject("untargeted").AddComponent<CameraManagerC>();
		StandIn.Frames(120);
		// After 120 frames at speed 10 the camera has reached the target's x of 10; y settles at 4
		// and z stays at -10.
		Assert.Equal(10, cam.transform.position.x, 1);
		Assert.Equal(4, cam.transform.position.y, 1);
		Assert.Equal(-10, cam.transform.position.z);
	}

	[Fact]
	public void ToolsReadSticksSizesDirectionsAndAngles()
	{
		// Both axes at 1 give (1, -1): the stick's y is flipped, so the angle is -45 degrees.
		StandIn.SetAxis("L_XAxis_1", 1);
		StandIn.SetAxis("L_YAxis_1", 1);
		Assert.Equal(new Vector2(1, -1), ManlyTools.getStickVec(ManlyTools.LEFT, 1));
		Assert.Equal(-45, ManlyTools.getStickAngle("L_", 1), 3);
		// Angle returns degrees while AngleToV2 takes radians: PI/2 gives an x of 0.
		Assert.Equal(90, ManlyTools.Angle(Vector2.up), 3);
		Assert.Equal(0, ManlyTools.AngleToV2(Mathf.PI / 2).x, 4);

		GameObject box = new GameObject("box");
		box.transform.localScale = new Vector3(2, 2, 1);
		box.AddComponent<BoxCollider2D>().size = new Vector2(1, 3);
		// getCollidersize applies the scale: box size (1, 3) at scale 2 gives (2, 6, 0), the
		// radius-1 circle gives 2 on every axis and an edge collider gives zero; getRect centres
		// the scaled box on the origin as (-1, -3, 2, 6).
		Assert.Equal(new Vector3(2, 6, 0), ManlyTools.getCollidersize(box.GetComponent<Collider2D>()));
		GameObject ball = new GameObject("ball");
		ball.transform.localScale = new Vector3(2, 2, 1);
		ball.AddComponent<CircleCollider2D>().radius = 1;
		Assert.Equal(Vector3.one * 2, ManlyTools.getCollidersize(ball.GetComponent<Collider2D>()));
		GameObject edge = new GameObject("edge");
		Assert.Equal(Vector3.zero, ManlyTools.getCollidersize(edge.AddComponent<EdgeCollider2D>()));
		Assert.Equal(new Rect(-1, -3, 2, 6), ManlyTools.getRect(box.GetComponent<Collider2D>()));

		Rigidbody2D body = box.AddComponent<Rigidbody2D>();
		body.velocity = new Vector2(-1, 0);
		Assert.Equal(-1, ManlyTools.getDirection(body));
		// With true the result follows the sign of localScale.x instead of the velocity: 1 at
		// scale 2, then (-1, 0) at scale -1.
		Assert.Equal(1, ManlyTools.getDirection(body, true));
		box.transform.localScale = new Vector3(-1, 1, 1);
		Assert.Equal(new Vector2(-1, 0), ManlyTools.getDirectionVec(body, true));
	}

	// Effects
	[Fact]
	public void ParticlesBurstOnEnableAndSpawnOnTime()
	{
		GameObject prefab = Prefab("dust", typeof(SpriteRenderer), typeof(Rigidbody2D));
		prefab.GetComponent<Rigidbody2D>().gravityScale = 0;
		DestroyAfterTime life = prefab.AddComponent<DestroyAfterTime>();
		life.duration = 5;
		life.pooling = true;
		GameObject emitter = new GameObject("emitter");
		emitter.SetActive(false);
		emitter.transform.position = new Vector3(10, 0);
		SpriteParticleSystemC system = emitter.AddComponent<SpriteParticleSystemC>();
		system.particleSystem.particlePrefabs.Add(prefab);
		system.particleSystem.startSpawnMin = system.particleSystem.startSpawnMax = 3;
		system.particleSystem.spawnTime = 0.5f;
		system.particleSystem.offsetMin = new Vector3(-1, 0);
		system.particleSystem.offsetMax = new Vector3(1, 2);
		system.particleSystem.velocityMin = system.particleSystem.velocityMax = new Vector3(0, 1);
		system.particleSystem.scaleMin = system.particleSystem.scaleMax = 0.5f;
		// The emitter is activated only after setup, so the burst of 3 uses these ranges: offsets
		// keep x in 9..11 and y in 0..2 around (10, 0).
		emitter.SetActive(true);

		StandIn.Frame();
		GameObject[] dust = Object.FindObjectsOfType<DestroyAfterTime>().Select(d => d.gameObject).ToArray();
		Assert.Equal(3, dust.Length);
		foreach (GameObject d in dust)
		{
			Assert.InRange(d.transform.position.x, 9, 11);
			Assert.InRange(d.transform.position.y, 0, 2);
			Assert.Equal(0.5f, d.transform.localScale.x);
		}
		// 31 more frames pass the 0.5 s spawnTime once, adding a fourth particle; with
		// gravityScale 0 the first keeps its start velocity (0, 1).
		StandIn.Frames(31);
		Assert.Equal(4, Object.FindObjectsOfType<DestroyAfterTime>().Length);
		Assert.Equal(new Vector2(0, 1), dust[0].GetComponent<Rigidbody2D>().velocity);
	}

	[Fact]
	public void QuadStripAndSpriteBatchBuildTheirMeshes()
	{
		Material material = new Material(Shader.Find("Sprites/Default")) { mainTexture = new Texture2D(64, 64) };
		GameObject strip = new GameObject("strip", typeof(MeshFilter), typeof(MeshRenderer));
		QuadC quad = strip.AddComponent<QuadC>();
		quad.material = material;
		// Three segments of four vertices make 12; with overlap 0.1 each segment starts 0.9 after
		// the previous, so vertex 8, the first of segment 2, sits at x = 1.8.
		quad.segments = 3;
		quad.UVRect = new Rect(0, 0, 0.5f, 0.25f);
		quad.overlap = new Vector2(0.1f, 0);
		StandIn.Frame();
		Mesh mesh = strip.GetComponent<MeshFilter>().mesh;
		Assert.Equal(12, mesh.vertices.Length);
		Assert.Equal(1.8f, mesh.vertices[8].x, 4);
		Assert.Equal(0.5f, mesh.vertices[2].y, 4);
		// The first vertex takes the top of the UV rect, y = 0 + 0.25, and segment 1's triangles
		// use indices 4 to 7.
		Assert.Equal(new Vector2(0, 0.25f), mesh.uv[0]);
		Assert.Equal(new[] { 7, 5, 4, 7, 6, 5 }, mesh.triangles.Skip(6).Take(6));

		SpriteBatch batch = new SpriteBatch();
		batch.Begin(material);
		// Draw creates spritebatchObj at the given position with one quad; uv[2] is the rect's far
		// corner, 0.25 + 0.25 and 0.5 + 0.5.
		batch.Draw(new Vector3(2, 3), new Rect(0.25f, 0.5f, 0.25f, 0.5f), Color.red);
		GameObject drawn = GameObject.Find("spritebatchObj");
		Mesh quadMesh = drawn.GetComponent<MeshFilter>().mesh;
		Assert.Equal(new Vector3(2, 3), drawn.transform.position);
		Assert.Equal(4, quadMesh.vertices.Length);
		Assert.Equal(new Vector2(0.5f, 1f), quadMesh.uv[2]);
		Assert.Equal(Color.red, quadMesh.colors[0]);
		Assert.Same(material, drawn.GetComponent<MeshRenderer>().material);
		// A new Begin hides the previous quad, and the next Draw shows the same object again at
		// the new position.
		batch.Begin(material);
		Assert.False(drawn.activeSelf);
		batch.Draw(new Vector3(4, 3), new Rect(0, 0, 0.25f, 0.25f), Color.blue);
		Assert.True(drawn.activeSelf);
		Assert.Equal(new Vector3(4, 3), drawn.transform.position);
	}

	[Fact]
	public void RandomSpriteAndSortingLayerSetTheirRenderer()
	{
		var sprites = new List<Sprite> { new Sprite(), new Sprite(), new Sprite() };
		var picked = new HashSet<Sprite>();
		// Seed 3 fixes the sequence, so the 30 rocks cover all three sprites every run.
		Random.seed = 3;
		for (int i = 0; i < 30; i++)
		{
			GameObject go = new GameObject("rock", typeof(SpriteRenderer));
			go.AddComponent<RandomSpriteC>().sprites = sprites;
			StandIn.Frame();
			picked.Add(go.GetComponent<SpriteRenderer>().sprite);
		}
		Assert.Equal(3, picked.Count);
		Assert.Subset(new HashSet<Sprite>(sprites), picked);

		GameObject target = new GameObject("target", typeof(SpriteRenderer));
		SpriteSortingLayer sorting = new GameObject("sorter").AddComponent<SpriteSortingLayer>();
		// With a target the layer and order go to the target's renderer; without one they go to
		// the component's own.
		sorting.target = target.transform;
		sorting.layer = "Front";
		sorting.sortingOrder = 4;
		SpriteSortingLayer own = new GameObject("own", typeof(SpriteRenderer)).AddComponent<SpriteSortingLayer>();
		own.layer = "Back";
		StandIn.Frame();
		Assert.Equal("Front", target.GetComponent<Renderer>().sortingLayerName);
		Assert.Equal(4, target.GetComponent<Renderer>().sortingOrder);
		Assert.Equal("Back", own.GetComponent<Renderer>().sortingLayerName);
	}

	// Inventory
	[Fact]
	public void InventoryCountsFetchesAndFiltersItems()
	{
		GameObject owner = new GameObject("owner");
		InventoryC inventory = owner.AddComponent<InventoryC>();
		StandIn.Frame();
		var added = new List<int>();
		// ON_ITEM_ADDED carries the quantity of each add: 1, 4 and 1.
		inventory.addMessageListener<InventoryMessage>(InventoryC.ON_ITEM_ADDED, m => added.Add(m.quantity));
		Func<ITEM, ITEM_TYPE, ItemC> item = (kind, type) =>
		{
			ItemC c = new GameObject(kind.ToString()).AddComponent<ItemC>();
			c.item = kind;
			c.itemType = type;
			return c;
		};
		ItemC coin = item(ITEM.ITEM_COIN, ITEM_TYPE.TYPE_COLLECTIBLE);
		// A second coin merges into the first one's socket: the first is kept inactive as the
		// socket's item, the second goes to the pool, and the count becomes 1 + 4 = 5.
		inventory.AddItem(coin);
		ItemC second = item(ITEM.ITEM_COIN, ITEM_TYPE.TYPE_COLLECTIBLE);
		inventory.AddItem(second, 4);
		inventory.AddItem(item(ITEM.ITEM_BOMB, ITEM_TYPE.TYPE_UTILITY), 1, false);

		Assert.Equal(5, inventory.GetItemCount(ITEM.ITEM_COIN));
		Assert.Equal(new[] { 1, 4, 1 }, added);
		Assert.False(coin.gameObject.activeSelf);
		Assert.True(ResourcePool.instance.containsInstace(second.gameObject));
		Assert.Same(coin, inventory.GetItem(ITEM.ITEM_COIN));
		// item_buffer holds the bomb first and three coin entries, not one per counted coin.
		Assert.Equal(new List<ITEM> { ITEM.ITEM_BOMB, ITEM.ITEM_COIN, ITEM.ITEM_COIN, ITEM.ITEM_COIN }, inventory.item_buffer);
		Assert.Null(inventory.GetSocket(ITEM.ITEM_HEART_PIECE));
		Assert.Equal(0, inventory.GetItemCount(ITEM.ITEM_HEART_PIECE));
		// A missing item gives a null socket and a count of 0, but GetItem throws.
		Assert.Throws<KeyNotFoundException>(() => inventory.GetItem(ITEM.ITEM_HEART_PIECE));
		Assert.Single(inventory.GetSocketsOfType(ITEM_TYPE.TYPE_UTILITY));

		// FetchItem hands the bomb out active and unparented; a second fetch gives null, and its
		// socket is listed only when empty sockets are included by passing true.
		ItemC fetched = inventory.FetchItem(ITEM.ITEM_BOMB);
		Assert.True(fetched.gameObject.activeSelf);
		Assert.Null(fetched.transform.parent);
		Assert.Null(inventory.FetchItem(ITEM.ITEM_BOMB));
		Assert.Empty(inventory.GetSocketsOfType(ITEM_TYPE.TYPE_UTILITY));
		Assert.Single(inventory.GetSocketsOfType(ITEM_TYPE.TYPE_UTILITY, true));
		// GetAllSockets returns both sockets, and with false only one of them.
		Assert.Equal(2, inventory.GetAllSockets().Length);
		Assert.Single(inventory.GetAllSockets(false));
		inventory.GetSocket(ITEM.ITEM_BOMB).quantity--;
		Assert.Equal(0, inventory.GetSocket(ITEM.ITEM_BOMB).quantity);

		// A copy gets the sockets through the engine's serialization callbacks.
		Assert.Equal(5, Object.Instantiate(inventory).GetItemCount(ITEM.ITEM_COIN));

		// With destroyAfterUse, Use records the owner and the item is destroyed by the next frame.
		fetched.destroyAfterUse = true;
		fetched.Use(owner);
		Assert.Same(owner, fetched.owner);
		StandIn.Frame();
		Assert.True(fetched == null);
	}

	// Loot
	[Fact]
	public void LootPicksFollowTheirWeights()
	{
		// Seed 11 fixes the draws; lootProbabbillities holds the running sums of the weights, 1
		// and 1 + 3 = 4.
		Random.seed = 11;
		LootTable table = new LootTable { possibleDrops = new List<Loot> { new Loot { probabillity = 1 }, new Loot { probabillity = 3 } } };
		List<Loot> picks = table.GetLoot(4000);
		Assert.Equal(4000, picks.Count);
		Assert.Equal(new List<int> { 1, 4 }, table.lootProbabbillities);
		// 4000 picks expect 1000 of the first drop, checked within 150 either way.
		int first = picks.Count(p => p == table.possibleDrops[0]);
		// Weights 1 and 3 pick the first drop 1 in 4.
		Assert.InRange(first, 850, 1150);
	}

	// Collections
	[Fact]
	public void CollectionsIndexStoreAndRoundTrip()
	{
		PositiveNegativeList<string> list = new PositiveNegativeList<string>();
		list.Add("a");
		list.Add("b");
		list[1] = "c";
		Assert.Equal("c", list[1]);
		Assert.Equal(2, list.Count);
		// Values hands back a separate list: adding to it leaves Count at 2.
		List<string> values = list.Values;
		values.Add("x");
		Assert.Equal(2, list.Count);
		// Reading index -1 throws ArgumentOutOfRangeException.
		Assert.Throws<ArgumentOutOfRangeException>(() => list[-1]);
		list.Clear();
		Assert.Equal(0, list.Count);

		Utils.DoubleIndexedDictionary<string> grid = new Utils.DoubleIndexedDictionary<string>();
		// Keys may be negative, and a missing pair reads as null instead of throwing.
		grid[3, -2] = "ore";
		Assert.Equal("ore", grid[3, -2]);
		Assert.Null(grid[2, 3]);
		Assert.True(grid.ContainsKey(3, -2));
		Assert.True(grid.Remove(3, -2));
		grid[1, 1] = "gem";
		// OnBeforeSerialize keeps a copy that survives Clear and is restored by
		// OnAfterDeserialize; ClearAll then leaves nothing.
		grid.OnBeforeSerialize();
		grid.Clear();
		grid.OnAfterDeserialize();
		Assert.Equal("gem", grid[1, 1]);
		grid.ClearAll();
		Assert.Empty(grid);

		SerializableDictionary<string, int> broken = new SerializableDictionary<string, int>();
		// Two keys set through reflection with no matching values make OnAfterDeserialize throw;
		// Assert.Throws requires the exact type Exception.
		typeof(SerializableDictionary<string, int>).GetField("keys", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
			.SetValue(broken, new List<string> { "a", "b" });
		Assert.Throws<Exception>(() => broken.OnAfterDeserialize());
	}

	// Debug helpers
	[Fact]
	public void DebugToolsMeasureCollidersDrawCirclesAndSpotDestroyedObjects()
	{
		GameObject box = new GameObject("box");
		box.transform.localScale = new Vector3(2, 2, 1);
		BoxCollider2D collider = box.AddComponent<BoxCollider2D>();
		collider.size = new Vector2(1, 3);
		collider.offset = new Vector2(0.5f, 0);
		// Unlike getCollidersize, GetColliderSize ignores the box's scale and returns (1, 3),
		// while the circle's diameter 2 is scaled by (2, 3) to (4, 6); no collider gives zero.
		Assert.Equal(new Vector2(1, 3), DebugTools.GetColliderSize(box));
		Assert.Equal(new Vector2(0.5f, 0), DebugTools.GetColliderVenter(box));
		GameObject ball = new GameObject("ball");
		ball.transform.localScale = new Vector3(2, 3, 1);
		ball.AddComponent<CircleCollider2D>().radius = 1;
		Assert.Equal(new Vector2(4, 6), DebugTools.GetColliderSize(ball));
		Assert.Equal(Vector2.zero, DebugTools.GetColliderSize(new GameObject("empty")));

		// debugCircle(2) draws 63 points of radius 2, starting at (2, 0, 0).
		GameObject circle = DebugTools.debugCircle(2);
		LineRenderer line = circle.GetComponent<LineRenderer>();
		Assert.Equal(63, line.positionCount);
		Assert.Equal(new Vector3(2, 0, 0), line.GetPosition(0));
		Assert.Equal(2, line.GetPosition(62).magnitude, 4);

		// Drawing twice with red leaves one cached texture under the colour's string key, filled
		// with red.
		DebugTools.DrawQuad(new Rect(0, 0, 1, 1), Color.red);
		DebugTools.DrawQuad(new Rect(0, 0, 2, 2), Color.red);
		Assert.Equal(Color.red, DebugTools.colors[Color.red.ToString()].GetPixel(0, 0));
		// GeekUtils.GizmosDrawRect leaves Gizmos.color at the colour given.
		GeekUtils.GizmosDrawRect(new Rect(0, 0, 1, 1), Color.cyan);
		Assert.Equal(Color.cyan, Gizmos.color);
		ManlyTools.GizmosDrawRect(Vector3.zero, new Rect(0, 0, 1, 1));
		DebugTools.GizmosDrawRect(Vector3.zero, new Rect(0, 0, 1, 1));

		// IsNullOrDestroyed is true for null and for an engine object after Destroy and a frame,
		// false for a live object or a plain CLR object.
		Assert.True(((object)null).IsNullOrDestroyed());
		Assert.False(box.IsNullOrDestroyed());
		Assert.False(new object().IsNullOrDestroyed());
		Object.Destroy(box);
		StandIn.Frame();
		Assert.True(box.IsNullOrDestroyed());
	}

	// Session data
	[Fact]
	public void SessionDataKeepsOneSlotAndLooksUpGameData()
	{
		// GameData.self stays null until an asset exists at Data/GameData, and then returns it.
		Assert.Null(GameData.self);
		GameData data = ScriptableObject.CreateInstance<GameData>();
		GameObject miner = Prefab("Miner");
		data.characterData.Add(new CharacterData { playerPrefab = miner });
		data.characterData.Add(new CharacterData { playerPrefab = Prefab("Digger"), value = 10 });
		StandIn.AddAsset("Data/GameData", data);
		Assert.Same(data, GameData.self);

		SessionData session = SessionData.instance;
		// getCharData follows the slot's characterIndex: 0 gives Miner, 1 gives the Digger entry
		// with value 10; only slot 0 exists.
		Assert.Same(miner, session.getCharData(0).playerPrefab);
		session.getCharSelection(0).characterIndex = 1;
		Assert.Equal(10, session.getCharData(0).value);
		Assert.Throws<ArgumentOutOfRangeException>(() => session.getCharSelection(1));

		GameObject duplicate = new GameObject("duplicate");
		// A second SessionData is destroyed within a frame and instance keeps the first.
		duplicate.AddComponent<SessionData>();
		StandIn.Frame();
		Assert.True(duplicate == null);
		Assert.Same(session, SessionData.instance);
	}
}
