/*
 * Handles a tap on a flying bird. The first tap while neither paused nor stopped counts a hit,
 * plays a sound, and spawns a reward that rises 20 units over time seconds while its NGUI widgets
 * fade out. The bird is hidden at once and its plumage shown. When the rise finishes, the reward
 * and the bird's parent mover are destroyed.
 */
using UnityEngine;
using Holoville.HOTween;

public class BirdTap : MonoBehaviour
{

	public GameObject plumage;
	public bool hitted;
	public bool destroyed;

	public GameObject prefabReward;
	public int crystall_count = 1;
	public float time = 2;

	public void ResizePlumage (Vector3 scales)
	{
		if (plumage != null) {
			ParticleAnimator pa = plumage.transform.Find ("feather").gameObject.GetComponent<ParticleAnimator> ();
			float range = scales.y - scales.x;
			// Maps the bird's scale into 0..1 across the min..max range, then sets sizeGrow
			// linearly from -0.2 to 1.0. For example, a range of .4 to .9 with scale .65 gives 0.5
			// and a sizeGrow of 0.4.
			float fraction = (scales.z - scales.x) / range;
			float w = 1.4f - .2f;
			pa.sizeGrow = -.2f + w * fraction;
			Util.DeactivateObject (plumage);
		}
	}

	void Update ()
	{
		if (MouseClickInfo.IsDownObject (gameObject)) {
			_OnMouseUp ();
		}
	}

	private void _OnMouseUp ()
	{
		if (PauseBS.Pause || LevelTimer.Stopped ())
			return;
		// hitted makes later taps on the same bird do nothing.
		if (hitted)
			return;
		hitted = true;
		GameObject reward = (GameObject)Instantiate (prefabReward);

		reward.transform.position = transform.position;
		reward.transform.localEulerAngles = Camera.main.transform.localEulerAngles;
		CurrentLevelData.current.birds_hited++;
		Vector3 finalPos = new Vector3 (0, 20, 0) + reward.transform.position;
		SoundManager.Play (SoundManager.ITEM_PURCHASE, 0, false, .3f);
		// destroyed makes the completion cleanup run only once. Destroying the parent removes the
		// trajectory mover along with the bird.
		HOTween.To (reward.transform, time, new TweenParms ().Prop ("position", finalPos).OnComplete (() => {
			if (destroyed)
				return;
			destroyed = true;
			if (reward != null) {
				Destroy (reward);
			}
			if (gameObject != null && transform != null && transform.parent != null && transform.parent.gameObject != null) {
				Destroy (transform.parent.gameObject);
			}
		}));
		TweenObj (reward, time);
		Util.DeactivateObject (gameObject);
		Util.ActivateObject (plumage);
	}

	void TweenObj (GameObject gmo, float time)
	{
		foreach (Transform child in gmo.transform) {
			child.gameObject.active = true;
			UIWidget widget = child.GetComponent<UIWidget> ();
			if (widget != null)
				TweenColor.Begin (widget.gameObject, time, new Color (1, 1, 1, 0));
		}
	}
}
