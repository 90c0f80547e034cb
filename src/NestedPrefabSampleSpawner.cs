/*
 * Each time the left mouse button is released, spawns prefabToSpawn at this object's position and
 * rotation through HierarchicalPrefabUtility.
 */
using UnityEngine;




[AddComponentMenu("NestedPrefabSample/NestedPrefabSampleSpawner")]
public class NestedPrefabSampleSpawner : MonoBehaviour {

    public GameObject prefabToSpawn;

	// Update is called once per frame
	void Update () {            
        if (Input.GetMouseButtonUp(0)) {
            HierarchicalPrefabUtility.Instantiate(prefabToSpawn, this.transform.position, this.transform.rotation);
        }
	
	}
}
