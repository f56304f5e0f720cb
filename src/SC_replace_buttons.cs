/*
 * Replace keeps each button at its viewport position but moves it to depth _f_ground_height. It
 * scales the button by ground height over 4.62, so 9.24 doubles it. It also sets the trigger
 * materials' X bounds to ±tan(_f_angle)·height.
 */
using UnityEngine;

public class SC_replace_buttons : MonoBehaviour {

	private static SC_replace_buttons _instance;

	[SerializeField] private Camera _Cam;
	[SerializeField] private Transform[] _AT_buttons; // buttons to move to the floor
	private Vector3[] _AV3_size_start;
	[SerializeField] private Renderer[] _ARenders; // replace distortion

	private float _f_ref_floor = 4.62f;

	// start fore focal start
	private float _f_angle = 16.288774f;

	public static SC_replace_buttons INSTANCE{
		get{
			return _instance;
		}
	}

	void Start(){
		_instance = this;
		// Start sizes are captured once, so repeated Replace calls do not compound.
		_AV3_size_start = new Vector3[_AT_buttons.Length];
		for(int i=0; i<_AT_buttons.Length; i++){
			_AV3_size_start[i] = _AT_buttons[i].localScale;
		}
	}

	// replace buttons according to ground height
	public void Replace(float _f_ground_height){

		for(int i=0; i<_AT_buttons.Length; i++){
			Vector3 _bvec = _Cam.WorldToViewportPoint(_AT_buttons[i].position);
			_AT_buttons[i].position = _Cam.ViewportToWorldPoint ( new Vector3(_bvec.x, _bvec.y, _f_ground_height) );
			
			_AT_buttons[i].localScale = _AV3_size_start[i] * _f_ground_height / _f_ref_floor;
		}
		
		// distortion of triggers
		float _f_dist = Mathf.Tan(_f_angle * Mathf.Deg2Rad) * _f_ground_height;
		for(int i=0; i<_ARenders.Length; i++){
			// Setting sharedMaterial changes every renderer that uses that material.
			_ARenders[i].sharedMaterial.SetFloat("_PosMinX", -_f_dist);
			_ARenders[i].sharedMaterial.SetFloat("_PosMaxX", _f_dist);
		}
	}
}
