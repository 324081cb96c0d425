/*
 * Holds Animator parameter IDs as static ints, each hashed once from its parameter name when the
 * class is first used. Callers can then pass the int to Animator setters rather than hash a string
 * on every call. The fields are mutable statics, not constants, and share no other state.
 */
using UnityEngine;
namespace AssemblyCSharp{
	public class AnimConstants{

		public static int inputX 	= Animator.StringToHash("inputX");

	public static int		walking	= Animator.StringToHash("walking");
	public static int		inputUp	= Animator.StringToHash("inputUp");
	public static int		jump	= Animator.StringToHash("jump");
	public static int		grounded= Animator.StringToHash("grounded");
	public static int		flex	= Animator.StringToHash("flex");
	public static int		dive	= Animator.StringToHash("dive");
	public static int		legHold	= Animator.StringToHash("legHold");
	public static int		cannonBall=Animator.StringToHash("cannonBall");
	public static int		velocityY=Animator.StringToHash("velocityY");
	public static int		inWater	= Animator.StringToHash("inWater");
	public static int		punch	= Animator.StringToHash("punch");
	/// <summary>
	/// The hash comes from the quoted string, not the field name: this field matches the Animator
	/// parameter "falling", and renaming that parameter means changing the string.
	/// </summary>
	public static int		fall	= Animator.StringToHash("falling");
	
	public static int		double_jump			= Animator.StringToHash("double_jump");
	public static int		attack_1 		= Animator.StringToHash("attack_1");
	public static int		attack_2 		= Animator.StringToHash("attack_2");
	public static int		dash 		= Animator.StringToHash("dash");
	public static int 		shoot 		= Animator.StringToHash("shoot");
	public static int		shoot_hold		= Animator.StringToHash("shoot_hold");
	public static int		summon		= Animator.StringToHash("summon");
	public static int		sendspawn		= Animator.StringToHash("sendspawn");
	public static int		returnspawn		= Animator.StringToHash("returnspawn");
	public static int		explode		= Animator.StringToHash("explode");

    public static int       OTBDigX = Animator.StringToHash("OTBDigX");
    public static int       OTBDigUp = Animator.StringToHash("OTBDigUp");
    public static int       OTBDigDown = Animator.StringToHash("OTBDigDown");
    
    /// <summary>
    /// Looked up in the Animator as "digging", so the field name dig alone will not match a
    /// parameter.
    /// </summary>
    public static int   dig = Animator.StringToHash("digging");
    public static int       holding = Animator.StringToHash("holding");
    public static int       holdX = Animator.StringToHash("holdX");
    public static int       holdY = Animator.StringToHash("holdY");

	public static int		climbing= Animator.StringToHash("climbing");
	}
}
