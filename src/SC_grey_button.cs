/*
 * Flashes a button on press. It plays the sound, then sets the shader's _EffectAmount to 0 for 0.1
 * s before putting it back to 1, with _b_pressed set the whole time. Start can swap in the
 * Custom/Greyscale_lerp shader.
 */
using UnityEngine;
using System.Collections;

public class SC_grey_button : MonoBehaviour
{
	public AudioClip _AC_sound;
	private AudioSource _AS_source;
	public bool _b_pressed;
	public bool _b_load_shader=true;
	public bool _b_change_color=true;

	// Use this for initialization
	void Start ()
	{
		_AS_source=GameObject.FindGameObjectWithTag("Audio_source").GetComponent<AudioSource>();
		if(_b_load_shader)
		{
			// Reading .material here instances the material, so later sharedMaterial writes stay
			// on this button.
			GetComponent<Renderer>().material.shader=Shader.Find("Custom/Greyscale_lerp");
		}
	}
	
	public IEnumerator Button_pressed()
	{
		_b_pressed=true;
		if(_AC_sound != null && _AS_source != null)
		{
			_AS_source.PlayOneShot(_AC_sound,_AS_source.volume);
		}
		
		if(_b_change_color)
		{
			// If _b_load_shader is false, no instance was made, so this write goes to the shared
			// material asset.
			GetComponent<Renderer>().sharedMaterial.SetFloat ("_EffectAmount", 0);
			yield return new WaitForSeconds(0.1f);
			GetComponent<Renderer>().sharedMaterial.SetFloat ("_EffectAmount", 1);
		}
		else
		{
			yield return new WaitForSeconds(0.1f);
		}
		_b_pressed=false;
	}
}
