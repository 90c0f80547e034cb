/*
 * Points this object's ButtonListener at a new receiver when a listener is present.
 */
using UnityEngine;

public class FadeTapClick : MonoBehaviour {
	public void SetReceiver(GameObject gmo) {
		ButtonListener listener = this.gameObject.GetComponent<ButtonListener>();
		if(listener == null)
			return;
		
		listener.receiver = gmo;
	}
}
