/*
 * Checks the required particle system every frame and destroys the whole object as soon as IsAlive
 * returns false.
 */
using UnityEngine;

/// <summary>
/// Autodestruct for shuriken particles using ParticleSystem.isAlive
/// Compatible with prewarmed particles.
/// </summary>
[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoDestructShuriken : MonoBehaviour
{
	private void Update()
	{
		if (!particleSystem.IsAlive())
			Destroy(gameObject);
	}
}
