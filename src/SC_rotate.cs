/*
 * In FixedUpdate, spins about local up at _f_rotate_speed degrees per second and passes the
 * rotation to the optional rigidbody.
 */
using UnityEngine;

public class SC_rotate : MonoBehaviour {
	
	public Rigidbody _Rigidbody;
	public float _f_rotate_speed = 10.0f;

	void FixedUpdate(){

		transform.Rotate(Vector3.up, _f_rotate_speed * Time.deltaTime, Space.Self);

		if(_Rigidbody){
			_Rigidbody.MoveRotation(transform.rotation);
		}
	}
}
