/*
 * Tells the level initiator when the level scene is ready: no level load is in progress and the
 * loaded scene is a level scene, whose name ends in "_level_<number>".
 */
using UnityEngine;

public class LoadLevelScript : MonoBehaviour {
	
	public static bool isReady {
		get {
			if(Application.isLoadingLevel) return false;
			
			string name = Application.loadedLevelName;
			if(string.IsNullOrEmpty(name)) return false;
			
			string[] parts = name.Split('_');
			int number;
			return parts.Length > 2 && parts[1] == "level" && int.TryParse(parts[2], out number);
		}
	}
}
