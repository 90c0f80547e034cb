using UnityEngine;

public class DoNotDestroyOnLoad : MonoBehaviour {
	void Awake () {
		Debug.Log("Type = " + GetType());
		Object[] instances = FindObjectsOfType(GetType());
		
		if(instances.Length > 1) {
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad(this);
	}
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
