/*
 * At start, walks its object and every descendant. For each one that carries a SaverScript, it
 * adds back every component type whose name was recorded there, skipping null slots.
 */
using UnityEngine;

public class ResetScript : MonoBehaviour {
    void Start () 
    {
        Rec(gameObject);
    }

    private void Rec(GameObject gmo) 
    {   
        SetScripts(gmo);
        foreach (Transform child in gmo.transform) 
        {
            Rec(child.gameObject);
        }
     }

    private void SetScripts(GameObject gmo) 
    {
        SaverScript ss = gmo.GetComponent<SaverScript>();
        if (ss != null) 
        {
            for(int i = 0; i < ss.types.Length; i++) 
            {
                if (ss.types[i] != null)
                    gmo.AddComponent(ss.types[i]);    
            } 
        }    
    }   
}
