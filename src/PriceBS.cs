/*
 * Shows a price as a number next to a star or crystal icon; a localized "max" text in the label
 * blocks further updates until unsetMaxState clears it.
 */
using UnityEngine;

public class PriceBS : MonoBehaviour {
	public GameObject _star;
	public GameObject _crystal;
	public UILabel _txt;
	public UserDataStorage.MoneyType _money_type;
	public float _money;
	public bool showPlus;
	
	// Use this for initialization
	void Start () 
	{
		SetView();
	}
	
	/// <summary>
	/// Any money type other than crystal shows the star icon. Because of the early return, SetData
	/// after SetMaxState stores the values but keeps the max text until unsetMaxState runs first.
	/// </summary>
	public void SetView()
	{
		string maxStr = Localization.instance.Get("#max");
		
		//если установлен параметр МАКС, то выставлять не надо
		if (_txt.text == maxStr) return;
		
		if (_money_type == UserDataStorage.MoneyType.CRYSTAL)
		{
			_star.GetComponent<UISprite>().enabled = false;
			_crystal.GetComponent<UISprite>().enabled = true;
		}
		else
		{
			_star.GetComponent<UISprite>().enabled = true;
			_crystal.GetComponent<UISprite>().enabled = false;
		}					
		_txt.text = (showPlus ? "+" : "") + _money.ToString();			
	}
	
	public void SetData(UserDataStorage.MoneyType type_, float money_)
	{
		_money_type = type_;
		_money = money_;
		SetView();
	} 
	
	public void unsetMaxState()
	{
		string maxStr = Localization.instance.Get("#max");
		if (_txt.text == maxStr)
		{
			_txt.text = "";			
			Debug.Log ("unsetMaxSize");
		}
	}
	
	public void SetMaxState()
	{
		string maxStr = Localization.instance.Get("#max");
		
		gameObject.SetActiveRecursively(true);
		_crystal.active = false;
		_star.active = false; 
		_txt.text = maxStr;
		_txt.color = LabItemBS.MAX_LABEL_COLOR;
	}
}
