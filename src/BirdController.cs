/*
 * Spawns flying birds: three at start, then one more each time the timer fires and the frame-rate
 * check passes. Each bird is a random prefab at a random uniform scale. It is placed under a
 * MoveObjectByTrajectory obtained from btm and turned to face along the path from start point to
 * finish point. When the move ends, the mover object is destroyed, and the bird with it.
 */
using UnityEngine;

public class BirdController : MonoBehaviour
{

	public GameObject[] birdPrefabs;
	public int min_seconds_bird_fly;
	public int max_seconds_bird_fly;
	public int min_time_delay;
	public int max_time_delay;	
	public float min_scale = .4f;
	public float max_scale = .9f;
	public BirdTrajectoryMaker btm;
	private int count;
	public bool allowCant = true;
	public int min_cant_num = 5;
	public int max_cant_num = 13;
	private Timer timer;

	void Start ()
	{	
		timer = gameObject.AddComponent<Timer> ();
		// The delay is min_time_delay plus a random fraction of max_time_delay, so 2 and 5 give a
		// wait of 2 to 7 seconds.
		timer.Add (new Timer.OnTimer (OnTimer), min_time_delay + Random.value * max_time_delay);
		StartFly ();
		StartFly ();
		StartFly ();		
	}

	void OnTimer ()
	{
		// Spawning and re-arming happen only when GetFPS reports above 20 or returns -1.
		if (FPSCounter.GetFPS () > 20 || FPSCounter.GetFPS () == -1) {
			StartFly ();
			if (allowCant && Random.value * 100 < 30)
				StartCant ();		
	
			timer.Change (new Timer.OnTimer (OnTimer), min_time_delay + Random.value * max_time_delay);
		
		}
	}
	void StartCant ()
	{
	}
	void StartFly ()
	{
		int rnd = Random.Range (0, birdPrefabs.Length);

		GameObject bird = (GameObject)Instantiate (birdPrefabs [rnd]);

		float scale = Random.Range (min_scale, max_scale);
		bird.transform.localScale = new Vector3 (scale, scale, scale);
		bird.transform.parent = btm == null ? transform : btm.transform;
		bird.transform.localPosition = new Vector3 ();
		// The vector carries the min scale, max scale and chosen scale, so ResizePlumage can size
		// the feathers to match the bird.
		bird.SendMessage ("ResizePlumage", new Vector3 (min_scale, max_scale, scale));
		bird.transform.rotation = transform.rotation;
		
		// Reparenting the bird under the mover means destroying the mover in the callback also
		// removes the bird.
		MoveObjectByTrajectory mobt = btm.GetMOBT ();
		bird.transform.parent = mobt.transform;
		mobt.name += "" + count;
		count++;
		mobt.target = bird.transform;
		Util.RotateObjectByDirection (bird.transform, mobt.trajectory.GetFinishPoint ().transform.position - mobt.trajectory.GetStartPoint ().transform.position, 180f, 0f);
		
		mobt.time = min_seconds_bird_fly + Random.value * max_seconds_bird_fly;
		mobt.slerp = false;
		mobt.callBack = () => {
			DestroyObject (mobt.gameObject);
			Destroy (mobt.gameObject);
		};
		mobt.StartMove ();
	}
}
