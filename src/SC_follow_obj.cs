/*
 * Each LateUpdate keeps this object at the offset from the target captured by Set, then zeroes its
 * local y.
 */
using UnityEngine;

public class SC_follow_obj : MonoBehaviour {
	
	private Transform _T_target;
	private Vector3 _V3_offset;

	public void Set(Transform target){
		_T_target = target;
		_V3_offset = transform.position - target.position;
	}
	void LateUpdate(){
		if(_T_target){
			transform.position = _T_target.position + _V3_offset;
			transform.localPosition = new Vector3(transform.localPosition.x, 0, transform.localPosition.z);
		}
	}
}
