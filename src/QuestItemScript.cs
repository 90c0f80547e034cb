/*
 * One quest entry: Start labels it with the localized name for its id, and a click plays a sound,
 * stores the id on the quest window and then opens that window.
 */
using UnityEngine;

public class QuestItemScript : MonoBehaviour 
{
	public enum QUEST_STATE
	{
		COMPLETED=0,
		OPENED,
		LOCKED
	}

	public int id;
	public QuestsData.QUEST_TYPE Type;
	public QUEST_STATE State;

	// Use this for initialization
	void Start () 
	{
		transform.FindChild("Quest_TF").GetComponent<UILabel>().text = Localization.instance.Get("#quest_name_"+id);
	}
	
	void ButtonClick(GameObject button)
	{
		SoundManager.Play(SoundManager.PRESS_BUTTON);
		QuestsManager.instance.questWindow.quest_id = id;
		WindowManager.ShowWindow("QuestWindow");
	}
}
