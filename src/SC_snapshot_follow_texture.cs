/*
 * Each LateUpdate keeps this camera at its starting offset from the target and copies the target's
 * rotation. It sets the orthographic half-height to half the target's x world scale, so the view
 * height equals that width.
 */
using UnityEngine;

public class SC_snapshot_follow_texture : MonoBehaviour
{
	public Transform _T_main_texture;
	Vector3 _V3_start_pos;
	
	void Start()
	{
		_V3_start_pos = transform.position-_T_main_texture.position;
	}
	
	void LateUpdate()
	{
		transform.position = _T_main_texture.position + _V3_start_pos;
		transform.rotation = _T_main_texture.rotation;
		GetComponent<Camera>().orthographicSize = _T_main_texture.lossyScale.x*0.5f;
	}
}
