/*
 * Gives a renderer a squash-and-stretch response to JumpC landing and jump messages. It tweens two
 * shader vectors, _Squish and _Allign, with LeanTween and writes them through a shared
 * MaterialPropertyBlock. Each message tweens toward its configured pose, and the squish tween's
 * completion tweens both back to rest. The current fields record the last written values, so each
 * tween starts where the previous one left off.
 */
using UnityEngine;
using AssemblyCSharp;

public class SquishyC : ManlyBehaviour {

	public LeanTweenType landEasingIn;
	public LeanTweenType landEasingOut;
	public LeanTweenType jumpEasingIn;
	public LeanTweenType jumpEasingOut;
	private MaterialPropertyBlock props;
	private Renderer renderer;
	private Vector4 currentSquish = Vector4.one;
	private Vector4 currentAllign = Vector4.zero;

	public Vector4 landSquish = Vector4.one;
	public Vector4 landAllign = Vector4.one;
	public float landSquishTime = 0.2f;

	public Vector4 jumpSquish = Vector4.one;
	public Vector4 jumpAllign = Vector4.one;
	public float jumpSquishTime = 0.2f;
	// Use this for initialization
	void Start() {
		props = new MaterialPropertyBlock();
		renderer = GetComponent<Renderer>();
		addMessageListener<JumpC> (JumpC.M_GET_GROUNDED, getGrounded);
		addMessageListener<JumpC> (JumpC.M_JUMPED, jumped);

	}

	void getGrounded(JumpC jumpC){
		// Nothing cancels running tweens, so a jump during a landing leaves both sets writing the
		// same values until they finish.
		LeanTween.value(gameObject, squishTweenUpdate, currentSquish, landSquish, landSquishTime).setOnComplete(landSquishComplete).setEase(landEasingIn);
		LeanTween.value(gameObject, allignTweenUpdate, currentAllign, landAllign, landSquishTime);
	}

	void jumped(JumpC jumpC){
		LeanTween.value(gameObject, squishTweenUpdate, currentSquish, jumpSquish, jumpSquishTime).setOnComplete(jumpSquishComplete).setEase(jumpEasingIn);
		LeanTween.value(gameObject, allignTweenUpdate, currentAllign, jumpAllign, jumpSquishTime);
	}
	// Update is called once per frame
	void Update() {

	}

	/// <summary>
	/// The tween runs on Vector2, so only x and y of the configured Vector4s move, and storing back
	/// sets z and w of the current value to 0.
	/// </summary>
	void squishTweenUpdate(Vector2 newSquish){
		currentSquish = newSquish;
		// Reading the block first keeps the other vector already on the renderer when this one is
		// written.
		renderer.GetPropertyBlock(props);
		props.AddVector("_Squish", currentSquish);
		renderer.SetPropertyBlock(props);

	}
	void allignTweenUpdate(Vector2 newAllign){
		currentAllign = newAllign;
		renderer.GetPropertyBlock(props);
		props.AddVector("_Allign", currentAllign);
		renderer.SetPropertyBlock(props);

	}
	void landSquishComplete(){
		LeanTween.value(gameObject, squishTweenUpdate, currentSquish, Vector4.one, landSquishTime).setEase(landEasingOut);
		LeanTween.value(gameObject, allignTweenUpdate, currentAllign, Vector4.zero, landSquishTime).setEase(landEasingOut);
	}
	void jumpSquishComplete(){
		// Second half of the jump: both values ease back to rest over the jump's duration.
		LeanTween.value(gameObject, squishTweenUpdate, currentSquish, Vector4.one, jumpSquishTime).setEase(jumpEasingOut);
		LeanTween.value(gameObject, allignTweenUpdate, currentAllign, Vector4.zero, jumpSquishTime).setEase(jumpEasingOut);
	}
}
