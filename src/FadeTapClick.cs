using UnityEngine;

public class FadeTapClick : MonoBehaviour {
	public void SetReceiver(GameObject gmo) {
		ButtonListener blistener = this.gameObject.GetComponent<ButtonListener>();
		if(blistener == null)
			return;
		
		blistener.receiver = gmo;
	}
}
