/*
 * Fades a skill message label in at the position from SkillTextManager.GetPos, then after 1.5
 * seconds fades it out while moving it to local y 5.
 */
using System.Collections;
using UnityEngine;


public class SkillText: MonoBehaviour
{
	UILabel label;
	
	public bool isShown = false;
	
	void Start(){
		gameObject.active = false;
		label = gameObject.GetComponent<UILabel>( );
	}
	
	public void Show( )
	{
		isShown = true;
		label.alpha = 0f;
		gameObject.active = true;
		Color col = label.color;
		col.a = 1f;
		Vector3 curPos = SkillTextManager.GetPos( );
		gameObject.transform.localPosition = curPos;
		TweenColor.Begin( gameObject, 0.5f, col );
		// The 1.5-second wait starts together with the 0.5-second fade-in, so the text stays fully
		// visible for about one second.
		StartCoroutine( "AfterShow", 1.5f );
	}
	
	IEnumerator AfterShow( float time )
	{
		yield return new WaitForSeconds( time );
		Hide( );
	}
	
	public void Upper( ) 
	{
	}
	
	public void Hide( )
	{
		isShown = false;
		Color col = label.color;
		col.a = 0f;
		Vector3 curPos = transform.localPosition;
		curPos.y = 5;
		
		TweenColor.Begin( gameObject, 1.0f, col );
		TweenPosition.Begin( gameObject, 1.0f, curPos ); 
	}
	
}
