using UnityEngine;
using System.Collections;

//Class used to fade music in a given time and handle smooth transition between musics

public class SC_music_fade_start : MonoBehaviour {
	private SC_potatoy_main_manager _sc_manager;
	private AudioSource _AS_source;
	private bool _b_fade;
	private float _f_time_to_fade=1; //how much second it takes to fade it

	void Start(){
		_AS_source=GetComponent<AudioSource>();
		_AS_source.Play();
		_sc_manager=GameObject.FindGameObjectWithTag("Main_manager").GetComponent<SC_potatoy_main_manager>();
		_AS_source.volume=0;
		StartCoroutine(Fade(1*_sc_manager._f_volume));
	}

	public IEnumerator Fade(float target_volume){ //fade function
		_b_fade=true;
		float _f=0;
		float vol_start=_AS_source.volume;
		while (_f<_f_time_to_fade && _b_fade){
			_AS_source.volume=Mathf.Lerp(vol_start,target_volume,_f/_f_time_to_fade)*_sc_manager._f_volume;
			_f+=Time.deltaTime;
			yield return null;
		}

		_AS_source.volume=target_volume*_sc_manager._f_volume;
		_b_fade=false;
	}

	public void Change_music(AudioClip clip){ //change the music with a fade transition
		_b_fade=false;
		StartCoroutine(Change_music_anim(clip));
	}

	public void Change_music_instant(AudioClip clip){ //change the music without fade
		_b_fade=false;
		_AS_source.Stop();
		_AS_source.clip=clip;
		_AS_source.Play();
	}

	IEnumerator Change_music_anim(AudioClip clip){ //music change with fade animation
		float volume=_AS_source.volume/_sc_manager._f_volume;
		yield return StartCoroutine(Fade(0));

		_AS_source.Stop();
		_AS_source.clip=clip;
		_AS_source.Play();

		StartCoroutine(Fade(volume));
	}
}
