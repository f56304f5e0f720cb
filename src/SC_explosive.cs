/*
 * A pooled explosive that explodes on a hard enough impact and pushes nearby rigidbodies away. It
 * hands itself back to the manager either by exploding or by falling below a height limit. The
 * dead flag makes it report to the manager once per activation.
 */
using UnityEngine;

public class SC_explosive : MonoBehaviour {

	private SC_explosive_manager _sc_manager;
	private Rigidbody _Rigid;
	private bool _b_dead;

	private float _f_explosion_force = 8f;
	private float _f_explosion_radius = 1f;
	/// <summary>
	/// Compared with the squared relative speed, so impacts faster than about 6.3 units per second
	/// set it off.
	/// </summary>
	private float _f_trigger_force_sqr = 40f;

	// Use this for initialization
	void OnEnable () {
		if (!_Rigid) {
			_Rigid = GetComponent<Rigidbody>();
		}
		_Rigid.velocity = Vector3.zero;
		// Runs each time the pool reactivates it, giving a fresh random orientation and clearing
		// any leftover velocity.
		transform.rotation = Quaternion.Euler( Random.Range(0f,180f),Random.Range(0f,180f),Random.Range(0f,180f) );
		_b_dead = false;
	}

	void OnCollisionEnter(Collision col) {
		if (!_b_dead) {
			if (col.relativeVelocity.sqrMagnitude>_f_trigger_force_sqr) {
				Explode();
			}
		}
	}

	public void Explode () {
		_b_dead = true;

		Collider[] _ACol = Physics.OverlapSphere( transform.position, _f_explosion_radius );
		for (int i=0;i<_ACol.Length;i++) {
			// Skips its own collider so that only other bodies are pushed.
			if (_ACol[i].transform!=transform) {
				Rigidbody _Rigid_near = _ACol[i].GetComponent<Rigidbody>();
				if (_Rigid_near) {
					_Rigid_near.AddExplosionForce( _f_explosion_force, transform.position, _f_explosion_radius, 0.5f, ForceMode.VelocityChange );
				}
			}
		}

		SC_explosive_manager.INSTANCE.Depop_explosive( gameObject, true );	
	}
	
	void FixedUpdate () {
		if (!_b_dead) {
			// It has fallen out of the play area, so it is returned without particles or the
			// explosion sound.
			if (transform.position.y<-3f) {
				_b_dead = true;
				SC_explosive_manager.INSTANCE.Depop_explosive( gameObject, false );	
			}
		}
	}
}
