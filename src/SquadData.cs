/*
 * Holds a squad's owner, type, unit count, current victim and enemy list, and computes its type
 * advantage against another squad type.
 */
using System;
using System.Collections;

public class SquadData{
	public enum OwnerType{
		NEUTRAL,
		PLAYER,
		ENEMY
	}

	public enum SquadType{
		WARRIOR,
		ARCHER,
		MAGICAN,
		AIR,
		MELEE,
		SHOOTING
	}
	
	protected float 		_units;
	protected OwnerType 	_owner;
	protected SquadType 	_type;
	protected object 		_victim;
	protected ArrayList 	_enemies;
	
	public object Victim{
		get{
			return _victim;
		}
		set{
			_victim				= value;
		}
	}
	
	public ArrayList Enemies{
		get{
			return _enemies;
		}
		set{
			_enemies				= value;
		}
	}
	
	public float Units{
		get{
			return _units;
		}
		set{
			// Negative counts are clamped, so removing more units than remain leaves 0.
			if(value<0) value		= 0f;
			_units					= value;	
		}
	}
	
	public OwnerType Owner{
		get{
			return _owner;
		}
		set{
			_owner					= value;
		}
	}
	
	public SquadType Type{
		get{
			return _type;
		}
		set{
			_type					= value;
		}
	}
	
	/// <summary>
	/// AIR against MELEE, MELEE against SHOOTING and SHOOTING against AIR each give 2. Every other
	/// pairing, including the reverse ones, gives 1.
	/// </summary>
	public float BonusAginstType(SquadType data_){
		if(_type == SquadType.AIR && data_ == SquadType.MELEE){
			return 2f;
		}
		if(_type == SquadType.MELEE && data_ == SquadType.SHOOTING){
			return 2f;
		}
		if(_type == SquadType.SHOOTING && data_ == SquadType.AIR){
			return 2f;
		}
		return 1f;
	}
}
