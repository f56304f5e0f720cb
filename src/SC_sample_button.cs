/*
 * Gives a button a press effect: Awake stores the resting scale, finds the tagged audio source and
 * sets the shader's clic_color to black, and the Button_pressed coroutine plays the sound, scales
 * the button along SC_Maths._AC_bounce for 0.2 seconds, then restores the scale.
 */
using UnityEngine;
using System.Collections;

public class SC_sample_button : MonoBehaviour {

	public Shader _Shader;
    public AudioClip _AC_sound;

    private AudioSource _AS_source;

	public bool _b_pressed;
	
	private Vector3 _V3_scale;

	void Awake ()
	{
		_V3_scale = transform.localScale;
        _AS_source = GameObject.FindGameObjectWithTag("Audio_source").GetComponent<AudioSource>();

		// INIT SHADER
		GetComponent<Renderer>().material.shader = _Shader;
		GetComponent<Renderer>().sharedMaterial.SetColor("clic_color", new Color(0, 0, 0, 1));
	}
		
	public IEnumerator Button_pressed()
	{
		_b_pressed = true;
		yield return null;

        if (_AC_sound && _AS_source)
        {
            _AS_source.PlayOneShot(_AC_sound, _AS_source.volume);
        }
		//ANIMATE THE SCALING
		{
			float _f = 0.0f;
			float __f = 0.2f;
			while		(_f < __f)
			{
				// The curve is sampled at normalized time from 0 toward 1.
				transform.localScale = _V3_scale * SC_Maths._AC_bounce.Evaluate(_f/__f);
				_f += Time.deltaTime;
				
				yield return null;
			}
		}
		transform.localScale = _V3_scale;
		
		_b_pressed = false;
	}
}
