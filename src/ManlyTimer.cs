/*
 * Counts time toward duration only when its owner calls Update while playing is set. On reaching
 * duration it either stops or loops, and then raises onElapsed with itself as the argument.
 */
using UnityEngine;
using System;

[Serializable]
public class ManlyTimer {

	public delegate void OnElapsed(ManlyTimer timer);
	public event OnElapsed onElapsed;
	private float _time;
	public float duration;
	public bool playing;
	public bool looping;
	public bool resetTimeOncomplete = true;
	
	public ManlyTimer(float duration = 0){
		this.duration = duration;
	}
	public float time
	{
		get{return _time;}
		set{_time = value;}
		
	}
	public void Update(float speed = 0){
		if(playing == false || duration < 0 ){
			return;
		}
		// A speed of 0 means the frame's deltaTime is used, while a caller can pass its own step
		// instead.
		if(speed == 0){
			speed = Time.deltaTime;
		}
		_time += speed;
		if(_time >= duration){
			if(looping == false){
				stop();
			}
			else{
				if(resetTimeOncomplete){
					_time = 0;
				}
				else{
					// With looping on and no reset, _time stays at duration, so every later Update
					// raises onElapsed again.
					_time = duration;
				}
			}
			if(onElapsed != null){
				onElapsed(this);
			}
		}
	}
	
	public void stop(){
		playing = false;
		if(resetTimeOncomplete){
			_time = 0;
		}
	}
	public void reset(){
		_time = 0;		
	}
	public void start()
	{
		_time = 0;
		playing = true;
	}
	
	
}
