/*
 * The "+N" popup that a free-reward button makes when it pays out. Setting reward writes "+N" on
 * the popup's labels; from its first frame the popup rises by flyOffset over flyTime while its
 * labels fade out in the second half, then it destroys itself.
 */
using UnityEngine;
using System.Collections;

public class FlyingReward : MonoBehaviour
{
	public float flyTime = 1.5f;
	public Vector3 flyOffset = new Vector3(0, 60, 0);

	private int _reward;

	public int reward
	{
		set
		{
			_reward = value;
			foreach (UILabel label in GetComponentsInChildren<UILabel>())
			{
				label.text = "+" + _reward;
			}
		}
	}

	void Start()
	{
		StartCoroutine(Fly());
	}

	IEnumerator Fly()
	{
		// Starts from where the button placed it, after it was made.
		Vector3 start = transform.position;
		UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
		Color[] colors = new Color[widgets.Length];
		for (int i = 0; i < widgets.Length; i++)
		{
			colors[i] = widgets[i].color;
		}
		float time = 0;
		while (time < flyTime)
		{
			yield return null;
			time += Time.deltaTime;
			float k = Mathf.Clamp01(time / flyTime);
			transform.position = start + flyOffset * k;
			for (int i = 0; i < widgets.Length; i++)
			{
				Color c = colors[i];
				c.a = k < 0.5f ? colors[i].a : colors[i].a * (1f - k) * 2f;
				widgets[i].color = c;
			}
		}
		Destroy(gameObject);
	}
}
