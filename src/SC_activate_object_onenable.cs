/*
 * Mirrors this component's enabled state onto another object.
 */
using UnityEngine;

public class SC_activate_object_onenable : MonoBehaviour {

	public GameObject _GO_to_activate;
	
	void OnEnable(){
		_GO_to_activate.SetActive(true);
	}
	void OnDisable(){
		if(_GO_to_activate) _GO_to_activate.SetActive(false);
	}
}
