/*
 * Dial that turns with horizontal drags, splits a full turn into _i_nb equal sectors, and tells
 * SC_photo whenever the current sector changes. Another component must call Start_drag; Update
 * ends the drag when the button is released or more than one touch appears. The dial then coasts
 * and snaps to its sector's angle. _T_rotation_quad mirrors the visual's rotation, and
 * _T_rotation_target holds the snap angle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SC_photo_wheel : MonoBehaviour
{
	public SC_photo _sc_photo;
	public Camera _Cam_mode;
	public Transform _T_visual;
	public Transform _T_rotation_target;
	public Transform _T_rotation_quad;

	public int _i_index = 0;
	private int _i_last = 0;
	public int _i_nb;

	private float _f_clamp_angle;
	private float _f_x_current,_f_x_last;
	private float _f_speed;
	private bool _b_dragged;

	private Vector3 _V3_angles = new Vector3(0,0,0);
    
    void Start () 
	{
		// Sector size in degrees; for example, 8 sectors give 45.
		_f_clamp_angle = 360.0f/_i_nb;
	}

	 void Update ()
	{
		if(_b_dragged)
		{
			if(Input.GetMouseButton(0) && Input.touches.Length<=1)
			{
				_f_x_current = _Cam_mode.ScreenToWorldPoint(Input.mousePosition).x;
				_f_speed = _f_x_last - _f_x_current;
				// Moving left by one world unit adds 15 degrees. C# % keeps the sign, so the angle
				// can be negative.
				_V3_angles = new Vector3(0,0,(_V3_angles.z + _f_speed*15.0f)%360.0f);
				_T_visual.eulerAngles=_V3_angles;

				_T_rotation_quad.localEulerAngles=_V3_angles;

				// Sectors are centred on multiples of the sector size. With 45-degree sectors, 30
				// gives floor(52.5/45) = 1, 350 gives 8 % 8 = 0, and -30 gives -1, which the next
				// line turns into 7.
				_i_index = Mathf.FloorToInt((_f_clamp_angle*0.5f + _V3_angles.z)/_f_clamp_angle) % _i_nb;

				if (_i_index < 0){_i_index+=_i_nb;}

				if (_i_last!=_i_index){_sc_photo.Change_index(transform,_i_index);}
				_i_last = _i_index;

				_f_x_last = _f_x_current;
			}
			else
			{
				Stop_drag();
			}
		}
	}

	public void Start_drag ()
	{
		_f_x_current = _Cam_mode.ScreenToWorldPoint(Input.mousePosition).x;
		_b_dragged=true;
		_f_speed=0.0f;
		_f_x_last=_f_x_current;
		// Stops a coast or snap that is still running so it cannot fight the new drag.
		StopAllCoroutines ();
			
	}

	void Stop_drag ()
	{
		_b_dragged = false;
		StartCoroutine(Clamp_rot(_f_speed));
	}

	/// <summary>
	/// Coasts at the release speed, which decays at rate deltaTime*5 until its size is 0.01 or
	/// less, then slerps over 0.15 s to the angle index × sector size.
	/// </summary>
	IEnumerator Clamp_rot (float speed)
	{

		while(Mathf.Abs(speed)>0.01f)
		{
			
			_V3_angles = new Vector3(0,0,(_V3_angles.z + speed*15.0f)%360.0f);
			_T_visual.eulerAngles = _V3_angles;
			_T_rotation_quad.localEulerAngles = _T_visual.localEulerAngles;

			_i_index = Mathf.FloorToInt((_f_clamp_angle*0.5f + _V3_angles.z)/_f_clamp_angle) % _i_nb;
			if (_i_index < 0){_i_index+=_i_nb;}
			if (_i_last!=_i_index){_sc_photo.Change_index(transform,_i_index);}
			_i_last = _i_index;

			speed = Mathf.Lerp(speed,0.0f,Time.deltaTime*(5));

			yield return null;
		}

		float f=0.0f;
		float _f = 0.15f;
		_V3_angles = new Vector3(0,0, _i_index * _f_clamp_angle);
		_T_rotation_target.eulerAngles=_V3_angles;
		Quaternion start = _T_visual.rotation;
		while(f<_f)
		{	
			

			_T_visual.rotation = Quaternion.Slerp(start,_T_rotation_target.rotation,f/_f);
			_T_rotation_quad.localRotation = _T_visual.localRotation;

			f+=Time.deltaTime;
			yield return null;
		}  
		_T_visual.rotation= _T_rotation_target.rotation;
		_T_rotation_quad.localEulerAngles = _T_visual.localEulerAngles;

	}

	/// <summary>
	/// Advances one sector, reports the new index before animating, and then slerps over 0.15 s to
	/// that sector's angle.
	/// </summary>
	public IEnumerator Auto_rotate ()
	{
		_i_index = (_i_index + 1)%_i_nb;
		if (_i_index < 0){_i_index+=_i_nb;}

		if (_i_last!=_i_index){_sc_photo.Change_index(transform,_i_index);_i_last=_i_index;}
		
		_V3_angles = new Vector3(0,0, _i_index * _f_clamp_angle);
		_T_rotation_target.eulerAngles=_V3_angles;
		Quaternion start = _T_visual.rotation;


		float f=0.0f;
		float _f = 0.15f;
		while(f<_f)
		{	
			_T_visual.rotation = Quaternion.Slerp(start,_T_rotation_target.rotation,f/_f);
			_T_rotation_quad.localRotation = _T_visual.localRotation;

			f+=Time.deltaTime;
			yield return null;
		}  

		_T_visual.rotation= _T_rotation_target.rotation;
		_T_rotation_quad.localEulerAngles = _T_visual.localEulerAngles;



	}
}
