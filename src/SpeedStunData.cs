/// <summary>
/// A stun with timer 100 whose speed effect is doubled to 2.
/// </summary>
public class SpeedStunData : StunData {
	public SpeedStunData() {
		_timer 			= 100f;
		_speed_effect	= 2f;
	}
}
