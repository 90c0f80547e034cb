namespace AnimationOrTween
{
	// Different ways in which the tween's play direction can be forced
	public enum Direction
	{
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}
}
