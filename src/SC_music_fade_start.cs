using UnityEngine;
using System.Collections;

//Class used to fade music in a given time and handle smooth transition between musics

public class SC_music_fade_start : MonoBehaviour {
	private SC_potatoy_main_manager _sc_manager;
	private AudioSource _AS_source;
	private int _i_fade; //number of the last fade or music change: an older fade stops where it is
	private float _f_time_to_fade=1; //how much second it takes to fade it

	void Start(){
		_AS_source=GetComponent<AudioSource>();
		_AS_source.Play();
		_sc_manager=GameObject.FindGameObjectWithTag("Main_manager").GetComponent<SC_potatoy_main_manager>();
		_AS_source.volume=0;
		StartCoroutine(Fade(1));
	}

	public IEnumerator Fade(float target_volume){ //fade function
		// Taking a new number stops any older fade on its next frame, so only the newest writes
		// the volume.
		int fade=++_i_fade;
		float _f=0;
		float vol_start=_AS_source.volume;
		while (_f<_f_time_to_fade && fade==_i_fade){
			// Manager volume is read every frame, so a change during the fade is followed.
			_AS_source.volume=Mathf.Lerp(vol_start,target_volume*_sc_manager._f_volume,_f/_f_time_to_fade);
			_f+=Time.deltaTime;
			yield return null;
		}

		// Skipped if superseded, so an older fade never overwrites a newer one.
		if(fade==_i_fade) _AS_source.volume=target_volume*_sc_manager._f_volume;
	}

	public void Change_music(AudioClip clip){ //change the music with a fade transition
		// Stops running fades; the animation's own fade out then takes the next number.
		_i_fade++;
		StartCoroutine(Change_music_anim(clip));
	}

	public void Change_music_instant(AudioClip clip){ //change the music without fade
		_i_fade++;
		_AS_source.Stop();
		_AS_source.clip=clip;
		_AS_source.Play();
		_AS_source.volume=_sc_manager._f_volume;
	}

	IEnumerator Change_music_anim(AudioClip clip){ //music change with fade animation
		// Volume relative to the manager volume, restored after the switch.
		float volume=_AS_source.volume/_sc_manager._f_volume;
		int fade=_i_fade+1; //number of the fade out below
		yield return StartCoroutine(Fade(0));
		if(fade!=_i_fade) yield break; //a newer change took over

		_AS_source.Stop();
		_AS_source.clip=clip;
		_AS_source.Play();

		StartCoroutine(Fade(volume));
	}
}
