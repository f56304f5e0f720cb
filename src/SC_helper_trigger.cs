/*
 * Drives a hatch that opens while kinematic objects tagged Potatoy sit in its trigger and closes
 * when they leave. Any such object that stops being kinematic is shoved toward a hole point. A
 * full open toggles two sets of objects and spawns prefab copies, and closing reverses the
 * toggles. Each entry point stops every running coroutine on this component before starting its
 * own, so only one hatch motion runs at a time and each new request starts from the hatch's
 * current angle. Call_hatch and Call_hatch_semi give a full or partial open followed by a close
 * after one second.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SC_helper_trigger : MonoBehaviour {

	public Transform _T_hole_pos;
	public Transform _T_hatch;
	private Rigidbody _Rigid_hatch;
	public Transform _T_hatch_open;
	public Transform _T_hatch_close;

	private float _f_angle_max;
	private float _f_angle_diff;

	private List<Rigidbody> _LRb = new List<Rigidbody>();

	[SerializeField] private GameObject[] _AGO_to_instantiate;
	[SerializeField] private GameObject[] _AGO_to_activate;
	[SerializeField] private GameObject[] _AGO_to_deactivate;

	public AnimationCurve _AnC_open;
	public AnimationCurve _AnC_close;
	public AnimationCurve _AnC_open_idle;
	public AnimationCurve _AnC_close_idle;

	private AudioSource _AS_source;

	private float _f_time_max_close = 0.5f;
	private float _f_time_max_open = 0.3f;

	[SerializeField] private bool _b_open_semi = true;
	private float _f_delay_open_semi = 7f;
	private float _f_delay_open_semi_max = 12f;
	private float _f_delay_open_semi_min = 5f;

	void Awake () {
		// _f_angle_max is the full angle times the open curve's end value, and _f_angle_diff keeps
		// the remainder; both feed the timing formulas in the open and close coroutines. Example:
		// a full angle of 90 with a curve end of 1 gives a max of 90 and a diff of 0.
		_f_angle_diff = Quaternion.Angle( _T_hatch_open.rotation, _T_hatch_close.rotation );
		_f_angle_max = _f_angle_diff * _AnC_open.Evaluate(1f);
		_f_angle_diff -= _f_angle_max;

		_AS_source = GameObject.FindGameObjectWithTag("Audio_source").GetComponent<AudioSource>();

		_f_delay_open_semi = Random.Range(_f_delay_open_semi_min, _f_delay_open_semi_max ); 

		_Rigid_hatch = _T_hatch.GetComponent<Rigidbody>();
	}

	void Update () {
		for (int i=0;i<_LRb.Count;i++) {
			// An object that has become non-kinematic is pushed once with an impulse of 3 toward
			// the hole and removed from the list. When the list empties, the hatch opens fully
			// without sound and closes after one second.
			if (!_LRb[i].isKinematic) {
				_LRb[i].AddForce( Vector3.Normalize(_T_hole_pos.position-_LRb[i].transform.position)*3f, ForceMode.Impulse );
				_LRb.RemoveAt(i);
				if (_LRb.Count==0) {
					StopAllCoroutines ();
					StartCoroutine( Close_hatch_delay( 1f ) );
				}
			}
		}
	}

	void OnTriggerEnter(Collider col) {
		Rigidbody _Rigid = col.GetComponent<Rigidbody>();
		if (_Rigid) {
			if (_Rigid.isKinematic) {
				if (col.CompareTag("Potatoy")) {
					//add to rigid list
					if (_LRb.Count==0) {
						StopAllCoroutines ();
						StartCoroutine( Open_hatch() );
					}
					_LRb.Add( _Rigid );
				}
			}
		}
	}

	void OnTriggerExit(Collider col) {
		Rigidbody _Rigid = col.GetComponent<Rigidbody>();
		if (_Rigid) {
			if (_Rigid.isKinematic) {
				if (col.CompareTag("Potatoy")) {
					// The hatch closes only when the last listed object leaves.
					if (_LRb.Count>0) {
						_LRb.Remove( _Rigid );
						if (_LRb.Count==0) {
							StopAllCoroutines ();
							StartCoroutine( Close_hatch( _AnC_close ) );
						}
					}
				}
			}
		}
	}

	public void Call_hatch () {
		StopAllCoroutines ();
		StartCoroutine( Close_hatch_delay( 1f , false, true ) );
	}

	public void Call_hatch_semi ( float delay_start=0f ) {
		StopAllCoroutines ();
		StartCoroutine( Close_hatch_delay( 1f, true, true, delay_start ) );
	}

	IEnumerator Open_hatch ( bool sound=true ) {
		yield return null;

		// Starts the timer part-way so that a partly open hatch finishes from its current angle.
		// With a full angle of 90, a max of 90, a diff of 0 and a 0.3 second open, a hatch 45
		// degrees from open starts at 0.3 - 45/90*0.3 = 0.15, leaving 0.15 seconds.
		float _f = _f_time_max_open - (Quaternion.Angle (_T_hatch.rotation, _T_hatch_open.rotation) - _f_angle_diff) / _f_angle_max * _f_time_max_open;
		float __f = _f_time_max_open;

		if (sound) {
			_AS_source.PlayOneShot( SC_menu_sounds.INSTANCE.HATCH_OPEN, _AS_source.volume );
		}

		while (_f<__f) {
			_Rigid_hatch.MoveRotation( Quaternion.Slerp( _T_hatch_close.rotation, _T_hatch_open.rotation, _AnC_open.Evaluate(_f/__f) ) );
			_f += Time.deltaTime;
			yield return new WaitForFixedUpdate();
		}

		_Rigid_hatch.MoveRotation( Quaternion.Slerp( _T_hatch_close.rotation, _T_hatch_open.rotation, _AnC_open.Evaluate(1f) ) );

		// The toggles and spawns happen only after a full open; the semi open skips them.
		Activate_object();
	}

	IEnumerator Open_hatch_semi ( bool sound=true ) {
		float _f = _f_time_max_open - (Quaternion.Angle (_T_hatch.rotation, _T_hatch_open.rotation) - _f_angle_diff) / _f_angle_max * _f_time_max_open;
		float __f = _f_time_max_open;

		if (sound) {
			_AS_source.PlayOneShot( SC_menu_sounds.INSTANCE.HATCH_OPEN, _AS_source.volume );
		}

		while (_f<__f) {
			// Same timing, but the idle curve is scaled by 0.2, so the hatch opens only about a
			// fifth of the way.
			_Rigid_hatch.MoveRotation( Quaternion.Slerp( _T_hatch_close.rotation, _T_hatch_open.rotation, _AnC_open_idle.Evaluate(_f/__f)*0.2f ) );
			_f += Time.deltaTime;
			yield return new WaitForFixedUpdate();
		}
		_Rigid_hatch.MoveRotation( Quaternion.Slerp( _T_hatch_close.rotation, _T_hatch_open.rotation, _AnC_open_idle.Evaluate(1f)*0.2f ) );
	}

	IEnumerator Close_hatch ( AnimationCurve anim ) {
		float _f = 0f;
		// The close duration scales with the current angle to closed. With a max of 90, a hatch 90
		// degrees out takes the full 0.5 seconds and one 30 degrees out takes about 0.17.
		float __f = Quaternion.Angle (_T_hatch.rotation, _T_hatch_close.rotation) / _f_angle_max * _f_time_max_close;
		// Starts from the current pose, so a close that interrupts an open runs from wherever the
		// hatch stopped.
		Quaternion _Q_start = _T_hatch.rotation;
		
		_AS_source.PlayOneShot( SC_menu_sounds.INSTANCE.HATCH_CLOSE, _AS_source.volume );

		while (_f<__f) {

			_Rigid_hatch.MoveRotation( Quaternion.Slerp( _Q_start, _T_hatch_close.rotation, anim.Evaluate(_f/__f) ) );
			_f += Time.deltaTime;
			yield return new WaitForFixedUpdate();
		}
		_Rigid_hatch.MoveRotation( _T_hatch_close.rotation );

		Deactivate_object();
	}

	IEnumerator Close_hatch_delay ( float delay, bool open_semi=false, bool play_sound=false, float delay_start=0f ) {
		if (delay_start>0f) {
			yield return new WaitForSeconds(delay_start);
		}
		if (open_semi) {
			// Waits for the open coroutine to finish before the delay and the close.
			yield return StartCoroutine( Open_hatch_semi( play_sound ) );
		}else {
			yield return StartCoroutine( Open_hatch( play_sound ) );
		}
		yield return new WaitForSeconds(delay);
		if (open_semi) {
			// Not yielded, so this coroutine ends as the close begins. The idle close curve pairs
			// with the semi open.
			StartCoroutine( Close_hatch( _AnC_close_idle ) );
		}else {
			StartCoroutine( Close_hatch( _AnC_close ) );
		}
	}

	void Activate_object () {
		for (int i=0;i<_AGO_to_activate.Length;i++) {
			_AGO_to_activate[i].SetActive(true);
		}
		for (int i=0;i<_AGO_to_deactivate.Length;i++) {
			_AGO_to_deactivate[i].SetActive(false);
		}

		// A new copy of each prefab is spawned on every full open.
		for (int i=0;i<_AGO_to_instantiate.Length;i++) {
			Instantiate( _AGO_to_instantiate[i] );
		}
	}

	void Deactivate_object () {
		for (int i=0;i<_AGO_to_activate.Length;i++) {
			_AGO_to_activate[i].SetActive(false);
		}
		for (int i=0;i<_AGO_to_deactivate.Length;i++) {
			_AGO_to_deactivate[i].SetActive(true);
		}
	}
}
