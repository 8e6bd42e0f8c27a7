/*
 * Plays a one-shot clip by index through the AudioSource on the object whose SoundManager woke
 * last.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {

	public AudioClip[] clips;
	private static SoundManager instance;

	void Awake () {
		instance = this;
	}

	// 効果音を一度鳴らす（2:蝶のリセット、3:植物の発生）
	public static void PlaySound(int index) {
		instance.GetComponent<AudioSource>().PlayOneShot(instance.clips[index]);
	}
}
