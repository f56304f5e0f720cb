/*
 * Scales a background to fill its parent camera's view and slides a given transform off-screen.
 * Set fits this object, stores the target and starts Eject_target. Eject_target moves the target
 * for 0.3 seconds, then pushes this object to depth 3, refits it, and destroys the target and its
 * material.
 */
using System;
using UnityEngine;
using System.Collections;

public class SC_background : MonoBehaviour
{
	public AnimationCurve _AC_anim; // Y & Z

	private Transform _T_target_to_move;
	
	public void Set(Transform T)
	{
		// View height at depth z is 2·tan(fov/2)·z; a fov of 60 and z of 3 give about 3.46. The
		// parent must have a Camera.
		float _size = Mathf.Tan(Mathf.Deg2Rad* ((transform.parent.GetComponent<Camera>().fieldOfView) * 0.5f)) * 2f * transform.localPosition.z;
		transform.localScale = new Vector3(_size,_size,_size);

		_T_target_to_move = T;

		StartCoroutine(Eject_target());
	}

	IEnumerator Eject_target()
	{
		float _f = 0;
		float _f_timeout = 0.3f;

		int i = UnityEngine.Random.Range(0,4);
		Vector3 _v_target = new Vector3(5,0,0); // right
		Vector3 _v_current = Vector3.zero;
		if(i == 1)
		{
			_v_target = new Vector3(-5,0,0); // Left
		}
		else if(i == 2)
		{
			_v_target = new Vector3(0,5,0); // up
		}
		else if(i == 3)
		{
			_v_target = new Vector3(0,-5,0); // down
		}

		while(_f < _f_timeout) 
		{
			_v_current = SC_Maths.Custom_lerp(Vector3.zero,_v_target,_AC_anim.Evaluate(_f/_f_timeout));
			_T_target_to_move.localPosition = new Vector3(_v_current.x,_v_current.y,_T_target_to_move.localPosition.z);

			_f += Time.deltaTime;
			yield return null;
		}
		transform.localPosition = new Vector3(transform.localPosition.x,transform.localPosition.y,3);
		float _size = Mathf.Tan(Mathf.Deg2Rad* ((transform.parent.GetComponent<Camera>().fieldOfView) * 0.5f)) * 2f * transform.localPosition.z;
		transform.localScale = new Vector3(_size,_size,_size);
		Destroy(_T_target_to_move.GetComponent<Renderer>().material);
		Destroy(_T_target_to_move.gameObject);
	}
}
