using UnityEngine;
using System.Collections;

public class SC_switch_button : MonoBehaviour {

	private Texture2D _T2D_start;
	public Texture2D _T2D_pressed;

	public AudioClip _AC_sound;
	private AudioSource _AS_source;

	public bool _b_pressed; // received by manager on startup

	void Start(){
		
		_T2D_start = (Texture2D) GetComponent<Renderer>().material.mainTexture;
		_AS_source = GameObject.FindGameObjectWithTag("Audio_source").GetComponent<AudioSource>();
	}

	/// <summary>
	/// _T2D_start is set in Start, so the wait also covers a call made before Start has run.
	/// </summary>
	public IEnumerator Button_pressed(){
		
		// wait that the material is initialized by render replacer - first frame
		while( !_T2D_start ){
			yield return null;
		}

		// play sound
		if(_AC_sound && _AS_source){
			_AS_source.PlayOneShot(_AC_sound, _AS_source.volume);
		}

		// Each call toggles between the start and pressed textures and flips _b_pressed.
		if(_b_pressed){
			transform.GetComponent<Renderer>().material.mainTexture = _T2D_start;
			_b_pressed = false;
		}
		else{
			transform.GetComponent<Renderer>().material.mainTexture = _T2D_pressed;
			_b_pressed = true;
		}
	}
}
