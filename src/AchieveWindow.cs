/*
 * The popup that announces an achievement grade. The object stays active and shows its children
 * only while a grade is on screen. showAchievement queues the grade; each shows for showTime
 * seconds with the achievement sound, its name in the "TitleTF" label (localization key
 * "#achieve_name_<id>") and its grade in "GradeTF", then the next one follows.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AchieveWindow : MonoBehaviour
{
	public static AchieveWindow instance;

	public float showTime = 2.5f;

	private struct Shown
	{
		public string id;
		public int grade;
	}

	private Queue<Shown> _queue = new Queue<Shown>();
	private bool _showing;

	public static bool Exists()
	{
		return instance != null;
	}

	void Awake()
	{
		instance = this;
		SetContentActive(false);
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	public void showAchievement(string id, int grade)
	{
		Shown s = new Shown();
		s.id = id;
		s.grade = grade;
		_queue.Enqueue(s);
		if (!_showing)
		{
			_showing = true;
			StartCoroutine(ShowQueue());
		}
	}

	IEnumerator ShowQueue()
	{
		while (_queue.Count > 0)
		{
			Shown s = _queue.Dequeue();
			SetContentActive(true);
			SetText("TitleTF", Localization.instance != null ? Localization.instance.Get("#achieve_name_" + s.id) : s.id);
			SetText("GradeTF", s.grade.ToString());
			SoundManager.Play(SoundManager.ACHIEVMENT, 20, false, 0.5f);
			yield return new WaitForSeconds(showTime);
			SetContentActive(false);
		}
		_showing = false;
	}

	void SetText(string child, string text)
	{
		GameObject field = Util.GetChildByName(transform, child);
		if (field == null)
		{
			return;
		}
		UILabel label = field.GetComponent<UILabel>();
		if (label != null)
		{
			label.text = text;
		}
	}

	void SetContentActive(bool active)
	{
		foreach (Transform child in transform)
		{
			child.gameObject.SetActiveRecursively(active);
		}
	}
}
