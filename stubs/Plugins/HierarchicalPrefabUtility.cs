// Stand-in for the nested-prefab package's HierarchicalPrefabUtility: a plain
// Object.Instantiate of the prefab.
using UnityEngine;

public static class HierarchicalPrefabUtility
{
	public static GameObject Instantiate(GameObject prefab, Vector3 position, Quaternion rotation)
	{
		return (GameObject)Object.Instantiate(prefab, position, rotation);
	}
}
