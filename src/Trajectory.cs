/*
 * Builds a path from this object's child TrajectoryPoint components, which link to each other
 * through next and prev, and keeps a cursor on one point. Start and Init collect the children,
 * walk from the start point along next links summing straight segment lengths into distance, and
 * then put the cursor back on the start point. The navigation methods move or peek the cursor.
 * Start and finish are found by scanning points for the first point that reports itself as such.
 */
using UnityEngine;
using System.Collections;

public class Trajectory : MonoBehaviour {

    public System.Collections.ArrayList points = new System.Collections.ArrayList();
    private TrajectoryPoint currentPoint;
    private float distance;

    void Start ()
    {
        //GetAllPoints
        foreach (Transform child in transform) {
                 points.Add( child.gameObject.GetComponent<TrajectoryPoint>() );
            }
        
        currentPoint = GetStartPoint();
        distance = 0.0f;
        // The first step moves to the second point, so each pass adds the segment back to its prev
        // point. For A(0,0,0), B(3,4,0), C(3,4,12), the sum is 5 + 12 = 17.
        GoToNextPoint();
        // Ends once a point with no next is passed. With no start point the cursor stays null, and
        // distance stays 0.
        while ( currentPoint != null )
        {
            distance += Vector3.Distance( currentPoint.transform.position, currentPoint.prev.transform.position );
            GoToNextPoint();
        }
        currentPoint = GetStartPoint();
      
    }

    /// <summary>
    /// Init repeats Start's steps. points is appended to, not cleared, so repeated calls list the
    /// children again. The distance still comes out the same because it follows the links.
    /// </summary>
    public void Init() 

    {
        //GetAllPoints
        foreach ( Transform child in this.transform ) {
            points.Add( child.gameObject.GetComponent<TrajectoryPoint>() );
        }
        
        currentPoint = GetStartPoint();
        distance = 0.0f;
        GoToNextPoint();
        while ( currentPoint != null )
        {
            distance += Vector3.Distance( currentPoint.transform.position, currentPoint.prev.transform.position );
            GoToNextPoint();
        }
        currentPoint = GetStartPoint();
      
    }

    public float GetFullDistance()  
    {
        return distance;
    }

    public TrajectoryPoint Current()  //Return current Point
    {
        return currentPoint;
    }


    /// <summary>
    /// Returns null past the last point, and later calls keep returning null.
    /// </summary>
    public TrajectoryPoint GoToNextPoint()  //GoToNextPoint
    {
        if ( currentPoint != null )
        {
            currentPoint = currentPoint.next;
        }


        return currentPoint;
    }

    public TrajectoryPoint GoToPrevPoint()  //GoToPrevPpint
    {
        if ( currentPoint != null )
        {
            currentPoint = currentPoint.prev;
        }
        return currentPoint;
    }

    /// <summary>
    /// Reads the next point without moving the cursor.
    /// </summary>
    public TrajectoryPoint GetNextPoint()  //GetNextPoint without going 
    {
        if ( currentPoint != null )
        {
            return currentPoint.next;
        }
        return null;
    }

    /// <summary>
    /// Needs a non-null current point, since currentPoint is dereferenced directly.
    /// </summary>
    public TrajectoryPoint GetPrevPoint() 
    {
        return currentPoint.prev;
    }

    /// <summary>
    /// Returns the first matching point in child order, or null if there is none.
    /// </summary>
    public TrajectoryPoint GetStartPoint()  //Getting strat point
    {
        foreach (TrajectoryPoint point in points) {
            if (point.IsStartPoint()) {
                return point;
            }
        }
        return null;
    }

    public TrajectoryPoint GetFinishPoint()  //Get finish point
    {
        foreach (TrajectoryPoint point in points) {
            if (point.IsFinishPoint()) {
                return point;
            }
        }
        return null;
    }
}
