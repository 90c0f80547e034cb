/*
 * Holds a projectile's stats, which are recalculated whenever its type is assigned. Setting Type
 * replaces the stun list. Splash and garbage bullets take damage, radius, speed and reload from
 * lab bonuses when the owner is the player, and NONE zeroes damage and speed.
 */
using System;
using System.Collections;

public class BulletData {
	public enum BulletType{
		NONE,
		SPLASH,
		SNIPER,
		FROZEN,
		GARBAGE,
		HYDRANT,
		CACTUS
	}
	
	protected float _damage_radius;
	protected SquadData.OwnerType _owner;
	protected float _units_damage			= 1f;
	protected float _splash_damage			= 1f;
	protected float _speed					= 20f;
	protected float _reload_time			= 2f;
	protected BulletType _type				= BulletType.SPLASH;
	protected ArrayList _stuns				= new ArrayList();
	
	public float UnitsDamage{
		get{
			return _units_damage;
		}
		set{
			_units_damage			= value;
		}
	}
	
	public float Speed{
		get{
			return _speed;
		}
	}
	
	public float DamageRadius{
		get{
			return _damage_radius;
		}
	}
	
	public float ReloadTime{
		get{
			return _reload_time;
		}
	}
	
	public SquadData.OwnerType Owner{
		get{
			return _owner;
		}
		set{
			_owner					= value;
		}
	}
	
	public BulletType Type{
		get{
			return _type;
		}
		// Owner is read below, so assign it before Type. Example: a power bonus of 0.25 gives
		// damage 1.25, radius 25, and speed scaled from its current value, so 20 becomes 25. All
		// other types keep their current stats.
		set{
			_type					= value;
			_stuns					= new ArrayList();
			float power_factor;
			switch(_type){
			case BulletType.SPLASH:
			case BulletType.GARBAGE:
				power_factor = Owner==SquadData.OwnerType.PLAYER? 1f+UserDataStorage.GetLabItemBonus("powCan") : 1f;
				float reload_factor = Owner==SquadData.OwnerType.PLAYER? 1f-UserDataStorage.GetLabItemBonus("relCan") : 1f;
				_units_damage		= 1f * power_factor;
				_damage_radius		= 20f * power_factor;
				_speed				*= power_factor;
				_reload_time		= 3f * reload_factor;
				break;
			case BulletType.NONE:
				_units_damage 		= 0f;
				_speed				= 0f;
				_reload_time		= 100f;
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
