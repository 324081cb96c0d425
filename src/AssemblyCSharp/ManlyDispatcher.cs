/*
 * Keeps, per message name, a list of callbacks and invokes them by name, either with no argument
 * or with one typed argument. Registration goes straight into listeners and skips duplicates.
 * Removal is only queued in removeList, which CleanUp applies from Update, so the lists don't
 * change while a dispatch loop is indexing them. clear empties both dictionaries and runs from
 * OnDestroy. lastMessage is static, so every dispatcher writes to the same field.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
namespace AssemblyCSharp
{
	public class ManlyDispatcher : MonoBehaviour {
		public delegate void Callback();
		public delegate void Callback<T>(T arg1);
		public static string lastMessage = string.Empty;
		/// <summary>
		/// A list may hold Callback or Callback&lt;T&gt; entries. A dispatch casts every entry
		/// under the name to its own delegate type, so all callbacks under one name must match the
		/// kind of dispatch that name receives, or the cast throws InvalidCastException.
		/// </summary>
		public Dictionary<string,List<Delegate>> listeners = new Dictionary<string, List<Delegate>>();
		Dictionary<string,List<Delegate>> removeList = new Dictionary<string, List<Delegate>>();

		public void addMessageListener<T>(Callback<T> callback,string type)
		{
			if(!listeners.ContainsKey(type))
			{
				listeners.Add(type,new List<Delegate>());
			}
			// Contains uses delegate equality: the same method on the same target is stored once
			// per name, but it may be registered under other names too.
			if(!listeners[type].Contains(callback)){
				listeners[type].Add(callback);
			}

		}
		public void addMessageListener(Callback callback,string type)
		{
			if(!listeners.ContainsKey(type))
			{
				listeners.Add(type,new List<Delegate>());
			}
			if(!listeners[type].Contains(callback)){
				listeners[type].Add(callback);
			}
			
		}
		public void clear()
		{
			listeners.Clear();
			removeList.Clear();
		}

		/// <summary>
		/// Nothing leaves listeners here, so a queued callback still runs on every dispatch until
		/// the next CleanUp.
		/// </summary>
		public void removeMessageHandler<T>(Callback<T> callback,string type)
		{
			if(!removeList.ContainsKey(type))
			{
				removeList.Add(type,new List<Delegate>());
			}
			if(!removeList[type].Contains(callback))
			{
				removeList[type].Add(callback);
			}
		}
		public void removeMessageHandler(Callback callback,string type)
		{
			if(!removeList.ContainsKey(type))
			{
				removeList.Add(type,new List<Delegate>());
			}
			if(!removeList[type].Contains(callback))
			{
				removeList[type].Add(callback);
			}
		}
		/// <summary>
		/// Runs from Update, so handlers queued during a frame leave listeners at the next Update.
		/// </summary>
		public void CleanUp(){
			if(removeList.Count == 0){
				
				return;
			}
			foreach(KeyValuePair<string, List<Delegate>> remItem in removeList)
			{
				foreach(Delegate cb in remItem.Value){
					// A queued name that was never registered is skipped, and removing a delegate
					// absent from the list does nothing.
					if(listeners.ContainsKey(remItem.Key))
						listeners[remItem.Key].Remove(cb);
				}
			}
			removeList.Clear();
		}

		public void OnDestroy(){
			clear();
		}
	

		public void Update(){
			CleanUp();
		}

		/// <summary>
		/// Callbacks already queued for removal still count until CleanUp runs.
		/// </summary>
		public bool hasMessageListener(string type)
		{
			if (listeners.ContainsKey(type) && listeners[type].Count > 0)
			{
				return true;
			}
			return false;
		}
		public bool hasMessageListener<T>(Callback<T> callback,string type)
		{
			if (listeners.ContainsKey(type) && listeners[type].Contains(callback))
			{
				return true;
			}
			return false;
		}
		public void dispatchMessage<T>(string message,T argument)
		{
			if(listeners.ContainsKey(message))
			{
				// The count is read once, so a callback added during this loop first runs on the
				// next dispatch of this message.
				for(int i = 0, listCount =listeners[message].Count ;i < listCount;i ++)
				{
					Callback<T> callback = (Callback<T>)listeners[message][i];
					
					// Compares the target's ToString text with "null"; a static callback has no
					// Target and is kept.
					if(callback.Target != null && callback.Target.ToString().Equals("null")){
						print("callback.target == null ");
						// This only queues the callback, so each dispatch before the next Update
						// takes this branch again for it.
						this.removeMessageHandler(callback,message);
						continue;
					}

						// Set before each call so that a handler can read which message it is
						// receiving.
						lastMessage = message;
						callback(argument);
					
				}
			}
		}
		public void dispatchMessage(string message)
		{
			
			if(listeners.ContainsKey(message))
			{
				for(int i = 0, listCount =listeners[message].Count ;i < listCount;i ++)
				{
					// Unlike the generic overload, there is no Target check here, so every stored
					// callback is called.
					Callback callback = (Callback)listeners[message][i];
					
					
					lastMessage = message;
					callback();
				}
			}
		}
	}
}
