/*
 * Advances the particle system to normalizedTime seconds whenever an inspector value changes.
 */
using UnityEngine;

public class RandomParticlePoint : MonoBehaviour {
	[Range(0f, 1f)]
	public float normalizedTime;
	void OnValidate () {
		GetComponent<ParticleSystem>().Simulate(normalizedTime, true, true);
	}
}
