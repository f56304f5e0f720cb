/*
 * Shows the backdrop picked by a wheel as a quad on the photo camera. A press that hits the wheel
 * starts its drag; Change_index, for that wheel only, puts the new step's backdrop behind the
 * current one and hands the old one to its SC_background.
 */
using UnityEngine;
using System.Collections;

public class SC_photo : MonoBehaviour {

	public SC_photo_wheel _sc_wheel;
	public Camera _Cam;
	public LayerMask _LM_wheel;

	public Camera _Cam_photo; // backgrounds are put under it
	public GameObject _GO_background;
	public Texture2D[] _AT2D_backgrounds; // one per wheel step

	private Transform _T_background;
	private RaycastHit _RH;

	void Start(){
		_T_background = New_background(_sc_wheel._i_index, 3f);
		// Fills the view at distance 3: 2·tan(fov/2)·3, so a 60° field gives about 3.46.
		float _f_size = Mathf.Tan(Mathf.Deg2Rad * _Cam_photo.fieldOfView * 0.5f) * 2f * 3f;
		_T_background.localScale = new Vector3(_f_size, _f_size, _f_size);
	}

	void Update(){
		if(Input.GetMouseButtonDown(0) && Input.touches.Length <= 1){
			if(Physics.Raycast(_Cam.ScreenPointToRay(Input.mousePosition), out _RH, 200f, _LM_wheel) && _RH.transform == _sc_wheel.transform){
				_sc_wheel.Start_drag();
			}
		}
	}

	public void Change_index(Transform wheel, int index){
		if(wheel != _sc_wheel.transform) return;

		// the new one behind, the previous one thrown out
		Transform T = New_background(index, 4f);
		T.GetComponent<SC_background>().Set(_T_background);
		_T_background = T;
	}

	Transform New_background(int index, float z){
		GameObject go = (GameObject)Instantiate(_GO_background);
		go.transform.parent = _Cam_photo.transform;
		go.transform.localPosition = new Vector3(0f, 0f, z);
		go.transform.localRotation = Quaternion.identity;
		go.GetComponent<Renderer>().material.mainTexture = _AT2D_backgrounds[index];
		return go.transform;
	}
}
