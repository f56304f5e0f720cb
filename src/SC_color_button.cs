/*
 * Makes a tappable button that shows a solid color, bounces when pressed and fades between colors.
 * Start gives the renderer its own material and applies _C_current. Button_pressed is a coroutine
 * that plays the click sound and bounces the scale for 0.2 s, with _b_pressed set while it runs.
 * Change_color stops every coroutine on this component, including a running bounce, before it
 * starts the fade.
 */
using UnityEngine;
using System.Collections;

public class SC_color_button : MonoBehaviour
{
	public Color _C_current;
	public AudioClip _AC_sound;
	private AudioSource _AS_source;
	public bool _b_pressed;
	public bool _b_current;

	private Vector3 _V3_scale;

	// Use this for initialization
	void Start () 
	{
		_V3_scale = transform.localScale;
		// The copied material belongs only to this renderer, so later writes to sharedMaterial
		// recolor this button alone.
		GetComponent<Renderer>().material=new Material(GetComponent<Renderer>().material);
		GetComponent<Renderer>().sharedMaterial.color=_C_current;
		_AS_source=GameObject.FindGameObjectWithTag("Audio_source").GetComponent<AudioSource>();
	}
	
	public IEnumerator Button_pressed()
	{
		_b_pressed=true;
		// The sound and the bounce start one frame after _b_pressed is set.
		yield return null;
		if(_AC_sound!=null&&_AS_source!=null)
		{
			_AS_source.PlayOneShot(_AC_sound, _AS_source.volume);
		}
		float _f=0;
		float _f_time=0.2f;
		while(_f<_f_time)
		{
			// The scale is the rest scale multiplied by the bounce curve, read at normalized time
			// 0 to 1.
			transform.localScale=_V3_scale*SC_Maths._AC_bounce.Evaluate(_f/_f_time);
			_f=_f+Time.deltaTime;
			yield return null;
		}
		transform.localScale=_V3_scale;
		_b_pressed=false;
	}
	
	public void Change_color(Color target_color)
	{
		_C_current=target_color;
		// The fade starts from the color currently shown, so an interrupted fade continues
		// smoothly from where it stopped.
		Color start_color=GetComponent<Renderer>().sharedMaterial.color;
		StopAllCoroutines();
		StartCoroutine(Change_color_anim(target_color,start_color));
	}
	
	IEnumerator Change_color_anim(Color target,Color start)
	{
		float _f=0;
		float _f_time=0.2f;
		while(_f<_f_time)
		{
			GetComponent<Renderer>().sharedMaterial.color=Color.Lerp(start,target,_f/_f_time);
			_f=_f+Time.deltaTime;
			yield return null;
		}
		GetComponent<Renderer>().sharedMaterial.color=target;
	}
}
