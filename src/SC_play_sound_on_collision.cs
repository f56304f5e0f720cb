/*
 * Plays an impact clip from SC_menu_sounds through the AudioSource tagged Audio_source when a hit
 * is hard enough, scaling volume and clip choice with speed past 2; a flag blocks new sounds for
 * 0.4 s.
 */
using UnityEngine;
using System.Collections;

public class SC_play_sound_on_collision : MonoBehaviour {

	public float _f_volume_factor = 0.02f;

	public bool _b_use_ground_sounds;

	private bool _b_sound_playing;

	private AudioSource _AS_source;

	[SerializeField]
	private bool _b_is_explosive;

	// Use this for initialization
	void Start () {
		_AS_source = GameObject.FindGameObjectWithTag ("Audio_source").GetComponent<AudioSource> ();
	}

	void OnCollisionEnter(Collision col){

		// Only the relative speed along the first contact normal counts: speed 10 at 60 degrees
		// off the normal gives 5.
		float v_n = col.relativeVelocity.magnitude * Vector3.Dot (col.contacts [0].normal, (Vector3.Normalize (col.relativeVelocity)));

		if (v_n > 2f && !_b_sound_playing) {
			_b_sound_playing = true;
			StartCoroutine (Play_sound ((v_n - 2f) * _f_volume_factor));
		}
	}

	IEnumerator Play_sound(float volume){
		// Volume 0.35, from a normal speed of 19.5, gives index 3; the clamp keeps the index
		// within 0..9.
		int index = Mathf.FloorToInt (Mathf.Clamp (volume, 0.01f, 0.99f) * 10);
		if (_b_is_explosive) {
			_AS_source.PlayOneShot (SC_menu_sounds.INSTANCE.Get_explosive_impact (index), _AS_source.volume * volume * 5f);
		} else {
			_AS_source.PlayOneShot (SC_menu_sounds.INSTANCE.Get_impact (index), _AS_source.volume * volume * 5f);
		}
		yield return new WaitForSeconds (0.4f);
		_b_sound_playing = false;
	}
}
