/*
 * Static helpers for scene-graph lookups, raycast picking, turning objects toward points, and bulk
 * changes to object trees. Lookups match exact child names, dotted paths, or case-insensitive
 * ancestor names, and return null on a miss. Picking casts rays from a camera through the mouse
 * position or between points, and GetNeedHitObject fans three rays and keeps the closest named
 * object. Tree helpers recurse through children to activate, deactivate, relayer, stop animations
 * or fade widgets.
 */
using System;
using UnityEngine;
using Holoville.HOTween;

public class Util
{
	/// <summary>
	/// Result of a mouse pick: gameObj and point come from the nearest hit and gameObjs from every
	/// hit; unfilled fields keep their defaults.
	/// </summary>
	public struct MouseObjInfo
	{
		public GameObject gameObj;
		public Vector3 point;
		public GameObject[] gameObjs;
	}
	
	/// <summary>
	/// Uses Transform.Find on _parent, so only its direct children are matched by name, and a miss
	/// gives null.
	/// </summary>
	static public GameObject GetChildByName(Transform _parent, string _name)
	{
		Transform child_tr = _parent.Find(_name);
		if (child_tr == null)
		{
			return null;
		}
		return child_tr.gameObject;
	}
	
	/// <summary>
	/// Depth-first search that tests _parent itself first, so the start object wins before any
	/// child; the first match in child order is returned.
	/// </summary>
	static public GameObject GetChildByNameRecursively(Transform _parent, string _name)
	{
		if (_parent.gameObject.name == _name)
		{
			return _parent.gameObject;
		}

		foreach (Transform child in _parent)
		{
			GameObject found = GetChildByNameRecursively(child, _name);
			if (found != null)
			{
				return found;
			}
		}
		return null;
		
	}
	
	/// <summary>
	/// Follows a dotted path one level per segment: "Panel.Button.Label" finds Panel under _parent,
	/// Button under Panel, then Label; the loop stops at the first missing segment and returns
	/// null.
	/// </summary>
	static public GameObject GetChildByNameHierarchy(Transform _parent, string _name)
	{
		string[] arr_names = _name.Split('.');
		if (arr_names.Length == 0)
		{
			return null;
		}
		GameObject parent_obj = _parent.gameObject;
		GameObject child_obj = parent_obj;
		int i = 0;
		do
		{
			parent_obj = child_obj;
			child_obj = Util.GetChildByName(parent_obj.transform, arr_names[i]);
			i++;
		}
		while (parent_obj != null && child_obj != null && i < arr_names.Length);
		return child_obj;
	}

	/// <summary>
	/// Takes the third underscore-separated part of the loaded scene name, so "Level_map_3" gives
	/// 3; fewer than three parts throws IndexOutOfRangeException and a non-numeric part throws
	/// FormatException.
	/// </summary>
	static public int GetLevelNumber()
	{
		return Convert.ToInt32(Application.loadedLevelName.Split('_')[2]);
	}
	
	/// <summary>
	/// Returns the first enabled camera whose object name matches exactly, or null.
	/// </summary>
	static public Camera GetCamByName(string _name)
	{
		Camera[] cams = Camera.allCameras;
		foreach (Camera cam in cams)
		{
			if (cam.gameObject.name == _name)
			{
				return cam;
			}
		}

		return null;
	}
	
	/// <summary>
	/// Climbs from the direct parent upward, comparing names case-insensitively; the object itself
	/// is never tested.
	/// </summary>
	static public bool IsParent(Transform _obj, string _par_name)
	{
		GameObject par_obj = _obj.parent?_obj.parent.gameObject:null;
		string par_name = _par_name.ToLower();
		while(par_obj != null && par_obj.name.ToLower() != par_name)
		{
			par_obj = par_obj.transform.parent?par_obj.transform.parent.gameObject:null;
		}
		return par_obj != null;
	}

	/// <summary>
	/// Same climb as IsParent, but returns the matching ancestor or null.
	/// </summary>
	static public GameObject GetParentByName(Transform _obj, string _par_name)
	{
		GameObject par_obj = _obj.parent?_obj.parent.gameObject:null;
		string par_name = _par_name.ToLower();
		while(par_obj != null && par_obj.name.ToLower() != par_name)
		{
			par_obj = par_obj.transform.parent?par_obj.transform.parent.gameObject:null;
		}
		return par_obj;
	}
	
	/// <summary>
	/// Matches the first ancestor whose lowercased name contains the lowercased fragment.
	/// </summary>
	static public GameObject GetParentByPartOfName(Transform _obj, string _par_name)
	{
		GameObject par_obj = _obj.parent?_obj.parent.gameObject:null;
		string par_name = _par_name.ToLower();
		while(par_obj != null && par_obj.name.ToLower().IndexOf(par_name) == -1)
		{
			par_obj = par_obj.transform.parent?par_obj.transform.parent.gameObject:null;
		}
		return par_obj;
	}
	
	/// <summary>
	/// World-space bounds of this object's own MeshRenderer only; children are not included.
	/// </summary>
	static public Vector3 GetSize(Transform _obj)
	{
		MeshRenderer mesh_r = (_obj.gameObject.GetComponent("MeshRenderer") as MeshRenderer);
	
		return mesh_r.bounds.size;
	}

	/// <summary>
	/// Each axis of the renderer's world bounds is multiplied by the matching localScale component.
	/// </summary>
	static public Vector3 GetSize(Transform _obj, Vector3 localScale)
	{
		MeshRenderer mesh_r = (_obj.gameObject.GetComponent("MeshRenderer") as MeshRenderer);
		
		Vector3 bounds = mesh_r.bounds.size;
		return new Vector3(localScale.x * bounds.x, localScale.y * bounds.y, localScale.z * bounds.z);
	}
	
	/// <summary>
	/// An object without a MeshRenderer yields an empty Bounds at the origin.
	/// </summary>
	static public Bounds GetBounds(Transform _obj)
	{
		MeshRenderer mesh_r = (_obj.gameObject.GetComponent("MeshRenderer") as MeshRenderer);
		if (mesh_r)
			return mesh_r.bounds;
		return new Bounds();
	}
	
	static public Vector3 GetOffset(Transform _obj)
	{
		Bounds bounds = GetBounds(_obj);
		// Half the bounds size minus the shift of the bounds center from the pivot; a mesh of size
		// (2,4,2) centered on its pivot gives (1,2,1).
		return bounds.size / 2 - (bounds.center - _obj.position);
	}
	
	/// <summary>
	/// Stops the Animation component on the object and every descendant; a null object is ignored.
	/// </summary>
	static public void StopAllTargetAnimation(GameObject obj)
	{
		if (obj == null)
		{
			return;
		}
		if (obj.animation != null)
		{
			obj.animation.Stop();
		}
		foreach (Transform child in obj.transform)
		{
			StopAllTargetAnimation(child.gameObject);
		}
	}
	
	static public float RotateObjectByDirection(Transform _obj, Vector3 _direction, float _angle_plus, float time = 0)
	{
		// Only the offset's direction matters; dividing by the sum of absolute components cancels
		// out in the z/modxz ratio below.
		Vector3 dir_obj_start = _direction - _obj.position;
		float mod_dir_start = Mathf.Abs(dir_obj_start.y) + Mathf.Abs(dir_obj_start.x) + Mathf.Abs(dir_obj_start.z);
		dir_obj_start.x = dir_obj_start.x / mod_dir_start;
		dir_obj_start.y = dir_obj_start.y / mod_dir_start;
		dir_obj_start.z = dir_obj_start.z / mod_dir_start;
		Vector3 dir = dir_obj_start;
		float modxz = Mathf.Pow(dir.x * dir.x + dir.z * dir.z, 0.5f);
		// Yaw comes from the XZ projection: an offset of (1,0,1) scales to (0.5,0,0.5), modxz is
		// about 0.707 and cos about 0.707, so angle is 45 degrees, negated when x is negative.
		float cos = dir.z / modxz;
		float angle = Mathf.Acos(cos) * 180.0f / (float) Math.PI;
		Vector3 euler_angles =  _obj.transform.localEulerAngles;
		euler_angles.y = _angle_plus + ((dir.x < 0)?-angle:angle);
		if (euler_angles.y < 0)
		{
			// Negative yaw is wrapped once into 0..360, so -45 becomes 315.
			euler_angles.y += 360;
		}
		if (Single.IsNaN(euler_angles.y))
		{
			// A target straight above, below or at the object makes the divisions 0/0, so a NaN
			// yaw falls back to 0.
			euler_angles.y = 0;
		}
		// With the default time of 0 the tween finishes at once; the returned value is the target
		// yaw, not the current one.
		HOTween.To(_obj.transform, time, new TweenParms().Prop("localEulerAngles", euler_angles));
		return euler_angles.y;
	}
	
	/// <summary>
	/// Same yaw computation as RotateObjectByDirection, written to localEulerAngles directly
	/// without a tween.
	/// </summary>
	static public float RotateObjectByDirectionInst(Transform _obj, Vector3 _direction, float _angle_plus)
	{
		Vector3 dir_obj_start = _direction - _obj.position;
		float mod_dir_start = Mathf.Abs(dir_obj_start.y) + Mathf.Abs(dir_obj_start.x) + Mathf.Abs(dir_obj_start.z);
		dir_obj_start.x = dir_obj_start.x / mod_dir_start;
		dir_obj_start.y = dir_obj_start.y / mod_dir_start;
		dir_obj_start.z = dir_obj_start.z / mod_dir_start;
		Vector3 dir = dir_obj_start;
		float modxz = Mathf.Pow(dir.x * dir.x + dir.z * dir.z, 0.5f);
		float cos = dir.z / modxz;
		float angle = Mathf.Acos(cos) * 180.0f / (float) Math.PI;
		Vector3 euler_angles =  _obj.transform.localEulerAngles;
		euler_angles.y = _angle_plus + ((dir.x < 0)?-angle:angle);
		if (euler_angles.y < 0)
		{
			euler_angles.y += 360;
		}
		if (Single.IsNaN(euler_angles.y))
		{
			euler_angles.y = 0;
		}
		_obj.transform.localEulerAngles = euler_angles;
		return euler_angles.y;
	}
	
	static public MouseObjInfo GetMouseObjectInfo()
	{
		MouseObjInfo info = new MouseObjInfo();
		
		RaycastHit hit;
		// Uses Camera.main; when nothing is hit, gameObj stays null and point stays zero.
		Ray ray = (Camera.main).ScreenPointToRay(Input.mousePosition);
		if (Physics.Raycast(ray, out hit))
		{
			info.point = hit.point;
			info.gameObj = hit.transform.gameObject;
		}
		
		return info;
	}
	
	static public MouseObjInfo GetMouseObjectInfo(Camera cam)
	{
		MouseObjInfo info = new MouseObjInfo();

		RaycastHit hit;
		Ray ray = cam.ScreenPointToRay(Input.mousePosition);
		if (Physics.Raycast(ray, out hit))
		{
			info.point = hit.point;
			info.gameObj = hit.transform.gameObject;
		}

		// A second pass collects every collider on the same ray; gameObjs is an empty array, not
		// null, when nothing is hit.
		ray = cam.ScreenPointToRay(Input.mousePosition);
		RaycastHit[] hits = Physics.RaycastAll(ray);
		info.gameObjs = new GameObject[hits.Length];
		if (hits.Length > 0)
		{
			for (int i = 0; i < hits.Length; i++)
			{
				info.gameObjs[i] = hits[i].transform.gameObject;
			}
		}

		return info;
	}
	
	/// <summary>
	/// Brightens red, green and blue by addv and keeps alpha; objects without a renderer are left
	/// unchanged.
	/// </summary>
	static public void HighlightObject(GameObject gmo, Color pColor, float addv)
	{
		if (gmo.transform.renderer != null)
		{
			Color info_color = pColor;
			info_color.r += addv;
			info_color.g += addv;
			info_color.b += addv;
			gmo.transform.renderer.material.color = info_color;
		}
	}
	
	static public GameObject ObjectBetweenPos(Vector3 pos1, Vector3 pos2)
	{
		Vector3 start_pos = pos1;
		Vector3 end_pos = pos2;
		RaycastHit hit;
		
  		if (Physics.Linecast(start_pos, end_pos, out hit))
  		{
  			// If the first blocker is the collider named SquadBS.COLLIDER_NAME1, a second linecast
  			// starts from that collider's position, and its hit, if any, is returned instead.
  			if (hit.collider.gameObject.name == SquadBS.COLLIDER_NAME1)
  			{
					if (!Physics.Linecast(hit.collider.transform.position, end_pos, out hit))
					{
						return null;
					}
  			}
  			return hit.collider.gameObject;
  		}
  		return null;
	}
	
	/// <summary>
	/// ray is the origin and direction the target point; shift is 5% of the distance between them.
	/// </summary>
	static public GameObject GetNeedHitObject(Vector3 ray, Vector3 direction, string name)
	{
		float shift = Vector3.Distance(ray, direction) * 0.05f;
		direction -= ray;
		
		GameObject[] arr = new GameObject[3];
		
		// Each ray uses twice the offset with z nudged by +shift, -shift or 0; for origin (0,0,0)
		// and target (10,0,0), shift is 0.5 and the rays point along (20,0,0.5), (20,0,-0.5) and
		// (20,0,0).
		arr[0] = GetHitObject(ray, direction + new Vector3(direction.x, direction.y, direction.z + shift), name);
		arr[1] = GetHitObject(ray, direction + new Vector3(direction.x, direction.y, direction.z - shift), name);
		arr[2] = GetHitObject(ray, direction + new Vector3(direction.x, direction.y, direction.z), name);
		
		GameObject res = null;
		float min_distance = -1;
		
		// Among the non-null results, the one whose transform is nearest the origin wins; -1 marks
		// that no candidate has been taken yet.
		for (int i = 0; i < arr.Length; i++)
		{
			if (arr[i] != null)
			{
				float distance = Vector3.Distance(ray, arr[i].transform.position);
				if (distance < min_distance || min_distance == -1)
				{
					min_distance = distance;
					res = arr[i];
				}
			}
		}
		
		return res;
	}
	
	static private GameObject GetHitObject(Vector3 pos, Vector3 direction, string name)
	{
		RaycastHit[] hits = Physics.RaycastAll(pos, direction);
		GameObject res = null;
		float min_distance = -1;
		if (hits.Length > 0)
		{
			for ( int i = 0; i < hits.Length; i++)
			{
				RaycastHit hit = hits[i];
				// A hit counts when the named object is the hit itself, a descendant, or a
				// case-insensitively named ancestor; the candidate nearest pos by transform
				// position is kept.
				GameObject go = GetChildByNameRecursively(hit.transform, name);
				if (go == null)
				{
					go = GetParentByName(hit.transform, name);
				}
				if (go != null)
				{
					if (Vector3.Distance(pos, go.transform.position) < min_distance || min_distance == -1)
					{
						res = go;
						min_distance = Vector3.Distance(pos, go.transform.position);
					}
				}
			}
		}
		return res;
	}
	
	static public Vector3 CopyVector(Vector3 _v)
	{
		return new Vector3(_v.x, _v.y, _v.z);
	}

	static public Color CopyColor(Color _c)
	{
		return new Color(_c.r, _c.g, _c.b, _c.a);
	}

	/// <summary>
	/// Object.Destroy takes effect at the end of the frame, so children can be destroyed while this
	/// loop still walks them.
	/// </summary>
	static public void RemoveAllChildren(GameObject gmo)
	{
		foreach (Transform child in gmo.transform)
		{
			UnityEngine.Object.Destroy(child.gameObject);
		}
	}
	
	static public void RemoveAllChildrenExcept(GameObject gmo, string[] names)
	{
		foreach (Transform child in gmo.transform)
		{
			bool is_ignore = false;
			for (int i = 0; i < names.Length; i++)
			{
				// Case-sensitive substring test: a child whose name contains any listed string is
				// kept.
				if (child.gameObject.name.IndexOf(names[i]) > -1)
				{
					is_ignore = true;
					break;
				}
			}
			if (!is_ignore)
			{
				UnityEngine.Object.Destroy(child.gameObject);
			}
		}
	}

	/// <summary>
	/// SetActiveRecursively changes the object and its whole subtree; null is ignored.
	/// </summary>
	static public void DeactivateObject(GameObject gmo)
	{
		if (gmo == null)
		{
			return;
		}
		gmo.SetActiveRecursively(false);
	}

	static public void ActivateObject(GameObject gmo)
	{
		if (gmo == null)
		{
			return;
		}
		gmo.SetActiveRecursively(true);
	}
	
	/// <summary>
	/// Listed children and their subtrees keep their current state; every other descendant is
	/// activated level by level.
	/// </summary>
	static public void ActivateObject(GameObject gmo, GameObject[] child_not_activate)
	{
		gmo.active = true;
		foreach (Transform child in gmo.transform)
		{
			bool is_not_activate = false;
			for ( int i = 0; i < child_not_activate.Length; i++)
			{
				if (child.gameObject == child_not_activate[i])
				{
					is_not_activate = true;
					break;
				}
			}
			if (!is_not_activate)
			{
				ActivateObject(child.gameObject, child_not_activate);
			}
		}
		gmo.active = true;
	}

	/// <summary>
	/// Children are relayered before the object itself, covering the whole subtree.
	/// </summary>
	static public void SetLayer(GameObject gmo, int layer)
	{
		foreach (Transform child in gmo.transform)
		{
			SetLayer(child.gameObject, layer);
		}
		gmo.layer = layer;
	}
	
	/// <summary>
	/// Every collider on the mouse ray is checked, not just the nearest, so an object behind
	/// another still counts.
	/// </summary>
	static public bool IsObjectUnderMouse(GameObject gmo, Camera camera)
	{
		MouseObjInfo mouse_info = GetMouseObjectInfo(camera);
		for (int i = 0; i < mouse_info.gameObjs.Length; i++)
		{
			if (mouse_info.gameObjs[i] == gmo)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Exact, case-sensitive name match against every object on the mouse ray.
	/// </summary>
	static public bool IsObjectUnderMouse(string name, Camera camera)
	{
		MouseObjInfo mouse_info = GetMouseObjectInfo(camera);
		for (int i = 0; i < mouse_info.gameObjs.Length; i++)
		{
			if (mouse_info.gameObjs[i].name == name)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Converts 0-255 channels to the 0-1 range: (255,128,0) gives (1, about 0.502, 0), with alpha
	/// passed through unchanged.
	/// </summary>
	static public Color GetColor(int r, int g, int b, float a)
	{
		return new Color((float)r / 255, (float)g / 255, (float)b / 255, a);
	}
	
	/// <summary>
	/// Every "%rep%" is replaced with val formatted in the current culture, so "Gain %rep% XP" with
	/// 50 becomes "Gain 50 XP"; text without the marker is returned as is.
	/// </summary>
	static public string GetLocalizedStringWithValue(string key, float val)
	{
		string locale = Localization.instance.Get(key);
		if (locale.IndexOf("%rep%") == -1)
		{
			return locale;
		}
		return locale.Replace("%rep%", val.ToString());
	}

	/// <summary>
	/// Each widget is set to alpha_start, activated, and tweened to its own RGB at alpha_finish;
	/// recursion reaches every descendant whether or not it has a widget.
	/// </summary>
	static public void TweenObjectAlpha(GameObject gmo, float time, float alpha_start, float alpha_finish)
	{
		UIWidget spr = gmo.GetComponent<UIWidget>();
		if (spr != null)
		{
			Color finish_color = spr.color;
			spr.alpha = alpha_start;
			
			spr.gameObject.active = true;
			TweenColor.Begin(spr.gameObject, time, new Color(finish_color.r, finish_color.g, finish_color.b, alpha_finish));
		}

		foreach (Transform child in gmo.transform)
		{
			TweenObjectAlpha(child.gameObject, time, alpha_start, alpha_finish);
		}
		
	}
}
