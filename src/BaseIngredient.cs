/// <summary>
/// A typed string value whose Data setter works only when built editable; Merge ignores that flag,
/// parsing both values as floats and storing their sum as text, so "2" and "3" give "5".
/// IsMergeable compares types.
/// </summary>
public class BaseIngredient {
	
	protected string _type;
	protected string _data;
	protected bool _editable;
	
	public BaseIngredient(string type_, string data_, bool editable_ = false) {
		_type = type_;
		_data = data_;
		_editable = editable_;
	}

	//--------------------------------------------
		
	public string Type {
		get {
			return _type;
		}
		
		set {
			_type = value;
		}
	}
	
	public string Data {
		
		get {
			return _data;
		}
		set {
				if(_editable) {
			_data = value;
		}	
	}
	}
	//--------------------------------------------
	
	public bool Merge(BaseIngredient data_) {
		_data = string.Empty + (float.Parse(_data) + float.Parse(data_._data));
		return true;
	}
	
	public bool IsMergeable(BaseIngredient data_) {
		return (_type == data_._type);
	}
}
