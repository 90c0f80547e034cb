/*
 * Stores recipes in a dictionary keyed by recipe id; adding a recipe with an existing id replaces
 * the stored one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CookBook {
	public CookBook() {}
	
	private Dictionary<string, Recipe> _recipe_list = new Dictionary<string, Recipe>();
	
	//---------------------------------------
	
	public void AddRecipe(Recipe data_) {
		_recipe_list[data_.Id] = data_;
	}
	
	//---------------------------------------
	
	public Recipe GetRecipeById(string data_) {
		// The indexer throws KeyNotFoundException for an id that was never added.
		return _recipe_list[data_];
	}
	
	//---------------------------------------
	
	public Recipe GetRecipeByIngredients(ArrayList data_) {

		return null;

	}
	
	//---------------------------------------
	
	public ArrayList GetRecipeIdByResultIng(ArrayList data_) {
		
		return null;
	}
	
	//---------------------------------------
	
	public ArrayList GetRecipeByResultIng(ArrayList data_) {

		return null;
	}
}
