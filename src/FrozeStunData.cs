/// <summary>
/// A stun with timer 100 whose speed effect is halved to 0.5.
/// </summary>
public class FrozeStunData : StunData {
	public FrozeStunData() {
		_timer 			= 100f;
		_speed_effect	= 0.5f;
	}
}
