/*
 * Each frame aims at the target, then adds a local rotation of _V3_offset.
 */
using UnityEngine;

public class SC_look_at_transform : MonoBehaviour {
	
	public Transform _T_target;
	
	public Vector3 _V3_offset;
	
	void Start(){
		
	}
	
	void Update(){
		transform.LookAt(_T_target);
		transform.Rotate(_V3_offset, Space.Self);
	}
}
