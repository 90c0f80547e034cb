/*
 * Keeps a static list of potions in production and updates it through a request queue. Each public
 * call appends a block holding a name and its arguments, and MakeRequest runs the queued blocks in
 * order. Incomplete potions stay in the list, and a potion leaves it once it reports complete.
 */
using UnityEngine; 
using System.Collections;

public class Alchemy {
	public Alchemy() {}

	static private CookBook _cookbook = new CookBook();
	
	static private ArrayList _production_list = new ArrayList();
	static private ArrayList _request_list = new ArrayList();
		
	/// <summary>
	/// Non-null only while a block runs, so a request made from inside a handler is queued and
	/// handled after the current one rather than nested.
	/// </summary>
	static private ArrayList _active_request = null;
	
	static private void MakeRequest() {		
		if(_request_list.Count > 0 && _active_request == null) {
			_active_request = _request_list[0] as ArrayList;
			_request_list.RemoveAt(0);
			
			switch (_active_request[0] as string) {
			case "AddPotion":
				_AddPotion(_active_request[1] as Potion);
				break;
			case "AddIngredients":
				_AddIngredients((int)_active_request[1], _active_request[2] as ArrayList);
				break;
			case "AddIngredientToAll":
				_AddIngredientToAll(_active_request[1] as BaseIngredient);
				break;
			}
			
			_active_request = null;
			MakeRequest();
		}
	}
	
	//----------------------------------------------------------------
	
	static public ArrayList ProductionList {
		get {
			return _production_list;
		}
	}
	
	static public CookBook Cookbook {
		get {
			return _cookbook;
		}
		set {
			_cookbook = value;
		}
	}
	
	//----------------------------------------------------------------
	
	static public void AddPotion(Potion data_) {
		ArrayList block = new ArrayList();
			block.Add("AddPotion");
			block.Add(data_);
		
		_request_list.Add(block);
		MakeRequest();
	}

	static private void _AddPotion(Potion data_) {
		if(!data_.GetComplete()) {
		  _production_list.Add(data_);
		}
	}
	
	//----------------------------------------------------------------
	
	static public void AddIngredients(int potion_id_, ArrayList data_) {
		ArrayList block = new ArrayList();
			block.Add("AddIngredients");
			block.Add(potion_id_);
			block.Add(data_);
		
		_request_list.Add(block);
		MakeRequest();
	}

	static private void _AddIngredients(int potion_id_, ArrayList data_) {
		ArrayList new_list = new ArrayList();
		
		// Each pass takes the front potion and removes it, so after Count passes every potion has
		// been visited once and the survivors keep their order in new_list.
		int i = _production_list.Count;
		while(--i > -1) {
			Potion potion = _production_list[0] as Potion;
			_production_list.RemoveAt(0);
			
			if(potion.Id == potion_id_) {
				// Ingredients are added from the last element of data_ to the first.
				int j = data_.Count;
				while(--j > -1) {
					potion.AddIngredient(data_[j] as BaseIngredient);
				}
			}
			
			if(!potion.GetComplete()) {
				new_list.Add(potion);
			}
		}
		
		_production_list = new_list;
	}
	
	//----------------------------------------------------------------
	
	static public void AddIngredientToAll(BaseIngredient data_) {
		ArrayList block = new ArrayList();
			block.Add("AddIngredientToAll");
			block.Add(data_);
		
		_request_list.Add(block);
		MakeRequest();
	}
	
	static private void _AddIngredientToAll(BaseIngredient data_) {
		ArrayList new_list = new ArrayList();
		
		int i = _production_list.Count;
		while(--i > -1) {
			Potion potion = _production_list[0] as Potion;
			_production_list.RemoveAt(0);
			
			// AddIngredient answers whether the potion is complete: those it completed are
			// dropped.
			if( false == potion.AddIngredient(data_)) {
				new_list.Add(potion);
			}
		}
		
		_production_list = new_list;
	}
	
	//----------------------------------------------------------------
	
	static public void AddIngredientToPotionsWithRecipeId() {
		
	}
	
	static public void AddTimeIngredient() {
		
	}
	
	#region  abort_mission
	static public void DestroyPotionWithID(int data_) {
	
		// Searches from the end and stops at the first match, so only the last potion with that id
		// is destroyed; it is not removed from the list.
		int i = _production_list.Count;
		while(--i > -1) {
			Potion potion = _production_list[i] as Potion;
			
			if(potion.Id == data_) {
				potion.Destroy();
				break;
			}
		}
	}
	#endregion 
}
