namespace AnimationOrTween
{
	// When an object gets enabled, what do we do about the animation that's attached?
	public enum EnableCondition
	{
		DoNothing = 0,
		EnableThenPlay = 1,
	}
}
