/*
 * Turns a color wheel by dragging and snaps it to a color segment. Set must run before any drag,
 * because it computes the segment angle from _i_nb_colors. Start_drag records where the drag
 * began. While the button stays down with fewer than two touches, Update rotates the visual by how
 * far the pointer's world z moved since the last frame. On release, Clamp_rot lets the wheel coast
 * to a stop and then slerps it onto the nearest segment. Whenever the segment index changes, the
 * paint mode receives it through Change_color_set, together with the turn direction.
 */
using UnityEngine;
using System.Collections;

public class SC_color_wheel : MonoBehaviour
{
	public SC_paint_mode _sc_paint_mode;
	public Camera _Cam_mode;
	public Transform _T_visual;
	public Transform _T_rotation_target;
	public int _i_color_index=0;
	private int _i_last_color;
	public int _i_nb_colors;
	private float _f_clamp_angle;
	private float _f_z_current;
	private float _f_z_last;
	private float _f_speed;
	private bool _b_dragged;
	private Vector3 _V3_angles=new Vector3(0,0,270);

	public void Set()
	{
		_f_clamp_angle=360.0f/_i_nb_colors;
	}

	void Update()
	{
		if(_b_dragged&&_sc_paint_mode._sc_save.b_enable)
		{
			if(Input.GetMouseButton(0)&&Input.touches.Length<2)
			{
				_f_z_current=_Cam_mode.ScreenToWorldPoint(Input.mousePosition).z;
				
				_f_speed=(_f_z_current-_f_z_last);
				// Each world unit of pointer movement adds 45 degrees. The % keeps the angle
				// within (-360, 360), and it can be negative.
				_V3_angles=new Vector3((_V3_angles.x+(_f_speed*45))%360,0,270);
				_T_visual.eulerAngles=_V3_angles;

				// The half-segment offset centers each segment on its index angle. With 8 colors
				// the segment is 45: an angle of 100 gives floor(122.5/45)=2, and -100 gives
				// floor(-77.5/45)=-2, which the next step turns into 6.
				_i_color_index=Mathf.FloorToInt(((_f_clamp_angle*0.5f)+_V3_angles.x)/_f_clamp_angle)%_i_nb_colors;
				if(_i_color_index<0)
				{
					_i_color_index+=_i_nb_colors;
				}
				if(_i_last_color!=_i_color_index)
				{
					// The paint mode is told only when the index changes, not on every frame of
					// rotation.
					_sc_paint_mode.Change_color_set(_i_color_index, _f_speed>0);
				}
				_i_last_color=_i_color_index;
				_f_z_last=_f_z_current;
			}
			else
			{
				Stop_drag();
			}
		}
	}
	
	public void Start_drag(Vector3 hit_pos)
	{
		_f_z_current=hit_pos.z;
		_b_dragged=true;
		_f_speed=0;
		_f_z_last=_f_z_current;
		// A new drag cancels any coast or snap that is still running.
		StopAllCoroutines();
	}
	
	void Stop_drag()
	{
		_b_dragged=false;
		StartCoroutine(Clamp_rot(_f_speed));
	}
	
	IEnumerator Clamp_rot(float speed)
	{
		// The speed decays toward 0 by a factor of deltaTime*5 each frame, and coasting ends once
		// it drops below 0.01.
		while(Mathf.Abs(speed)>0.01f)
		{
			_V3_angles=new Vector3((_V3_angles.x+(speed*45))%360,0,270);
			_T_visual.eulerAngles=_V3_angles;

			_i_color_index=Mathf.FloorToInt(((_f_clamp_angle*0.5f)+_V3_angles.x)/_f_clamp_angle)%_i_nb_colors;
			if(_i_color_index<0)
			{
				_i_color_index+=_i_nb_colors;
			}
			if(_i_last_color!=_i_color_index)
			{
				_sc_paint_mode.Change_color_set(_i_color_index, speed>0);
			}
			_i_last_color=_i_color_index;
			speed=Mathf.Lerp(speed,0,Time.deltaTime*5);
			yield return null;
		}
		
		float _f=0;
		float _f_time=0.15f;
		// _T_rotation_target only holds the snapped rotation, index times segment angle, so that
		// it can be used as the slerp end.
		_V3_angles=new Vector3(_i_color_index*_f_clamp_angle,0,270);
		_T_rotation_target.eulerAngles=_V3_angles;
		Quaternion start=_T_visual.rotation;
		while(_f<_f_time)
		{
			_T_visual.rotation=Quaternion.Slerp(start, _T_rotation_target.rotation, (_f/_f_time));
			_f=_f+Time.deltaTime;
			yield return null;
		}
		_T_visual.rotation=_T_rotation_target.rotation;
	}
}
