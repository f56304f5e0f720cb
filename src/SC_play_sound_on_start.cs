/*
 * Plays one randomly chosen clip on start through the shared tagged source, at its volume times
 * _f_volume.
 */
using UnityEngine;

public class SC_play_sound_on_start : MonoBehaviour {

	[SerializeField] private AudioClip[] _AAuC_sound;

	private AudioSource _AS_source;

	[SerializeField] private float _f_volume = 1f;

	void Start(){
		_AS_source = GameObject.FindGameObjectWithTag("Audio_source").GetComponent<AudioSource>();
		_AS_source.PlayOneShot(_AAuC_sound[Random.Range(0,_AAuC_sound.Length)], _AS_source.volume*_f_volume);
	}
}
