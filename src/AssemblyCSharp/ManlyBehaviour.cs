/*
 * Base component that lazily finds and caches its Animator, Rigidbody2D, Collider2D, Transform and
 * ManlyDispatcher on first access. It forwards message listening and dispatching to that
 * dispatcher. It plays sounds either on idle AudioSources of its own object or on pooled holder
 * objects that return to the pool when the clip ends. Subclasses override the empty pooling hooks,
 * Update and OnDestroy.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using Assets.Scripts.Items;

namespace AssemblyCSharp{
	public class ManlyBehaviour : MonoBehaviour{

		 /// <summary>
		 /// Caches filled by the properties below; each stays null until its property is first
		 /// read.
		 /// </summary>
		 private Rigidbody2D _rb2D;
		 private Collider2D _collider2D;
		 private Transform _tf;
		 private ManlyDispatcher _dispatcher;
		 private Animator _anim;
		
		 private bool dispatcherDirty = false;

        public static String M_DESTROYED = "M_DESTROYED";
        public Animator manim
        {
            get
            {
                // Unity reports a destroyed component as null, so a lost Animator is looked up
                // again, own object first, then children.
                if(_anim == null)
                {
                    _anim = GetComponent<Animator>();
                    if(_anim == null)
                        _anim = GetComponentInChildren<Animator>();
                }
                return _anim;
            }
        }
		

		public Rigidbody2D rb2D{
			get{
				if(_rb2D == null){
					_rb2D = GetComponent<Rigidbody2D>();
				}
				return _rb2D;
			}
		}
		public Collider2D collider2D{
			get{
				
				if(_collider2D == null){
					
					_collider2D = GetComponent<Collider2D>();
				}
				return _collider2D;
			}
		}
		public Transform tf{
			get{
				
				if(_tf == null){
					
					_tf = transform;
				}
				return _tf;
			}
		}
		/// <summary>
		/// Reading this property adds a ManlyDispatcher to the object when none exists, so every
		/// listen, dispatch or remove call below can create one as a side effect.
		/// </summary>
		public ManlyDispatcher dispatcher{
			get{
				if(_dispatcher == null){
					if(GetComponent<ManlyDispatcher>() != null){
						_dispatcher = GetComponent<ManlyDispatcher>();
						return dispatcher;
					}
					gameObject.AddComponent<ManlyDispatcher>();
					_dispatcher = gameObject.GetComponent<ManlyDispatcher>();
				}
				return _dispatcher;
			}
		}
	

		public virtual void FetchedFromPool(){

		}


		/// <summary>
		/// Parameter order is message then callback here, the reverse of the dispatcher's own
		/// method.
		/// </summary>
		public void addMessageListener(String message, ManlyDispatcher.Callback callback){
			dispatcher.addMessageListener(callback, message);
		}
		public void addMessageListener<T>(String message, ManlyDispatcher.Callback<T> callback){
			dispatcher.addMessageListener(callback, message);
		}
		public void dispatchMessage<T>(String message, T args){
			dispatcher.dispatchMessage(message, args);
		}
		public void dispatchMessage(String message){
			dispatcher.dispatchMessage(message);
		}
		/// <summary>
		/// Attepmts to send a Message to a object if the object has a dispatcher.
		/// </summary>
		/// <returns><c>true</c>, if dispatch was tryed, <c>false</c> otherwise.</returns>
		/// <param name="obj">Object.</param>
		/// <param name="message">Message.</param>
		/// <param name="args">Arguments.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public bool tryDispatch<T>(GameObject obj, String message, T args){
			// Unlike the dispatcher property, this never adds a dispatcher to the target; the
			// local shadows the property.
			ManlyDispatcher dispatcher = obj.GetComponent<ManlyDispatcher>();
			if(dispatcher==null){
				return false;
			}
			dispatcher.dispatchMessage<T>(message, args);
			return true;
		} 
		public void removeMessageHandler<T>(String type, ManlyDispatcher.Callback<T> callback){
			dispatcher.removeMessageHandler(callback, type);
		}
		
		public void removeMessageHandler(String type, ManlyDispatcher.Callback callback){
			dispatcher.removeMessageHandler(callback, type);
		}


        protected virtual void Update()
        {
            // dispatcherDirty is private and never set true, so this branch does not run.
            if (dispatcherDirty)
                dispatcher.Update();
            dispatcherDirty = false;
		}
		protected virtual void OnDestroy(){
			
			// Checks the field, not the property, so destroying an object that never used messages
			// does not add a dispatcher just to clear it.
			if(_dispatcher != null)
			dispatcher.clear();
		}
		
        public void playSound(AudioClip clip)
        {
            // Reuses the first idle source; when all are playing, a new AudioSource is added, so
            // sources pile up to the most clips ever overlapping.
            AudioSource[] multipleComponents = GetComponents<AudioSource>();

            foreach(AudioSource source in multipleComponents)
            {
                if (!source.isPlaying)
                {
                    source.clip = clip;
                    source.Play();
                    return;
                }
            }
            AudioSource newSource = gameObject.AddComponent<AudioSource>();
            newSource.clip = clip;
            newSource.Play();
        }


        public void spawnSound(AudioClip clip, float volume = 1)
        {
            GameObject soundObj = ResourcePool.instance.Fetch("soundHolder");
            AudioSource source = soundObj.GetComponent<AudioSource>();
            
            if(source == null)
                source = soundObj.AddComponent<AudioSource>();

            source.volume = volume;
            source.clip = clip;
            source.Play();
            DestroyAfterTime destroyAfterTime = soundObj.GetComponent<DestroyAfterTime>();
            if(destroyAfterTime == null)
                destroyAfterTime = soundObj.AddComponent<DestroyAfterTime>();
            destroyAfterTime.pooling = true;
            destroyAfterTime.maxPool = 5;

            // Duration is set in the same call that adds DestroyAfterTime, before its Start builds
            // the timer, so the holder is handed to the pool with maxPool 5 once the clip's length
            // has passed.
            destroyAfterTime.duration = clip.length;
        }
        public virtual void OnPooled()
        {
            

        }
        public virtual void OnFetched()
        {

        }



    }
}
