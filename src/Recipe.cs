/*
 * Pairs a recipe id with input and output ingredient lists; a null input list is replaced by an
 * empty one.
 */
using System.Collections;

public class Recipe {
	protected ArrayList _inp;
	protected ArrayList _out;
	
	protected string _id;
	
	public Recipe(string id_, ArrayList inp_, ArrayList out_) {
		_id = id_;
		
		if(inp_ == null)
			_inp = new ArrayList();
		else
			_inp = inp_;

		
		if(out_ == null)
			_out = out_;
		else		
			_out = out_;
	}
	
	//---------------------------
	
	public string Id {
		get {
			return _id;
		}
	}
	
	public ArrayList Output {
		get {
			return _out;
		}	
	}
	
	public ArrayList Input {
		get {
			return _inp;
		}	
	}

	//---------------------------
	
	public string GetInputIngredientDataByType(string data_) {
		
		// Scans inputs from the end, so the last ingredient of that type wins; returns null when
		// none matches.
		int i = _inp.Count;
		while(--i > -1) {
			if((_inp[i] as BaseIngredient).Type == data_) {
				return (_inp[i] as BaseIngredient).Data;
			}
		}
		return null;
	}
}
