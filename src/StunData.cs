/// <summary>
/// Holds a stun's settable timer (default 100) and its read-only speed effect (default 1).
/// </summary>
public class StunData{
	protected float _timer			= 100f;
	protected float _speed_effect	= 1f;
	
	public float Timer{
		get{
			return _timer;
		}
		set{
			_timer					= value;
		}
	}
	
	public float SpeedEffect{
		get{
			return _speed_effect;
		}
	}
}
