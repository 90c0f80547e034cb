/*
 * After an optional delay during which the light stays off, fades the required light from its
 * starting intensity toward finalIntensity over duration seconds. After the fade, autodestruct
 * removes the object.
 */
using UnityEngine;

[RequireComponent(typeof(Light))]
public class CFX_LightIntensityFade : MonoBehaviour
{
	public float delay;
	public float finalIntensity;

	private float baseIntensity;

	public bool  autodestruct;
	public float duration = 1.0f;
	private float lifetime;

	private void Start()
	{
		baseIntensity = light.intensity;
		if (delay > 0.0f)
			light.enabled = false;
	}
	
	private void Update()
	{
		if (delay > 0.0f)
		{
			delay -= Time.deltaTime;
			if (delay <= 0.0f)
				light.enabled = true;
			return;
		}
		
		// lifetime grows after the lerp, so the first frame uses the base intensity. For example,
		// a duration of 1 at 0.25 s per frame gives t values of 0, .25, .5 and .75, then stops.
		if (lifetime / duration < 1)
		{
			light.intensity = Mathf.Lerp(baseIntensity, finalIntensity, lifetime / duration);
			lifetime += Time.deltaTime;
		}
		else if (autodestruct)
			Destroy(gameObject);
	}
}
