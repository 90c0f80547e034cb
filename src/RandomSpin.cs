/*
 * Gives the Rigidbody a random spin at start and lets callers stop and restore it. Each axis draws
 * a magnitude between minAngularVelocity and maxAngularVelocity and flips its sign with even odds;
 * for example, a range of 1 to 3 could give (-2.1, 1.4, -2.9). Pause zeroes the angular velocity
 * and Resume reapplies the stored vector.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class RandomSpin : MonoBehaviour
{

	[HideInInspector]
	public
	float minAngularVelocity;

	[HideInInspector]
	public
	float maxAngularVelocity;
    
    private Vector3 randomAngularVelocity;

    // Use this for initialization
    void Start()
    {
        randomAngularVelocity.x = Random.Range(minAngularVelocity, maxAngularVelocity);
        randomAngularVelocity.y = Random.Range(minAngularVelocity, maxAngularVelocity);
        randomAngularVelocity.z = Random.Range(minAngularVelocity, maxAngularVelocity);

        if (Random.value < 0.5f) randomAngularVelocity.x *= -1;
        if (Random.value < 0.5f) randomAngularVelocity.y *= -1;
        if (Random.value < 0.5f) randomAngularVelocity.z *= -1;

        rigidbody.angularVelocity = randomAngularVelocity;
    }
	
	

    public void Pause()
    {
        rigidbody.angularVelocity = Vector3.zero;
    }

    public void Resume()
    {
        rigidbody.angularVelocity = randomAngularVelocity;
    }
}
