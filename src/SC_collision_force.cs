/*
 * Pushes a colliding rigidbody down by 2 units of velocity, unless it is already falling faster
 * than 1.
 */
using UnityEngine;

public class SC_collision_force : MonoBehaviour {

	void OnCollisionEnter(Collision col) {
		Rigidbody _Rigid = col.gameObject.GetComponent<Rigidbody>();
		
		if (_Rigid) {
			if (_Rigid.velocity.y > -1f) {
				_Rigid.AddForce(0f, -2f, 0f, ForceMode.VelocityChange);
			}
		}
	}
}
