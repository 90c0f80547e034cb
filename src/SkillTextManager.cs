/*
 * Static helpers that place skill messages; GetPos returns local (0, -30, 0) on every call.
 */
using UnityEngine;

public class SkillTextManager : MonoBehaviour
{
	public static float distanceY = 5;
	public static SkillTextManager instance;
	
	public SkillText[] skills = new SkillText[3];
	
	/// <summary>
	/// distanceY is declared above, so it is set first and the rows are y 0, -5 and -10.
	/// </summary>
	static Vector3[] pos = new Vector3[]{ 
			new Vector3(0f, 5f - distanceY, 0f),
			new Vector3(0f, 5f - distanceY * 2f, 0f),
			new Vector3(0f, 5f - distanceY * 3f, 0f)
		};
	
	public static int curr_index = 0;
	
	void Start(){
		instance = this;
	} 
	
	public static void ShowAnother( )
	{
		curr_index ++;
	}
	
	public static void HideAnother( )
	{
	}
	
	public static Vector3 GetPos( ) {
		return new Vector3( 0f, -30f, 0f ) ;
	}
}
