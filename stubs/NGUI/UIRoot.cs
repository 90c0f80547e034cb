// Stand-in for NGUI 2.x UIRoot: only its static Broadcast, which sends a message to every
// active object of the scene, quietly (a missing receiver is no error).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	// Calls funcName() on every script of every active object.
	public static void Broadcast (string funcName)
	{
		Send(funcName, false, null);
	}

	// Calls funcName(param) (or funcName()) on every script of every active object.
	public static void Broadcast (string funcName, object param)
	{
		Send(funcName, true, param);
	}

	static void Send (string funcName, bool hasParam, object param)
	{
		// The receivers are gathered first, so receivers that add or remove objects change nothing.
		List<MonoBehaviour> receivers = new List<MonoBehaviour>();
		foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(Transform)))
		{
			Transform t = o as Transform;
			if (t != null && t.parent == null) Collect(t, receivers);
		}
		foreach (MonoBehaviour mb in receivers)
		{
			if (mb == null) continue;
			MethodInfo m = FindMethod(mb.GetType(), funcName, hasParam, param);
			if (m == null) continue;
			try
			{
				m.Invoke(mb, m.GetParameters().Length == 1 ? new object[] { param } : null);
			}
			catch (TargetInvocationException e)
			{
				Engine.LogException(e.InnerException ?? e);
			}
		}
	}

	// The scripts of t's object and of its active children, depth first.
	static void Collect (Transform t, List<MonoBehaviour> list)
	{
		if (!t.gameObject.active) return;
		foreach (Component c in t.gameObject.GetComponents<Component>())
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null) list.Add(mb);
		}
		for (int i = 0; i < t.childCount; ++i) Collect(t.GetChild(i), list);
	}

	// A method of that name (any access, here or in a base class) taking param, or nothing.
	static MethodInfo FindMethod (Type type, string name, bool hasParam, object param)
	{
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		MethodInfo noArgs = null;
		for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
		{
			foreach (MethodInfo m in t.GetMethods(flags))
			{
				if (m.Name != name) continue;
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0)
				{
					if (noArgs == null) noArgs = m;
				}
				else if (ps.Length == 1 && hasParam)
				{
					Type pt = ps[0].ParameterType;
					if (param == null ? !pt.IsValueType : pt.IsInstanceOfType(param)) return m;
				}
			}
		}
		return noArgs;
	}
}
