/*
 * Swings a kinematic arm from a closed pose to an open pose and back when something hits it, and
 * plays a sound as it opens. A collision starts one Shoot coroutine. The shooting flag blocks
 * further starts until the arm has closed again or the object is re-enabled.
 */
using UnityEngine;
using System.Collections;

public class SC_catapult : MonoBehaviour {

	[SerializeField] private Transform _T_close;
	[SerializeField] private Transform _T_open;
	[SerializeField] private Rigidbody _Rigid;
	[SerializeField] private AnimationCurve _AnC_open;
	[SerializeField] private AnimationCurve _AnC_close;
	private AudioSource _AS_source;

	private bool _b_shooting;

	/// <summary>
	/// Timings in seconds: the wait before swinging, the opening swing, the hold while open and the
	/// closing swing.
	/// </summary>
	private float _f_time_before_shoot = .5f;
	private float _f_time_to_open = .3f;
	private float _f_time_stay_open = 0.5f;
	private float _f_time_to_close = 1f;

	// Use this for initialization
	void Awake () {
		_AS_source = GameObject.FindGameObjectWithTag("Audio_source").GetComponent<AudioSource>();
	}

	void OnEnable() { // a shot stopped by a deactivation can be fired again
		_b_shooting = false;
	}

	void OnCollisionEnter(Collision col) {
		if (!_b_shooting) {
			_b_shooting = true;
			StartCoroutine( Shoot() );
		}
	}

	IEnumerator Shoot () {
		yield return new WaitForSeconds(_f_time_before_shoot);

		yield return null;
		float _f = 0f;
		float __f = _f_time_to_open;

		_AS_source.PlayOneShot( SC_menu_sounds.INSTANCE.CATAPULT, _AS_source.volume );

		while (_f<__f) {
			// The curve value is the Slerp fraction from closed to open, so a curve that passes 1
			// overshoots the open pose.
			_Rigid.MoveRotation( Quaternion.Slerp( _T_close.rotation, _T_open.rotation, _AnC_open.Evaluate(_f/__f) ) );
			_f += Time.deltaTime;
			yield return new WaitForFixedUpdate();
		}

		// Snaps to the curve's end value, because the loop stops before the fraction reaches 1.
		_Rigid.MoveRotation( Quaternion.Slerp( _T_close.rotation, _T_open.rotation, _AnC_open.Evaluate(1f) ) );

		yield return new WaitForSeconds(_f_time_stay_open);

		_f = 0f;
		__f = _f_time_to_close;

		while (_f<__f) {
			_Rigid.MoveRotation( Quaternion.Slerp( _T_open.rotation, _T_close.rotation, _AnC_close.Evaluate(_f/__f) ) );
			_f += Time.deltaTime;
			yield return new WaitForFixedUpdate();
		}

		_Rigid.MoveRotation( _T_close.rotation );
		
		// Only from here can a new collision start another shot.
		_b_shooting = false;
	}
}
