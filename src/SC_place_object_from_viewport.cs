/*
 * Places the object once at main-camera viewport point _V3_pos, then removes this component.
 */
using UnityEngine;

public class SC_place_object_from_viewport : MonoBehaviour {

	public Vector3 _V3_pos;

	private Camera _Cam;

	void Start () {
		_Cam = Camera.main;
		this.transform.position = _Cam.ViewportToWorldPoint (_V3_pos);
		Destroy (this);
	}

}
