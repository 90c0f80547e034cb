/*
 * Pulses the object at random intervals. Each time the current delay has passed since the last
 * pulse, a new delay of 2 to 7 seconds is drawn. HOTween then grows localScale by 0.06 per axis
 * over 0.3 s and tweens it back to the scale captured beforehand.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class Pulse : MonoBehaviour {	
    private float _timer;
    private float current_delay = 3f;

    void Update()
    {
        if (Time.time - _timer > current_delay)
        {	
			_timer = Time.time;
			current_delay = 2f + (Random.value*5f);
			
			Vector3 scale = transform.localScale;
            HOTween
				.To(transform  , 
					0.3f, 
					new TweenParms()
						.Prop("localScale", scale + new Vector3(0.06f, 0.06f, 0.06f))
						.Ease(EaseType.EaseInBack)
						.OnComplete(delegate() {
							HOTween.To(transform  , 
									   0.3f, 
										new TweenParms().Prop("localScale", scale).Ease(EaseType.EaseOutBack));
						})
					);
		}		
    }
}
