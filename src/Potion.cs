/*
 * A potion made to a recipe, quantity times over, with an id of its own: it collects the
 * ingredients its recipe takes until it is complete. Alchemy's production list calls GetComplete,
 * Id, AddIngredient and Destroy on it.
 */
using UnityEngine;
using System.Collections;

public class Potion {
	protected int _id;
	protected Recipe _recipe;
	
	protected int _quantity;
	 
	protected ArrayList _ingredient_list;
	
	protected bool _complete;
	
	private static int counter = 0;

	public Potion(Recipe recipe_, int quantity_ = 1) { 
		_id = ++counter;
		_recipe = recipe_;
		_quantity = quantity_;
		_ingredient_list = new ArrayList();
		_complete = false;
	}
	//---------------------------------
	public bool GetComplete() {
		return _complete;
	}
	
	//---------------------------------
	
	public int Id {
		get {
			return _id;
		}
	}
	//---------------------------------
	
	// Takes an ingredient of a type that the recipe's input has (merged into the one already held),
	// refuses others, and returns whether the potion is now complete: it holds every input of the
	// recipe, quantity times its amount.
	public bool AddIngredient(BaseIngredient data_) {
		if(_complete || _recipe.GetInputIngredientDataByType(data_.Type) == null) {
			return _complete;
		}
		BaseIngredient held = Held(data_.Type);
		if(held == null)
			_ingredient_list.Add(new BaseIngredient(data_.Type, data_.Data));
		else
			held.Merge(data_);
		
		_complete = true;
		foreach(BaseIngredient inp in _recipe.Input) {
			held = Held(inp.Type);
			if(held == null || float.Parse(held.Data) < float.Parse(inp.Data) * _quantity)
				_complete = false;
		}
		return _complete;
	}
	
	private BaseIngredient Held(string type_) {
		foreach(BaseIngredient ing in _ingredient_list) {
			if(ing.Type == type_)
				return ing;
		}
		return null;
	}
	//---------------------------------
	
	// Aborts the potion: its ingredients are dropped and it counts as complete, so the production
	// list lets it go at its next pass.
	public void Destroy() {
		_ingredient_list.Clear();
		_complete = true;
	}
}
