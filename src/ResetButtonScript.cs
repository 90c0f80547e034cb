using UnityEngine;

public class ResetButtonScript : MonoBehaviour {

	void Start( )
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	void OnClick()
	{				
		UserDataStorage.ResetUser();
	}
}
