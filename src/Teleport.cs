/*
 * Moves any collider whose object name starts with "pl_" to a target point whose position and
 * rotation are cached at Start.
 */
using UnityEngine;

public class Teleport : MonoBehaviour {

    public Transform TeleportPoint;

    Vector3 tPos;

    Quaternion tRot;

    void Start()
    {
        tPos = TeleportPoint.position;
        tRot = TeleportPoint.rotation;
    }
    void OnTriggerEnter(Collider c)
    {
        Debug.Log("trigger  ");
        if (c.transform.name.StartsWith("pl_"))
        {
            Replace(c.transform,tPos, tRot);
       }
    }
    void Update()
    {
      
    }
    /// <summary>
    /// Only the position is assigned here.
    /// </summary>
    void Replace(Transform t, Vector3 pos, Quaternion rotation)
    {
        t.position=pos;
       
    }
}
