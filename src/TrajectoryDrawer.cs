/*
 * While the object is selected in the editor, rebuilds the trajectory and marks sample points of
 * TrajectoryInterpolation.ErmitInterpolation with short red debug lines.
 */
using UnityEngine	;

  
public class TrajectoryDrawer : MonoBehaviour
{
    public Trajectory trajectory;
    public int count;
    public bool draw = true;
    public float step = 0.001f;

    void OnDrawGizmosSelected () {
        
        if ( draw )
        {
            trajectory.Init();
            TrajectoryInterpolation.InitData( trajectory );
            // count increases by one on each gizmo redraw.
            count++;
            Gizmos.matrix = transform.localToWorldMatrix;
            // A step of 0.005 from 0 up to 1 gives about 201 samples. Float rounding can drop the
            // sample at 1.
            float dlt = 0.005f;
            float cur = 0.0f;
            while ( cur <= 1.00f )
            {
                Vector3 pnt = TrajectoryInterpolation.ErmitInterpolation( cur );
                Debug.DrawLine( pnt , pnt + new Vector3( 0.1f, 0.1f, 0.1f), Color.red );
                cur += dlt;
            }
        }

    }

    /// <summary>
    /// Marks Slerp samples between two points' positions. Slerp treats them as vectors from the
    /// origin, so the marks follow an arc, not a straight line. The default step of 0.001 gives
    /// about 1001 samples.
    /// </summary>
    void DrawLine( TrajectoryPoint pt1, TrajectoryPoint pt2 ) 
    {
        float curDst = 0.0f;
        Gizmos.color = Color.red;
        while ( curDst <= 1.0f )
        {
            Vector3 lastPos = Vector3.Slerp( pt1.transform.position, pt2.transform.position, curDst );
            
            Debug.DrawLine( lastPos , lastPos + new Vector3( 0.1f, 0.1f, 0.1f), Color.red );
            curDst += step;
        }
    }
   


}
