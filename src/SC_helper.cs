/*
 * Draws an outline and three corner buttons that follow a target's world size. Each Update sets
 * this object's scale to cancel the target's lossy scale. It then places four edge bars and three
 * buttons in local x/z, using the target's x scale as width and its y scale as height.
 * Show_buttons grows the buttons over 0.3 s, enables their colliders and then calls Hide_buttons.
 * Hide_buttons waits 1.75 s, disables the colliders, shrinks the buttons and deactivates them.
 * Both coroutines share the timer _f, and Update applies _f_button_scale every frame.
 */
using UnityEngine;
using System.Collections;

public class SC_helper : MonoBehaviour
{
	public bool _b_is_iphone;
	
	public Transform _T_target;
	public Transform _T_left;
	public Transform _T_right;
	public Transform _T_up;
	public Transform _T_down;
	public Transform _T_button_duplicate;
	public Transform _T_button_delete;
	public Transform _T_button_reverse;
	public bool _b_button_visible=false;
	private float _f;
	private float _f_button_scale;
	public AnimationCurve _AC_anim_show;
	public AnimationCurve _AC_anim_hide;

	void Start()
	{
		// This resets to hidden: scale 0, buttons inactive and colliders off.
		StopAllCoroutines();
		
		_f_button_scale=0;
		_f=0;
		
		_T_button_duplicate.gameObject.SetActive(false);
		_T_button_delete.gameObject.SetActive(false);
		_T_button_reverse.gameObject.SetActive(false);
		_T_button_duplicate.GetComponent<Collider>().enabled=false;
		_T_button_delete.GetComponent<Collider>().enabled=false;
		_T_button_reverse.GetComponent<Collider>().enabled=false;
		_b_button_visible=false;
	}

	void Update ()
	{
		// The y and z values are swapped. A target lossy scale of 2, 1, 4 gives 0.5, 0.25, 1.
		transform.localScale=new Vector3(1/_T_target.lossyScale.x,1/_T_target.lossyScale.z,1/_T_target.lossyScale.y);
		// The bars sit at the edge midpoints. Delete goes at (0,h), reverse at (w,h) and duplicate
		// at (w,0), lifted 0.005 so they render above the bars.
		_T_left.localPosition=new Vector3(0,0,_T_target.lossyScale.y*0.5f);
		_T_right.localPosition=new Vector3(_T_target.lossyScale.x,0,_T_target.lossyScale.y*0.5f);
		_T_up.localPosition=new Vector3(_T_target.lossyScale.x*0.5f,0,_T_target.lossyScale.y);
		_T_down.localPosition=new Vector3(_T_target.lossyScale.x*0.5f,0,0);
		_T_button_delete.localPosition=new Vector3(0,0.005f,_T_target.lossyScale.y);
		_T_button_reverse.localPosition=new Vector3(_T_target.lossyScale.x,0.005f,_T_target.lossyScale.y);
		_T_button_duplicate.localPosition=new Vector3(_T_target.lossyScale.x,0.005f,0);
		// A fixed world rotation keeps the buttons facing the same way, whatever the parent's
		// rotation.
		_T_button_duplicate.rotation=Quaternion.Euler(90,0,0);
		_T_button_delete.rotation=Quaternion.Euler(90,0,0);
		_T_button_reverse.rotation=Quaternion.Euler(90,0,0);
		_T_button_duplicate.localScale=Vector3.one*(_f_button_scale);
		_T_button_delete.localScale=Vector3.one*(_f_button_scale);
		_T_button_reverse.localScale=Vector3.one*(_f_button_scale);

		if(_b_is_iphone)
		{
			// Each bar is as long as its side. On iPhone the bars are 0.03 thick instead of 0.02.
			_T_left.localScale=new Vector3(_T_target.lossyScale.y,0.03f,0.03f);
			_T_right.localScale=new Vector3(_T_target.lossyScale.y,0.03f,0.03f);
			_T_up.localScale=new Vector3(_T_target.lossyScale.x,0.03f,0.03f);
			_T_down.localScale=new Vector3(_T_target.lossyScale.x,0.03f,0.03f);
		}
		else
		{
			_T_left.localScale=new Vector3(_T_target.lossyScale.y,0.02f,0.02f);
			_T_right.localScale=new Vector3(_T_target.lossyScale.y,0.02f,0.02f);
			_T_up.localScale=new Vector3(_T_target.lossyScale.x,0.02f,0.02f);
			_T_down.localScale=new Vector3(_T_target.lossyScale.x,0.02f,0.02f);
		}
	}
	
	public void Show_buttons()
	{
		_b_button_visible=true;
		// Stopping coroutines cancels a pending hide, so calling Show again restarts the visible
		// period. _f is not reset, so growth continues from whatever time the cancelled coroutine
		// left in it.
		StopAllCoroutines();
		StartCoroutine(Show_buttons_anim());
	}
	
	public void Hide_buttons()
	{
		StartCoroutine(Hide_buttons_anim());
	}
	
	IEnumerator Show_buttons_anim()
	{
		_T_button_duplicate.gameObject.SetActive(true);
		_T_button_delete.gameObject.SetActive(true);
		_T_button_reverse.gameObject.SetActive(true);
		float _f_time=0.3f;
		float target_size=0.64f;
		if(_b_is_iphone)
		{
			target_size=1.28f;
		}
		while(_f<_f_time)
		{
			_f_button_scale=SC_Maths.Custom_lerp(0f,target_size,_AC_anim_show.Evaluate(_f/_f_time));
			_f=_f+Time.deltaTime;
			yield return null;
		}
		_f_button_scale=target_size;
		// _f is reset so the hide coroutine can reuse it.
		_f=0;
		_T_button_duplicate.GetComponent<Collider>().enabled=true;
		_T_button_delete.GetComponent<Collider>().enabled=true;
		_T_button_reverse.GetComponent<Collider>().enabled=true;
		// The hide starts right after the growth ends, so the buttons stay full size for 1.75 s
		// unless Show is called again.
		Hide_buttons();
	}
	
	IEnumerator Hide_buttons_anim()
	{
		yield return new WaitForSeconds(1.75f);
		_T_button_duplicate.GetComponent<Collider>().enabled=false;
		_T_button_delete.GetComponent<Collider>().enabled=false;
		_T_button_reverse.GetComponent<Collider>().enabled=false;
		_b_button_visible=false;
		float _f_time=0.3f;
		// The shrink starts from the current button size.
		float start_size=_T_button_duplicate.localScale.x;
		while(_f<_f_time)
		{
			_f_button_scale=SC_Maths.Custom_lerp(start_size,0,_AC_anim_hide.Evaluate(_f/_f_time));
			_f=_f+Time.deltaTime;
			yield return null;
		}
		_f=0;
		_T_button_duplicate.gameObject.SetActive(false);
		_T_button_delete.gameObject.SetActive(false);
		_T_button_reverse.gameObject.SetActive(false);
	}
	void OnDisable()
	{
		// Stopping the coroutines and resetting the state means that the next enable starts with
		// the buttons hidden.
		StopAllCoroutines();
		_f_button_scale=0;
		_f=0;
        // Unity's bool conversion skips any button object that has already been destroyed.
        if(_T_button_duplicate.gameObject)
		{
			_T_button_duplicate.gameObject.SetActive(false);
		}
		if (_T_button_delete.gameObject)
		{
			_T_button_delete.gameObject.SetActive(false);
		}
		if (_T_button_reverse.gameObject)
		{
			_T_button_reverse.gameObject.SetActive(false);
        }
		_b_button_visible=false;
	}
}
