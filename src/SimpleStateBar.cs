/*
 * Tweens the bar's x scale to max_scale times a fraction over 0.2 seconds; 0.5 with max_scale 100
 * targets 50.
 */
using UnityEngine;

public class SimpleStateBar : MonoBehaviour {
	
	public float max_scale;
	
	public GameObject	rigth_edge;
	
	public void UpdateBar(float _percent)
	{
		TweenScale.Begin(this.gameObject, 0.2f, new Vector3(max_scale * _percent, transform.localScale.y, transform.localScale.z));
		rigth_edge.active = max_scale * _percent > max_scale - 1;
		
	}
	
}
