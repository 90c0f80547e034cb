/*
 * Records, for its object and every descendant, which components from a fixed list of type names
 * each one has, so ResetScript can re-add them by name. Start fills this instance's record first.
 * It then descends the hierarchy, adding and filling a SaverScript on each object that lacks one.
 */
using UnityEngine;

public class SaverScript : MonoBehaviour {
    /// <summary>
    /// Recorded names are packed from slot 0 in _types order; unused slots stay null, and
    /// ResetScript skips those.
    /// </summary>
    public  string[] types = new string[10];


    string[] _types = new string[] {"UIAnchor",
                                    "UISprite",
                                    "UISlicedSprite",
                                    "UILabel",
                                    "UIImageButton",
                                    "UIButton",
                                    "UIButtonColor",
                                    "UIButtonKeys",
                                    "UIButtonMessage",
                                    "UIButtonOffset",
                                    "UIButtonScale",
                                    "UIButtonSound",
                                    "UICamera",
                                    "UIFont",
                                    "UIAtlas",
                                    "UIPanel",
                                    "UIWidget",                                    
                                    "UIRoot",
                                    "UITable",
                                    "UITextList",
                                    "AudioListener",
                                    "Camera"
    };

	void Start () 
    {
        SetType(gameObject, this);
        Recursively(gameObject);
	}

    private void Recursively(GameObject gmo) 
    {   
        SetScript(gmo);
        foreach (Transform child in gmo.transform) {
            Recursively(child.gameObject);
        }
     }

    private void SetScript(GameObject gmo) 
    {
        // An object that already has a SaverScript keeps its existing record, but its children are
        // still visited.
        if (gmo.GetComponent<SaverScript>() == null) 
        {
            SaverScript ss = gmo.AddComponent<SaverScript>();
            SetType(gmo, ss);
        }   
    }

    private void SetType(GameObject gmo, SaverScript ss) 
    {
        int counter = 0;
        for (int i = 0; i < _types.Length; i++) 
        {
            // The counter advances only on a match; for example, an object with UISprite and
            // UIButton records them in slots 0 and 1.
            if (gmo.GetComponent(_types[i]) != null) 
            {
                ss.types[counter] = _types[i];
                counter++;
            }
        }
    }
}
