/*
 * Registers the windows under its Panel child at Start and exposes static calls that show them
 * either at once or through a queue of names. A queued window is shown right away only when the
 * queue was empty; later ones wait until ShowNext finds the head not shown. Every static method
 * reads the instance set in Start, so none may run before it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WindowManager : MonoBehaviour
{
	private static WindowManager _instance;
	private Camera _camera;
	public ArrayList windowsQueue = new ArrayList();
	public Dictionary<string, BaseWindowScript> _windows =
		new Dictionary<string, BaseWindowScript>();
	public static WindowManager instance;
	// Use this for initialization
	void Start () {
		instance = this;
		_camera = Util.GetCamByName("Camera");
		
		_instance = this;
		GameObject parentPanel = transform.Find("Panel").gameObject;
		Transform fadeTr = parentPanel.transform.Find("Fade");
		GameObject fadeObj = fadeTr != null ? fadeTr.gameObject : null;
		// Children whose lowercased name contains "window" need a component named after the object
		// plus "Script"; each gets the "Camera" camera and the Fade object (null if absent), and a
		// duplicate name makes Add throw.
		foreach(Transform windowTr in parentPanel.transform)
		{
			if(windowTr.gameObject.name.ToLower().IndexOf("window")> -1)
			{
				BaseWindowScript script = 
					(BaseWindowScript)windowTr.gameObject.GetComponent(windowTr.gameObject.name + "Script");
				script.camera = _camera;
				script.fade = fadeObj;
				_windows.Add(windowTr.gameObject.name, script);	
			}	
		}
		StartCoroutine("Show");
	}
	
	IEnumerator Show()
	{
		
		yield return new WaitForSeconds(1);
	}
	
	public  static void CloseAllWindows()
	{		
		foreach(KeyValuePair<string, BaseWindowScript> pair in _instance._windows)
		{
			BaseWindowScript window = pair.Value;
			// Hides every shown window except one named PauseWindow; the queue is left unchanged.
			if (window.isShown && window.name != "PauseWindow")
			{
				window.Hide();	
			}	
		}	
	}
	
	public static BaseWindowScript GetWindow(string name)
	{
		_instance = GetInstance();
			
		if(_instance._windows.ContainsKey(name)){
			return _instance._windows[name];
		}		
		
		return null;
		
	}
	
	public static void ShowWindow(string name, bool onQueue = true)
	{		
			_instance._camera = Util.GetCamByName("Camera");
		
		_instance = GetInstance();
		

		// An unknown name throws KeyNotFoundException here, whereas GetWindow returns null.
		_instance._windows[name].camera =_instance._camera; 
		
		if(!onQueue)
		{
			_instance._windows[name].Show();
			return;
		}
		
		
		
		// A name that is already queued moves to the end instead of appearing twice.
		if(!HasActiveWindows())
		{
			AddWindowToQueue(name);
			_instance._windows[name].Show();				
		}else{
			AddWindowToQueue(name);
		}
	}
	
	public static void ShowNext()
	{
		if(HasActiveWindows() && 
			!_instance._windows[_instance.windowsQueue[0] as string].isShown)
		{
			_instance._windows[_instance.windowsQueue[0] as string].Show();
		}
	}
	
	public static bool HasActiveWindows()
	{	
		return _instance.windowsQueue.Count > 0;
	}

	/// <summary>
	/// True when zero or one window is shown.
	/// </summary>
	public static bool JustOneWindowShowed()
	{
		int count = 0;
		foreach(KeyValuePair<string, BaseWindowScript> pair in _instance._windows)
		{
			BaseWindowScript window = pair.Value;
			if (window.isShown)
			{
				count++;
			}
		}
		return count < 2;
	}

	public static void AddWindowToQueue(string name)
	{
		if(_instance.windowsQueue.Contains(name))
		{
			_instance.windowsQueue.Remove(name);
		}
		
		_instance.windowsQueue.Add(name);
	}
	
	public static void DeleteWindowFromQueue(string name)
	{
		if(_instance.windowsQueue.Contains(name))
		{
			_instance.windowsQueue.Remove(name);
		}
	}
	
	public static WindowManager GetInstance()
	{
		return _instance;
	}
		
}
