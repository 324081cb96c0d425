/*
 * Each Update reads the left stick and the A button for this controller ID, plus mouse button 0
 * and, for ID 2 only, the WASD keys. It turns them into RotateInAirC calls and dispatched movement
 * and jump messages. When timeScale is 0 or input is disabled, nothing runs after base.Update.
 */
using UnityEngine;
using AssemblyCSharp;

public class PlayerControllerC : Controller {
	protected JumpC jumpC;
	protected MovementC movementC;
	protected RotateInAirC rotateC;
	public bool debug;
	public SpriteRenderer button;
	public bool inputEnabled = true;

	private float prevTriggers;
	protected float deadzoneX = 0.3f;
	
	// Use this for initialization
	void Start () {
		jumpC = GetComponent<JumpC>();
		movementC = GetComponent<MovementC>();
		rotateC = GetComponent<RotateInAirC>();
	}
	
	// Update is called once per frame
	protected virtual void Update () {
		
		base.Update();
		if(Time.timeScale == 0 || !inputEnabled){
			return;
		}
		// The Y axis is read raw here, not negated as in getStickVec, so a negative stick.y sends
		// M_MOVE_UP.
		Vector2 stick = new Vector2(Input.GetAxis("L_XAxis_"+ID), Input.GetAxis("L_YAxis_"+ID));
		
		
			
		// && binds tighter than ||, so the keys count only when ID is 2. A stick inside ±0.3 gives
		// no rotation.
		if(stick.x  < -deadzoneX || ID == 2 && Input.GetKey(KeyCode.A))
		{
			rotateC.Rotate(-1);
		}
		else if(stick.x > deadzoneX || ID == 2 && Input.GetKey(KeyCode.D)) {
			rotateC.Rotate(1);
		}
			
		
		// Player 2 moves with W and S, apart from the keys that rotate.
		if(stick.y  < -deadzoneX || ID == 2 && Input.GetKey(KeyCode.W))
		{
			dispatchMessage(MovementC.M_MOVE_UP,false);
		}
		else if(stick.y  > deadzoneX || ID == 2 && Input.GetKey(KeyCode.S))
		{
			dispatchMessage(MovementC.M_MOVE_DOWN,false);
		}
		else {
			dispatchMessage(MovementC.M_STOP_VERTICAL,false);
		}
		
		// A press frame sends the impulse before the sustain, because GetButton is also true on
		// that frame. Sustain then repeats every frame the button is held.
		if(Input.GetButtonDown("A_"+ID) || Input.GetMouseButtonDown(0)){
			
			dispatchMessage(JumpC.M_IMPULSE_JUMP);
			
		}
		if(Input.GetButton("A_"+ID) || Input.GetMouseButton(0)){
			dispatchMessage(JumpC.M_SUSTAIN_JUMP);
		}
		prevTriggers  = Input.GetAxis("Triggers_" + ID);
	}
}
