/*
 * Shows a count badge for a scene entry and hides the badge when the count is zero.
 */
using UnityEngine;

public class CountAvailableScript : MonoBehaviour
{
    public SceneManager.Scene type;

    UILabel _countLabel;
    UILabel countLabel
    {
        get
        {
            // Looked up once from the child named CountLabel, then cached.
            if (_countLabel == null)
            {
                _countLabel = transform.FindChild("CountLabel").gameObject.GetComponent<UILabel>();
            }
            return _countLabel;
        }
    }

	void Start ()
	{
	    
	}

    public void initCount()
    {
        int count = 0;
        switch (type)
        {
            case SceneManager.Scene.LABORATORY:
                count = LabItemManager.AvailableLabItemsCount;
                break;
            case SceneManager.Scene.ACHIEVE_LIST:
                count = 0;
                break;
        }
        countLabel.text = count.ToString();
        // ACHIEVE_LIST and any unlisted scene give 0, so the badge is hidden for them.
        gameObject.SetActiveRecursively(count > 0);
    }
}
