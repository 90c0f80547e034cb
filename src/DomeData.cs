/// <summary>
/// Adds a unit cap (10 by default) and a defence value to squad data. Attack distance is 20,
/// widened for player owners by the lab radius bonus.
/// </summary>
public class DomeData : SquadData {
	protected float _maxunits		= 10f;
	protected float _defence		= 1f;
	
	public float MaxUnits{
		get{
			return _maxunits;
		}
		set{
			_maxunits				= value;
		}
	}
	
	public float Defence{
		get{
			return _defence;
		}
		set{
			_defence				= value;
		}
	}
	
	public float AttackDistance(){
		float radius_factor = 1f;
		if(Owner == OwnerType.PLAYER){
			radius_factor = 1f + UserDataStorage.GetLabItemBonus("radCan");
		}
		return 20f * radius_factor;
	}
}
