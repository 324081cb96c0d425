/*
 * Drives the game's audio and animation components frame by frame and checks their timing: the
 * music player moving from intro to loop, the rewarded video button and its coin payout, effects
 * returned to the pool when their clip ends, state behaviours on enter and exit, bools that clear
 * themselves, the landing squish and the fade overlay. Each test builds its objects directly or
 * loads a registered scene, then advances frames with StandIn and asserts the state reached. The
 * frame counts are chosen around each duration, so changing a clip length or a delay moves the
 * asserts with it.
 */
using AssemblyCSharp;
using TalteNix;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

public class AnimationAudioTests : EngineTest
{
	/// <summary>
	/// Clip length is samples over frequency: 0.5 s gives 500 samples at 1000 Hz on one channel, so
	/// the clip lasts exactly the seconds asked.
	/// </summary>
	static AudioClip Clip(string name, float seconds) { return AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false); }

	[Fact]
	public void MusicPlaysItsIntroThenLoopsForGood()
	{
		BGM bgm = new BGM { intro = Clip("intro", 0.5f), loop = Clip("loop", 1f) };
		GameObject music = new GameObject("music");
		AudioSource source = music.AddComponent<AudioSource>();
		BGMPlayerC player = music.AddComponent<BGMPlayerC>();
		player.bgm = bgm;
		player.Play(bgm.intro);

		StandIn.Frames(20);
		Assert.Same(bgm.intro, source.clip);
		Assert.True(source.isPlaying);
		// While music plays, the listener volume is 0.5 but the music source ignores it, so other
		// sounds are halved and the music is not.
		Assert.Equal(0.5f, AudioListener.volume);
		Assert.True(source.ignoreListenerVolume);
		// Twenty frames stay inside the 0.5 s intro and forty pass its end, which is where the
		// player is expected to have swapped in the loop clip.
		StandIn.Frames(20);
		Assert.Same(bgm.loop, source.clip);
		Assert.True(source.loop);
		// 120 more frames, well past two lengths of the 1 s loop, show the loop keeps playing
		// instead of ending.
		StandIn.Frames(120);
		Assert.True(source.isPlaying);
		// Stopping through the static instance silences this source, so the instance is the player
		// built above.
		BGMPlayerC.instance.Stop();
		Assert.False(source.isPlaying);

		// Stopped in the intro, it stays stopped; played again, the intro plays once, then the loop.
		player.Play(bgm.intro);
		StandIn.Frames(5);
		player.Stop();
		// Forty frames would have reached the intro's end and the loop switch had the stopped
		// player kept going.
		StandIn.Frames(40);
		Assert.False(source.isPlaying);
		player.Play(bgm.intro);
		StandIn.Frames(40);
		Assert.Same(bgm.loop, source.clip);
	}

	[Fact]
	public void FinishedVideoPaysFiftyCoinsAfterFiveRuns()
	{
		// A play count of 4 keeps the video button out of the menu and 5 shows it.
		GameSave.instance.playcount = 4;
		Scenes.Register();
		StandIn.LoadScene("MainMenu");
		StandIn.Frame();
		Assert.Null(GameObject.Find("VideoButton"));
		GameSave.instance.playcount = 5;
		StandIn.LoadScene("MainMenu");
		StandIn.Frame();
		GameObject button = GameObject.Find("VideoButton");
		Assert.NotNull(button);

		// A skipped ad pays nothing and leaves the button up for another try.
		Advertisement.nextResult = ShowResult.Skipped;
		Assert.True(Program.Click("VideoButton"));
		Assert.Equal(0, GameSave.instance.coins);
		Assert.True(button.activeSelf);

		// Only a finished ad hides the button, plays the buy sound on the AdManager's source and,
		// read after ForgetSave, leaves 50 coins, videoPlaycount equal to the play count of 5 and
		// no pending video.
		Advertisement.nextResult = ShowResult.Finished;
		Program.Click("VideoButton");
		Assert.False(button.activeSelf);
		Assert.Contains(Scenes.buySound, Object.FindObjectOfType<AdManager>().GetComponent<AudioSource>().played);
		ForgetSave();
		Assert.Equal(50, GameSave.instance.coins);
		Assert.Equal(5, GameSave.instance.videoPlaycount);
		Assert.False(GameSave.instance.videoPending);
	}

	[Fact]
	public void EffectIsPooledWhenItsClipEnds()
	{
		// The single 0.5 s state at 10 frames per second is the clip DestroyAfterAnimationC waits
		// on: 20 frames leave it running, 40 see the object deactivated and back in the pool.
		RuntimeAnimatorController controller = new RuntimeAnimatorController();
		controller.AddState("puff", new AnimationClip { name = "puff", length = 0.5f, frameRate = 10 });
		GameObject effect = new GameObject("puff");
		effect.AddComponent<Animator>().runtimeAnimatorController = controller;
		effect.AddComponent<DestroyAfterAnimationC>();

		StandIn.Frames(20);
		Assert.True(effect.activeSelf);
		StandIn.Frames(20);
		Assert.False(effect.activeSelf);
		Assert.True(ResourcePool.instance.containsInstace(effect));
	}

	[Fact]
	public void StateBehavioursRunOnEnterUpdateAndExit()
	{
		AnimationClip next = new AnimationClip { name = "next" };
		RuntimeAnimatorController controller = new RuntimeAnimatorController();
		DisableComponentSB disable = ScriptableObject.CreateInstance<DisableComponentSB>();
		disable.disableOnEnter = "RotateInAirC";
		EnableComponentSB enable = ScriptableObject.CreateInstance<EnableComponentSB>();
		enable.enableOnExit = "RotateInAirC";
		ModifyFrictionSB friction = ScriptableObject.CreateInstance<ModifyFrictionSB>();
		friction.enterFriction = new Vector2(0.5f, 0.5f);
		PlayAnimationSB play = ScriptableObject.CreateInstance<PlayAnimationSB>();
		// PlayAnimationSB waits 0.1 s before switching to next; four frames are still inside that
		// delay, ten are past it and past next's SetStateSB jump to last.
		play.delay = 0.1f;
		play.animation = next;
		SetStateSB setState = ScriptableObject.CreateInstance<SetStateSB>();
		setState.stateName = "last";
		controller.AddState("start", null, disable, enable, friction, play);
		controller.AddState("next", next, setState);
		controller.AddState("last", null);

		GameObject body = new GameObject("body");
		body.AddComponent<Rigidbody2D>().isKinematic = true;
		ManlyPhysics physics = body.AddComponent<ManlyPhysics>();
		RotateInAirC rotate = body.AddComponent<RotateInAirC>();
		Animator animator = body.AddComponent<Animator>();
		animator.runtimeAnimatorController = controller;

		// One frame is enough for start's entry behaviours: RotateInAirC disabled by name and
		// friction set to 0.5.
		StandIn.Frame();
		Assert.False(rotate.enabled);
		Assert.Equal(new Vector2(0.5f, 0.5f), physics.friction);
		StandIn.Frames(3);
		Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("start"));
		StandIn.Frames(6);
		// Leaving start runs EnableComponentSB's exit name, so rotation is back on, and friction
		// reads 0.9 on both axes instead of the entry value.
		Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("last"));
		Assert.True(rotate.enabled);
		Assert.Equal(Vector2.one * 0.9f, physics.friction);
	}

	[Fact]
	public void FiredBoolClearsFourFramesLater()
	{
		Animator animator = new GameObject("anim").AddComponent<Animator>();
		// fireBoolOnce sets the bool at once and clears it on the fourth frame after: three frames
		// leave it true, one more turns it false.
		MecanimBoolManager.instance.fireBoolOnce(animator, AnimConstants.flex, true);
		Assert.True(animator.GetBool(AnimConstants.flex));
		StandIn.Frames(3);
		Assert.True(animator.GetBool(AnimConstants.flex));
		StandIn.Frame();
		Assert.False(animator.GetBool(AnimConstants.flex));
		// The OTBDigUp constant maps to the parameter named OTBDigUp and leaves OTBDigDown
		// untouched.
		MecanimBoolManager.instance.fireBoolOnce(animator, AnimConstants.OTBDigUp, true);
		Assert.True(animator.GetBool("OTBDigUp"));
		Assert.False(animator.GetBool("OTBDigDown"));
	}

	[Fact]
	public void LandingSquishesThePropertyBlockAndReturnsToRest()
	{
		GameObject body = new GameObject("body");
		SpriteRenderer renderer = body.AddComponent<SpriteRenderer>();
		SquishyC squishy = body.AddComponent<SquishyC>();
		// Landing applies landSquish (1.5, 0.5, 1, 1) to the renderer's _Squish property, which
		// eases back to (1, 1, 0, 0) within 36 frames; the x ranges after 6 and 16 frames check it
		// on the way.
		squishy.landSquish = new Vector4(1.5f, 0.5f, 1, 1);
		StandIn.Frame();
		squishy.dispatchMessage<JumpC>(JumpC.M_GET_GROUNDED, null);

		MaterialPropertyBlock block = new MaterialPropertyBlock();
		StandIn.Frames(6);
		renderer.GetPropertyBlock(block);
		Assert.InRange(block.GetVector("_Squish").x, 1.1f, 1.49f);
		StandIn.Frames(10);
		renderer.GetPropertyBlock(block);
		Assert.InRange(block.GetVector("_Squish").x, 1.01f, 1.5f);
		StandIn.Frames(20);
		renderer.GetPropertyBlock(block);
		Assert.Equal(new Vector4(1, 1, 0, 0), block.GetVector("_Squish"));
	}

	[Fact]
	public void FadeCoversTheScreenRunsItsActionAndClears()
	{
		StandIn.AddScene("A", () => { });
		StandIn.AddScene("B", () => { });
		StandIn.LoadScene("A");
		int called = 0;
		// With 0.5 and 0.25 the overlay is about half opaque at frame 15, the action runs once
		// between frames 15 and 31 and loads B, the overlay outlives that load and is destroyed by
		// frame 47.
		GUIUtils.FadeTransition(0.5f, 0.25f, () => { called++; Application.LoadLevel("B"); });
		Image overlay = GameObject.Find("FadeOverlay").GetComponent<Image>();

		StandIn.Frames(15);
		Assert.Equal(0, called);
		Assert.InRange(overlay.color.a, 0.4f, 0.6f);
		StandIn.Frames(16);
		Assert.Equal(1, called);
		Assert.Equal("B", Application.loadedLevelName);
		Assert.True(overlay != null);
		StandIn.Frames(16);
		Assert.True(overlay == null);
		Assert.Equal(1, called);
	}
}
