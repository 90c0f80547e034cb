/*
 * One row of the achievements list, for the achievement named id. Refresh reads its grade from
 * UserDataStorage: the children "Grade1", "Grade2", ... show the grades reached and hide the
 * others, and the "GradeTF" label holds the grade. The row refreshes itself at Start, which the
 * list scene broadcasts when it opens.
 */
using UnityEngine;

public class AchieveItem : MonoBehaviour
{
	public string id;

	void Start()
	{
		Refresh();
	}

	public void Refresh()
	{
		int grade = UserDataStorage.GetAchiveGrade(id);
		for (int g = 1; ; g++)
		{
			GameObject icon = Util.GetChildByName(transform, "Grade" + g);
			if (icon == null)
			{
				break;
			}
			icon.SetActiveRecursively(g <= grade);
		}
		GameObject field = Util.GetChildByName(transform, "GradeTF");
		if (field != null && field.GetComponent<UILabel>() != null)
		{
			field.GetComponent<UILabel>().text = grade.ToString();
		}
	}
}
