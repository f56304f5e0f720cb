/*
 * Gives the renderer one shared material while the object is enabled and another while it is
 * disabled.
 */
using UnityEngine;

public class SC_change_mat_onenable : MonoBehaviour {

	[SerializeField] private Renderer _Render;
	[SerializeField] private Material _Mat_on;
	[SerializeField] private Material _Mat_off;

	void OnEnable () {
		_Render.sharedMaterial = _Mat_on;
	}

	void OnDisable () {
		_Render.sharedMaterial = _Mat_off;
	}
}
