using UnityEngine;

/// <summary>
/// Button component whose OnClick message handler takes no action.
/// </summary>
public class DevButtonClick : MonoBehaviour {
	void OnClick() {

	}
}
