/*
 * Describes a special spot whose type sets its damage and stun effects. Assigning Type rebuilds
 * the stun list from scratch.
 */
using System;
using System.Collections;

public class SpecPlaceData{
	public enum SpecPlaceType{
		FREEZE,
		SPEED,
		DAMAGE
	}
	
	protected SpecPlaceType _type;
	protected float _units_damage	= 1f;
	protected ArrayList _stuns		= new ArrayList();
	
	public float UnitsDamage{
		get{
			return _units_damage;
		}
		set{
			_units_damage			= value;
		}
	}
	
	public SpecPlaceType Type{
		get{
			return _type;
		}
		set{
			_type					= value;
			_stuns					= new ArrayList();
			// DAMAGE deals 2 with no stun. FREEZE and SPEED deal 0 and each add one frozen or
			// speed stun.
			switch(_type){
			case SpecPlaceType.DAMAGE:	_units_damage = 2f;	break;
			case SpecPlaceType.FREEZE:
				_units_damage		= 0f;
				_stuns.Add(new FrozeStunData());
				break;
			case SpecPlaceType.SPEED:
				_units_damage = 0f;
				_stuns.Add(new SpeedStunData());
				break;
			}
		}
	}
	
	public ArrayList Stun{
		get{
			return _stuns;
		}
	}
}
