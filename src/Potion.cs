/*
 * Declares a potion's id, recipe, quantity, ingredient list and completion state for Alchemy's
 * production list, which calls GetComplete, Id, AddIngredient and Destroy on it.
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

	public Potion() { 
		
	}
	//---------------------------------
	public bool GetComplete() {
		return false;
	}
	
	//---------------------------------
	
	public int Id {
		get {
			return 0;
		}
	}
	//---------------------------------
	
	public bool AddIngredient(BaseIngredient data_) {
		return false;
	}
	//---------------------------------
	
	public void Destroy() {
	}
}
