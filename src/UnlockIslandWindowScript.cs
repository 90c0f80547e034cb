using UnityEngine;

/// <summary>
/// Confirms unlocking an island for stars. Island_To_Unlock stays nonzero only when the unlock
/// button is pressed, and the purchase is decided after the hide animation finishes.
/// </summary>
public class UnlockIslandWindowScript : BaseWindowScript
{
	
		public int Island_To_Unlock = 0;

public int price {
		get {
				return LockedIslandData.GetPrice (Island_To_Unlock);
		}
		}


void Start ()
	{
		Init ();
		
		AddFuncToButton (Util.GetChildByName (transform, "BtnClose"), OnCloseBtnClicked);
		AddFuncToButton (Util.GetChildByName (transform, "UnlockBtn"), OnUnlockBtnClicked);
}

public override void Show ()
	{
		base.Show ();
		Util.GetChildByName (transform, "UnlockIslandPrice").GetComponent<PriceBS> ().SetData (UserDataStorage.MoneyType.STARS, price);
		Util.GetChildByName (gameObject.transform, "titleTF").GetComponent<UILabel> ().text = LockedIslandData.GetName (Island_To_Unlock);
}

public override void OnCloseBtnClicked ()
	{
		// Resetting to 0 makes OnCompleteWindowHide skip the purchase.
		Island_To_Unlock = 0;
		Hide ();
}

void OnUnlockBtnClicked ()
	{
		Hide ();
}

protected override void OnCompleteWindowHide ()
	{
		base.OnCompleteWindowHide ();
	
		if (Island_To_Unlock != 0)
		{
				// For example, with a price of 50 and 30 stars the NoMoneyWindow opens instead of
				// the island.
				if (UserDataStorage.stars >= price) {
						LocationMapManager.GetInstance().OpenLockedIsland(Island_To_Unlock);
				} else {
						WindowManager.ShowWindow("NoMoneyWindow", true);
				}
				Island_To_Unlock = 0;
		}
}
}
