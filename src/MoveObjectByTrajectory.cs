/*
 * Moves target along the trajectory's points one segment at a time. Each segment gets a share of
 * time in proportion to its length over the full path length. StartMove sets up the first segment.
 * Update then advances move_factor each frame and, when a segment ends, either moves on to the
 * next point, restarts from the start when loop is set, or calls callBack.
 */
using UnityEngine;


public class MoveObjectByTrajectory : MonoBehaviour
{
	public Transform look_at_object;
	public Transform target;
	public float time = 5f;
	private float speed = 10f;
	
	public Trajectory trajectory;
	public bool loop = false;
	public bool start_on_play = false;
	
	public bool slerp = true;
	public OnComplete callBack;
	
	public delegate void OnComplete();

	private float move_factor = 0.0f;
	private float _start_time = 0.0f;
	
	private Transform endPoint;
	private Transform startPoint;
	private bool started = false;
	private int current_count = 0;
	private float distance = 0f;
	private float current_time = 0f;
	
	public void StartMove()
	{
		started = true;
		
		trajectory.GoToNextPoint();
		if(trajectory.Current()==null)
		{
			return;
		}
		
		endPoint = trajectory.Current().transform;
		startPoint = trajectory.GetPrevPoint().transform;
		
		distance = trajectory.GetFullDistance();
		
		_start_time = 0.0f; 		
		move_factor = 0.0f;
		current_count = 0;
		// This is the segment's share of time. For example, time 5, a segment of length 2 and a
		// full distance of 10 give 1 second.
		current_time = time * Vector3.Distance(startPoint.position, endPoint.position) / distance;
		target.transform.position = startPoint.transform.position;
	}
	
	// Use this for initialization
	void Start () {
		if(start_on_play)
			StartMove();
	}
	
	// Update is called once per frame
	void Update () {
	
		if(!started)
			return;					
						
		// The segment is finished, so the trajectory advances, and a null current point means the
		// end of the path.
		if(move_factor >= 1.0f)
		{
			started = false;
			
			trajectory.GoToNextPoint();
			
			if(trajectory.Current()==null)
			{
				started = false;
				if(loop)
				{
					// Init puts the cursor back on the start point; StartMove plays the first
					// segment again.
					trajectory.Init();
					StartMove();
					return;
				}
				
				if(callBack!=null)
				{
					callBack();
				}
				
				return;
			}
			
			endPoint = trajectory.Current().transform;
			startPoint = trajectory.GetPrevPoint().transform;
			
			current_time = time * Vector3.Distance(startPoint.position, endPoint.position) / distance;
			current_count++;
			_start_time = 0.0f; 
			move_factor = 0.0f; 
			started = true;					
		}
		
		// Since t = current_time * deltaTime, speed works out to 1 / current_time, so move_factor
		// is the elapsed seconds over the segment time. For example, 0.5 s into a 1 s segment
		// gives 0.5.
		float fps = 1f / Time.deltaTime;
		float t = current_time / fps;		
		speed = Time.deltaTime / t;
		
		_start_time = _start_time + Time.deltaTime;
		move_factor =_start_time * speed;
		
		Vector3 target_position = slerp ? Vector3.Slerp(startPoint.position, endPoint.position, move_factor)
			: Vector3.Lerp(startPoint.position, endPoint.position, move_factor);
		
		// A frame whose interpolated position came out NaN or infinite is skipped, leaving target
		// where it was.
		if(double.IsNaN(target_position.x) || double.IsNaN(target_position.y) || double.IsNaN(target_position.z)
			|| double.IsInfinity(target_position.x) || double.IsInfinity(target_position.y) || double.IsInfinity(target_position.z))
		{
			return;
		}
		
		if(target)
		{
			target.position = target_position;
		}
		
		if(look_at_object!=null && target!=null)
		{
			target.LookAt(look_at_object.position);
		}	
	}
	
	
	
}
