/*
 * Plays a click sound and a short scale bounce when a button is pressed. At Start it also gives
 * the renderer its own material, which can optionally get a shader found by name and a black
 * colour. _b_pressed stays true for the whole coroutine, so Call_button_pressed does not start a
 * second one.
 */
using UnityEngine;
using System.Collections;

public class SC_action_button : MonoBehaviour 
{
	public AudioClip _AC_sound;
	private AudioSource _AS_source;

	public bool _b_pressed=false;

	public bool _b_set_at_awake=false;

	public bool _b_load_shader = true;
	[SerializeField]
	private string _s_shader_to_load = "Custom/Button_feedback";

	public bool _b_change_color = true;

	public bool _b_anim = true;
	private Vector3 _V3_scale;

	private Renderer _Render;
	

	 void Awake () 
	{
		// The base scale is captured in Awake or in Start depending on _b_set_at_awake; the bounce
		// scales from it and restores it at the end.
		if(_b_set_at_awake)
		{
			_V3_scale = transform.localScale;
		}
	}

	 void Start () 
	{
		_Render = GetComponent<Renderer>();
		
		if(!_b_set_at_awake)
		{
			_V3_scale = transform.localScale;
		}
		
		_AS_source = GameObject.FindGameObjectWithTag("Audio_source").GetComponent<AudioSource>();
		
		if(_Render)
		{
			// Reading .material creates a per-renderer copy, so later sharedMaterial edits change
			// only this button.
			_Render.material = _Render.material; // Prepare button for color change
		}
		if(_b_load_shader && _Render)
		{
			_Render.sharedMaterial.shader = Shader.Find(_s_shader_to_load);
		}
		if(_b_change_color && _Render)
		{
			_Render.sharedMaterial.color = new Color(0.0f,0.0f,0.0f,1.0f);
		}
	}

	public void Call_button_pressed ()
	{
		
		if(!_b_pressed)
		{
			StartCoroutine(Button_pressed());
		}
	}
	
	public IEnumerator Button_pressed ()
	{
		_b_pressed = true;

		// The sound and the bounce start two frames after the press.
		yield return null;
		yield return null;
		
		if(_AC_sound && _AS_source)
		{
			_AS_source.PlayOneShot(_AC_sound,_AS_source.volume);
		}
		
		
		if(_b_anim)
		{
			float f=0;
			float _f=0.2f;
		
			while(f<_f)
			{
				// For 0.2 seconds, the scale is the base scale multiplied by the bounce curve
				// sampled at the fraction of time elapsed.
				transform.localScale = _V3_scale*SC_Maths._AC_bounce.Evaluate(f/_f);
				
				f+=Time.deltaTime;
				yield return null;
			}	
		
			transform.localScale = _V3_scale;
		}
		
		_b_pressed = false;
	}
}
