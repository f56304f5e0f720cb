/*
 * Turns a model to one of fifteen preset faces. Target_face stores the current rotation and the
 * face's Euler angles and restarts the timer, ignoring the face already chosen; Update then slerps
 * between them over 0.4 seconds.
 */
using UnityEngine;

public class SC_preview_viewer : MonoBehaviour
{
	public enum Face { Front, Front_top, Front_bottom, Front_left, Front_right, Back, Back_top, Back_bottom, Back_left, Back_right, Side_left, Side_left_top, Side_right, Side_right_top, Bottom }

	public Transform _T_model;

	/// <summary>
	/// One row per Face, in the enum's order.
	/// </summary>
	private Vector3[] _AV3_faces = {
		new Vector3(0f, 0f, 0f), new Vector3(30f, 0f, 0f), new Vector3(-30f, 0f, 0f), new Vector3(0f, 30f, 0f), new Vector3(0f, -30f, 0f),
		new Vector3(0f, 180f, 0f), new Vector3(30f, 180f, 0f), new Vector3(-30f, 180f, 0f), new Vector3(0f, 210f, 0f), new Vector3(0f, 150f, 0f),
		new Vector3(0f, 90f, 0f), new Vector3(30f, 90f, 0f), new Vector3(0f, -90f, 0f), new Vector3(30f, -90f, 0f), new Vector3(-90f, 0f, 0f) };

	private int _i_face = -1;
	private Quaternion _Q_start;
	private Quaternion _Q_target;
	private float _f = 0f;
	private float _f_anim_time = 0.4f;

	public void Target_face(Face face)
	{
		if((int)face == _i_face)
			return;

		_i_face = (int)face;
		_Q_start = _T_model.localRotation;
		_Q_target = Quaternion.Euler(_AV3_faces[_i_face]);
		_f = 0f;
	}

	void Update()
	{
		if(_i_face >= 0 && _f < _f_anim_time)
		{
			_f += Time.deltaTime;
			float t = Mathf.Clamp01(_f / _f_anim_time);
			// Smoothstep easing: a quarter of the time gives 0.156 of the turn, half gives 0.5.
			_T_model.localRotation = Quaternion.Slerp(_Q_start, _Q_target, t * t * (3f - 2f * t));
		}
	}
}
