/*
 * Pops this object in and out by scaling it between zero and a stored target scale over 0.3
 * seconds, with one curve for each direction. Show and Hide both cancel any running animation
 * first. The collider is off during both animations and is turned back on only when a show
 * animation completes.
 */
using UnityEngine;
using System.Collections;

public class SC_scaling_button : MonoBehaviour
{
	public Vector3 _V3_scale;

	public AnimationCurve _AC_anim_show;
	public AnimationCurve _AC_anim_hide;

	public bool _b_use_start_scale = true;
	float _f_anim_length = 0.3f;

	void Awake()
	{
		// When the flag is set, the scale authored in the scene becomes the target that Show grows
		// to.
		if(_b_use_start_scale)
		{
			_V3_scale = transform.localScale;
		}
	}

	public void Show()
	{
		gameObject.SetActive(true);
		GetComponent<Collider>().enabled = false;
		StopAllCoroutines();
		StartCoroutine(Show_anim());
	}

	public void Hide()
	{
		GetComponent<Collider>().enabled = false;
		// The coroutine starts only while the object is active, because Unity cannot start one on
		// an inactive object; otherwise the collider is just left off.
		if(gameObject.activeInHierarchy)
		{
			StopAllCoroutines();
			StartCoroutine(Hide_anim());
		}
	}

	IEnumerator Show_anim()
	{
		float f = 0f;
		float f_animation_length = _f_anim_length;
		while(f<f_animation_length)
		{
			transform.localScale = SC_Maths.Custom_lerp(Vector3.zero, _V3_scale, _AC_anim_show.Evaluate(f/f_animation_length));
			f += Time.deltaTime;
			yield return null;
		}
		
		transform.localScale = _V3_scale;
		GetComponent<Collider>().enabled = true;
	}

	IEnumerator Hide_anim()
	{
		float f = 0f;
		float f_animation_length = _f_anim_length;
		while(f<f_animation_length)
		{
			transform.localScale = SC_Maths.Custom_lerp(_V3_scale, Vector3.zero, _AC_anim_hide.Evaluate(f/f_animation_length));
			f += Time.deltaTime;
			yield return null;
		}
		
		gameObject.SetActive(false);
	}
}
