/*
 * Tests cart and body physics on objects built by hand instead of from scenes: landing on and
 * driving along a rail, tilting to a slope, coin pickup through a trigger, off-screen culling into
 * the pool, and MovementC acceleration, clamping and air control. Rail puts an edge collider on
 * layer 8, and Cart builds a cart whose JumpC, CartC and AlignToFloorC all use the mask 1 << 8, so
 * the two helpers are meant to be used together.
 */
using Assets.Scripts.Items;
using AssemblyCSharp;
using UnityEngine;
using Xunit;

public class PhysicsTests : EngineTest
{
	static EdgeCollider2D Rail(Vector2 from, Vector2 to)
	{
		GameObject rail = new GameObject("rail");
		// Layer 8 matches the 1 << 8 ground masks set in Cart; a rail on another layer would not
		// count as ground.
		rail.layer = 8;
		EdgeCollider2D edge = rail.AddComponent<EdgeCollider2D>();
		edge.points = new[] { from, to };
		return edge;
	}

	static GameObject Cart(Vector3 at)
	{
		GameObject cart = new GameObject("cart");
		cart.transform.position = at;
		cart.AddComponent<Rigidbody2D>();
		// A box 0.6 high rests with its centre about 0.3 above the rail, which the landing test
		// checks.
		cart.AddComponent<BoxCollider2D>().size = new Vector2(1.2f, 0.6f);
		cart.AddComponent<Animator>();
		cart.AddComponent<JumpC>().groundMask = 1 << 8;
		CartC drive = cart.AddComponent<CartC>();
		drive.groundMask = 1 << 8;
		drive.speed = 0.3f;
		drive.sparkParticles = cart.AddComponent<ParticleSystem>();
		AlignToFloorC align = cart.AddComponent<AlignToFloorC>();
		align.groundMask = 1 << 8;
		align.groundRayLength = 1;
		align.rotationLerp = 0.2f;
		return cart;
	}

	[Fact]
	public void CartLandsOnARailAndDrivesRightUnderItsTopSpeed()
	{
		Rail(new Vector2(-50, 0), new Vector2(50, 0));
		GameObject cart = Cart(new Vector3(0, 2));
		JumpC jump = cart.GetComponent<JumpC>();
		int landings = 0;
		// Counting M_GET_GROUNDED messages shows the cart lands once and does not bounce off the
		// rail and back.
		jump.addMessageListener<JumpC>(JumpC.M_GET_GROUNDED, j => landings++);

		StandIn.Frames(60);
		Assert.True(jump.grounded);
		Assert.Equal(1, landings);
		Assert.InRange(cart.transform.position.y, 0.25f, 0.35f);
		float x = cart.transform.position.x;
		StandIn.Frames(60);
		Assert.True(cart.transform.position.x > x + 2);
		// Speed stays within CartC.maxVelocity up to a small float tolerance, and sparks are
		// emitting while the cart drives on the rail.
		Assert.True(jump.rb2D.velocity.x <= cart.GetComponent<CartC>().maxVelocity + 1e-4f);
		Assert.True(cart.GetComponent<CartC>().sparkParticles.enableEmission);
	}

	[Fact]
	public void CartTiltsTowardASlopesNormal()
	{
		Rail(new Vector2(-20, -10), new Vector2(20, 10));
		GameObject cart = Cart(new Vector3(0, 2));
		StandIn.Frames(60);
		// The rail rises 10 over 20, so the slope is atan(0.5), about 26.57 degrees, and the
		// cart's z rotation settles within 2 degrees of it.
		float slope = Mathf.Atan2(10, 20) * Mathf.Rad2Deg;
		Assert.InRange(cart.transform.rotation.eulerAngles.z, slope - 2, slope + 2);
	}

	[Fact]
	public void PlayerMovingIntoACoinPicksItUp()
	{
		GameObject player = new GameObject("player");
		Rigidbody2D body = player.AddComponent<Rigidbody2D>();
		// With gravity off, the player glides at 5 units a second toward the coin 3 units away.
		body.gravityScale = 0;
		body.velocity = new Vector2(5, 0);
		player.AddComponent<BoxCollider2D>();
		InventoryC inventory = player.AddComponent<InventoryC>();

		GameObject coin = new GameObject("coin");
		coin.transform.position = new Vector3(3, 0);
		coin.AddComponent<CircleCollider2D>().isTrigger = true;
		coin.AddComponent<ItemC>().item = ITEM.ITEM_COIN;
		coin.AddComponent<PickupC>();

		StandIn.Frames(20);
		// 20 frames are too few to reach the coin and 50 are enough; the coin is then deactivated,
		// and the trigger leaves the player's speed almost unchanged.
		Assert.Equal(0, inventory.GetItemCount(ITEM.ITEM_COIN));
		StandIn.Frames(30);
		Assert.Equal(1, inventory.GetItemCount(ITEM.ITEM_COIN));
		Assert.False(coin.activeSelf);
		Assert.True(body.velocity.x > 4.9f);
	}

	[Fact]
	public void RenderersOutOfTheCamerasViewArePooledOrDestroyed()
	{
		MakeCamera();
		GameObject pooled = new GameObject("pooled");
		pooled.AddComponent<SpriteRenderer>();
		pooled.AddComponent<DestroyOnInvisibleC>().pooling = true;
		GameObject destroyed = new GameObject("destroyed");
		destroyed.AddComponent<SpriteRenderer>();
		destroyed.AddComponent<DestroyOnInvisibleC>();

		StandIn.Frames(2);
		Assert.True(pooled.activeSelf);
		// Moving both far left of the camera makes them invisible: the pooling one is deactivated
		// and kept in ResourcePool, and the other is destroyed, which Unity's == reports as null.
		pooled.transform.position = destroyed.transform.position = new Vector3(-100, 0);
		StandIn.Frames(2);
		Assert.True(ResourcePool.instance.containsInstace(pooled));
		Assert.False(pooled.activeSelf);
		Assert.True(destroyed == null);
	}

	[Fact]
	public void MovementAcceleratesClampsAndUsesAirControl()
	{
		GameObject body = new GameObject("body");
		// The rigidbody's own gravity is off, so only ManlyPhysics pulls the body down during the
		// 40 frames.
		body.AddComponent<Rigidbody2D>().gravityScale = 0;
		body.AddComponent<Animator>();
		JumpC jump = body.AddComponent<JumpC>();
		ManlyPhysics physics = body.AddComponent<ManlyPhysics>();
		physics.gravity = 50;
		physics.maxVelocity = new Vector3(0, 10);
		MovementC move = body.AddComponent<MovementC>();
		move.maxSpeed = new Vector3(5, 5);
		move.airAccelarationModifier = 0.5f;
		StandIn.Frames(40);
		Assert.InRange(move.rb2D.velocity.y, -21.01f, -20f);

		move.rb2D.velocity = Vector2.zero;
		jump.grounded = true;
		// Each grounded move adds 2 to the x speed: 0 to 2 to 4, then 6 is clamped to maxSpeed 5;
		// a left move takes 5 down to 3 and flips localScale.x to -1.
		move.dispatchMessage(MovementC.M_MOVE_RIGHT, false);
		move.dispatchMessage(MovementC.M_MOVE_RIGHT, false);
		Assert.Equal(4, move.rb2D.velocity.x);
		move.dispatchMessage(MovementC.M_MOVE_RIGHT, false);
		Assert.Equal(5, move.rb2D.velocity.x);
		move.dispatchMessage(MovementC.M_MOVE_LEFT, false);
		Assert.Equal(3, move.rb2D.velocity.x);
		Assert.Equal(-1, body.transform.localScale.x);
		Assert.True(body.GetComponent<Animator>().GetBool(AnimConstants.walking));

		jump.grounded = false;
		// In the air, airAccelarationModifier 0.5 halves the step to 1, so 3 becomes 2;
		// customAirAcceleration then uses airAcceleration.x instead, and 2 + 3 gives 5.
		move.dispatchMessage(MovementC.M_MOVE_LEFT, false);
		Assert.Equal(2, move.rb2D.velocity.x);
		move.customAirAcceleration = true;
		move.airAcceleration = new Vector3(3, 0);
		move.dispatchMessage(MovementC.M_MOVE_RIGHT, false);
		Assert.Equal(5, move.rb2D.velocity.x);

		// Three frames of air friction bring the speed below 5 * airFrictionModifier.
		StandIn.Frames(3);
		Assert.True(move.rb2D.velocity.x < 5 * physics.airFrictionModifier);

		// Without a JumpC the walker counts as grounded and raises dust.
		GameObject walker = new GameObject("walker");
		walker.AddComponent<Rigidbody2D>().gravityScale = 0;
		walker.AddComponent<BoxCollider2D>();
		walker.AddComponent<Animator>();
		MovementC dusty = walker.AddComponent<MovementC>();
		// A grounded walker that is moving spawns runEffect every runEffectInterval, so 10 frames
		// at an interval of 0.1 s leave dust in the scene.
		dusty.runEffect = StandIn.NewPrefab("dust");
		dusty.runEffect.AddComponent<SpriteRenderer>();
		dusty.runEffectInterval = 0.1f;
		StandIn.Frame();
		dusty.dispatchMessage(MovementC.M_MOVE_RIGHT, false);
		StandIn.Frames(10);
		Assert.NotNull(GameObject.Find("dust"));
	}
}
