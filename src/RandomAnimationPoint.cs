/*
 * In the editor, restarts the ufo_float animation at a random or chosen normalized point.
 */
using UnityEngine;

public class RandomAnimationPoint : MonoBehaviour {
	public bool randomize;
	[Range(0f, 1f)]
	public float normalizedTime;
	void OnValidate () {
		GetComponent<Animator>().Update(0f);
		GetComponent<Animator>().Play("ufo_float", 0, randomize ? Random.value : normalizedTime);
	}
}
