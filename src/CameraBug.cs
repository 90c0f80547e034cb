/*
 * At start, sets the depth of the camera named "Camera" twice, ending at 21.
 */
using UnityEngine;

public class CameraBug : MonoBehaviour {

	void Start ()
	{
		Util.GetCamByName("Camera").camera.depth = 12;
		Util.GetCamByName("Camera").camera.depth = 21;
	}


}
