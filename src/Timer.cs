/*
 * Calls each added callback again and again, every given number of seconds of game time, counted
 * on Update with Time.deltaTime. Change gives a callback a new interval, counted from now; it may be
 * called from inside a callback. A callback added while the callbacks run starts its count at once
 * and is first called on a later frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class Timer : MonoBehaviour {
	
	public delegate void OnTimer();
	
	private class Entry {
		public OnTimer callBack;
		public float delay;
		public float left;
	}
	
	private List<Entry> _entries = new List<Entry>();
	
	public void Add(OnTimer callBack, float delay) {
		if(callBack == null) return;
		
		Entry entry = Find(callBack);
		if(entry == null) {
			entry = new Entry();
			entry.callBack = callBack;
			_entries.Add(entry);
		}
		entry.delay = delay;
		entry.left = delay;
	}
	
	public void Change(OnTimer callBack, float delay) {
		// An unknown callback is registered with the new interval.
		Add(callBack, delay);
	}
	
	private Entry Find(OnTimer callBack) {
		for(int i = 0; i < _entries.Count; i++) {
			if(_entries[i].callBack == callBack) return _entries[i];
		}
		return null;
	}
	
	void Update() {
		float dt = Time.deltaTime;
		
		// A copy, so callbacks may add or change entries.
		Entry[] current = _entries.ToArray();
		for(int i = 0; i < current.Length; i++) {
			Entry entry = current[i];
			entry.left -= dt;
			if(entry.left > 0.00001f) continue;
			
			entry.left += entry.delay;
			if(entry.left < 0) entry.left = entry.delay;
			
			entry.callBack();
		}
	}
}
