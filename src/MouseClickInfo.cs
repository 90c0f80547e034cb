/*
 * Tracks the left mouse button and publishes brief press, release and click flags, plus the
 * objects under the cursor at each, through static members that read one registered instance.
 * Update stores the press hits in down_objects and the release hits in up_objects via
 * Util.GetMouseObjectInfo. On release it intersects the two into clicked_objects. Each press or
 * release starts a Clear coroutine that resets everything 0.1 seconds later, so pollers see the
 * data only in that window. Until Start has run, the static members report false or null.
 */
using UnityEngine;
using System.Collections;

public class MouseClickInfo : MonoBehaviour {
    public Camera camera;
    GameObject[] clicked_objects;
    GameObject[] down_objects;
    GameObject[] up_objects;

    bool isMouseDown = false;
    bool isMouseUp = false;
    bool isMouseClick = false;

    /// <summary>
    /// Assigned in Start; the instance that runs Start last replaces any earlier one, and every
    /// static member reads only this one.
    /// </summary>
    static MouseClickInfo _instance = null;

    public static bool IsMouseDown 
    {
        get { return (_instance != null) ? _instance.isMouseDown : false; }
    }

    public static bool IsMouseUp 
    {
        get { return (_instance != null) ? _instance.isMouseUp : false; }
    }

    public static bool IsMouseClick 
    {
        get { return (_instance != null) ? _instance.isMouseClick : false; }
    }

    public static GameObject[] ClickedObjects 
    {
        get { return (_instance != null) ? _instance.clicked_objects : null; }
    }

    public static GameObject[] DownObjects 
    {
        get { return (_instance != null) ? _instance.down_objects : null; }
    }

    public static bool IsClickedObject(GameObject gmo) 
    {
        if (_instance == null) return false;
        if (_instance.clicked_objects == null) return false;
        for (int i = 0; i < _instance.clicked_objects.Length; i++) 
        {
            if (gmo == _instance.clicked_objects[i]) return true;
        }
        return false;
    }

    public static bool IsUpObject(GameObject gmo) 
    {
        if (_instance == null) return false;
        if (_instance.up_objects == null) return false;
        for (int i = 0; i < _instance.up_objects.Length; i++) 
        {
            if (gmo == _instance.up_objects[i]) return true;
        }
        return false;
    }

    public static bool IsDownObject(GameObject gmo) 
    {
        if (_instance == null) return false;
        if (_instance.down_objects == null) return false;
        for (int i = 0; i < _instance.down_objects.Length; i++) 
        {
            if (gmo == _instance.down_objects[i]) return true;
        }
        return false;
    }

    /// <summary>
    /// Also matches when gmo is the direct parent of a pressed object, so pressing a child counts
    /// for its immediate parent; grandparents do not match.
    /// </summary>
    public static bool IsDownObjectPar(GameObject gmo)
    {
        if (_instance == null) return false;
        GameObject[] objects = _instance.down_objects;
        if (objects == null) return false;
        for (int i = 0; i < objects.Length; i++)
        {
            if (gmo == objects[i] || gmo.transform == objects[i].transform.parent) return true;
        }
        return false;
    }

    public static void SetCamera(Camera cam) 
    {
        if (_instance == null) return;
        _instance.camera = cam;
    }
    
	void Start () 
    {
        _instance = this;
        // The main camera is only a fallback taken at start, and SetCamera can replace it later.
        // With no camera the hit arrays keep their old contents but the flags are still set.
        if (camera == null) camera = Camera.main;
	}
	
	void Update () 
    {
	    if (Input.GetMouseButtonDown(0)) 
        {
            if (camera != null) 
            {
                down_objects = GetInfo();
            }
            isMouseDown = true;
            StartCoroutine("Clear", 0.1f);
        }

        if (Input.GetMouseButtonUp(0)) 
        {
            if (camera != null) 
            {
                up_objects = GetInfo();
            }
            isMouseClick = true;
            isMouseUp = true;

            // The intersection runs only when both the press and the release hit something;
            // otherwise clicked_objects keeps what Clear left.
            if (down_objects != null && up_objects != null && down_objects.Length > 0 && up_objects.Length > 0) 
            {
                clicked_objects = GetClickedObjects();
            }

            StartCoroutine("Clear", 0.1f);
        }
	}

    IEnumerator Clear(float time) 
    {
        yield return new WaitForSeconds(time);
        isMouseUp = false;
        isMouseDown = false;
        isMouseClick = false;
        up_objects = null;
        // Press hits survive while the button is still held, so a long press still has them for
        // the later release to intersect against.
        if (!Input.GetMouseButton(0)) down_objects = null;
        clicked_objects = null;
    }

    GameObject[] GetClickedObjects() 
    {
        // Example: press hits A and B, release hits B and C; matches has two slots, gets only B,
        // and is trimmed to a one-element array below.
        GameObject[] matches = new GameObject[Mathf.Max(up_objects.Length, down_objects.Length)];
        int count = 0;
        for (int i = 0; i < up_objects.Length; i++)
        {
            for (int j = 0; j < down_objects.Length; j++) 
            {
                if (up_objects[i] == down_objects[j]) 
                {
                    matches[count] = up_objects[i];
                    count++;
                }
            }
        }
        GameObject[] clicked = new GameObject[count];
        for (int i = 0; i < count; i++) 
        {
            clicked[i] = matches[i];
        }

        return clicked;
    }

    /// <summary>
    /// Precondition: DownObjects must be non-null and non-empty, which holds only while a press
    /// with hits is within its clear window.
    /// </summary>
    public static GameObject GetUpperDownObject() 
    {
        return DownObjects[0];
    }

    public GameObject[] GetInfo()
    {
        Util.MouseObjInfo moi = Util.GetMouseObjectInfo(camera);
        return moi.gameObjs;
    }
}
