/*
 * Builds the quest list. Start registers this as the shared instance and fills the panel with one
 * QuestItemScript per user quest, then lays them out as a single centered column.
 */
using UnityEngine;

public class QuestsManager : MonoBehaviour
{	
	public GameObject questItemPref;
	public static QuestsManager instance;
	
	public QuestWindowScript _questWindow;
	/// <summary>
	/// Looked up from WindowManager on first use and cached.
	/// </summary>
	public QuestWindowScript questWindow
	{
		get { 
			if (_questWindow == null)
				_questWindow = WindowManager.GetWindow("QuestWindow") as QuestWindowScript;
			return _questWindow;
		}
	}
	
	// Use this for initialization
	void Start () 
	{
		instance = this;
		
		InitQuestPanel();
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	public void InitQuestPanel()
	{
		// The panel stays inactive while items are created and the layout components are added,
		// and is activated once everything is in place.
		gameObject.SetActiveRecursively(false);		
		
		foreach (NUserData.QuestItemData data in UserDataStorage.UserQuests)
		{
			var questItem = Instantiate(questItemPref) as GameObject;
			QuestItemScript questItemScript = questItem.GetComponent<QuestItemScript>();
			questItemScript.id = data.quest_id;
			questItemScript.Type = QuestsData.GetType(data.quest_id);
			questItemScript.transform.parent = transform;
			questItemScript.transform.localScale = new Vector3(1, 1, 1);
			
			if (data.completed)			
				questItemScript.State = QuestItemScript.QUEST_STATE.COMPLETED;			
			else
			if (int.Parse("" + UserDataStorage.IsLabItemOpened (LabInfo.GetLabItemByQuestType(QuestsData.GetType(data.quest_id), 1).id)) > 0)
			{				
				questItemScript.State = QuestItemScript.QUEST_STATE.OPENED;					
			}
			else			
				questItemScript.State = QuestItemScript.QUEST_STATE.LOCKED;								
		}
		gameObject.AddComponent<SpaceEvenly>();
		
		gameObject.AddComponent<UITable>();
		gameObject.GetComponent<UITable>().pivot = UIWidget.Pivot.Center;
		gameObject.GetComponent<UITable>().cellAlignment = UITable.Alignment.TopLeft;
		gameObject.GetComponent<UITable>().columns = 1;	
		gameObject.GetComponent<UITable>().backgroundUITable = transform.parent.GetComponent<UITable>();
		
		gameObject.SetActiveRecursively(true);
	}
}
