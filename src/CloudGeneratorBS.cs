/*
 * Spawns cloud prefabs as children at random heights every sendTime seconds and passes each one
 * its removal distance.
 */
using UnityEngine;

public class CloudGeneratorBS : MonoBehaviour
{
    public GameObject cloudPref;
    public float sendTime;
    public float maxYOffset;
    public float maxLifeDistance;

    private float timer;

    // Use this for initialization
    void Start()
    {
        // The generator starts inactive, so no clouds appear until something activates it.
        gameObject.SetActiveRecursively(false);
    }

    void SendCloud()
    {
        GameObject cloud = Instantiate(cloudPref, transform.position, transform.rotation) as GameObject;
        cloud.transform.parent = transform;
        // The offset falls in [-maxYOffset, maxYOffset).
        cloud.transform.localPosition += new Vector3(0, 2 * maxYOffset * (Random.value - 0.5f), 0);
        cloud.SendMessage("SetDeathDistance",maxLifeDistance);
        timer = Time.time + sendTime;
    }

    void Update()
    {
        // timer starts at 0, so the first cloud appears on the first active frame.
        if (Time.time > timer)
        {
            SendCloud();
        }
    }
}
