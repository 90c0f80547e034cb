// Stand-in for Unity's ParticleSystem (Shuriken) and legacy ParticleAnimator: no particles exist;
// a system is alive while it plays.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; } = true;
		public bool enableEmission { get; set; } = true;

		public void Play() { isPlaying = true; }

		public void Stop() { isPlaying = false; }

		public bool IsAlive() { return isPlaying; }
	}

	public class ParticleAnimator : Component
	{
		public float sizeGrow { get; set; }
		public bool autodestruct { get; set; }
	}
}
