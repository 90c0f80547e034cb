/*
 * Moves one cloud sprite rightward at a random speed and removes it past a set distance or on any
 * collision.
 */
using UnityEngine;

public class CloudBS : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		speed = (1 + Random.value) * 10;
		// speed lies in [10, 20), so speed % 4 picks the sprite: 13.7 gives 1.7, truncated to 1,
		// which selects cloud_2.
		int cloudIndex = (int) (speed%4);
		UISprite uispr = gameObject.GetComponent<UISprite>();
		switch (cloudIndex)
		{
			case 0:
			uispr.spriteName = "cloud_1";
			break;
			case 1:
			uispr.spriteName = "cloud_2";
			break;
			case 2:
			uispr.spriteName = "cloud_3";
			break;
			case 3:
			uispr.spriteName = "cloud_4";
			break;
		}
		// Faster clouds are pushed further along z.
		this.transform.localPosition += new Vector3(0, 0, speed * 5);

		transform.localScale = new Vector3(uispr.sprite.outer.width, uispr.sprite.outer.height, 1);
	}

	void SetDeathDistance(float distance)
	{
		// Called through SendMessage by the generator; without that call the 1800 default holds.
		deathDist = distance;
	}
	
	// Update is called once per frame
	void Update () {
		
		transform.localPosition += new Vector3(Time.deltaTime * speed, 0, 0);
		if(transform.localPosition.x >= deathDist)
			Destroy(gameObject);
	}

	private void OnCollisionEnter(Collision c)
	{
		Destroy(gameObject);
	}

	private float speed;
	private float deathDist = 1800f;
}
