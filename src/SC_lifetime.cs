/*
 * Counts down a set lifetime from each enable, then destroys or deactivates its object.
 */
using UnityEngine;

public class SC_lifetime : MonoBehaviour {

	[SerializeField] private bool _b_destroy;
	[SerializeField] private float _f_lifetime=3f;
	private float _f_lifetime_set;

	void Awake () {
		// Stored so that OnEnable can restore the full lifetime when the object is reused.
		_f_lifetime_set = _f_lifetime;
	}

	void Update () {

		_f_lifetime -= Time.deltaTime;
		if (_f_lifetime<0f) {
			if (_b_destroy) {
				Destroy(gameObject);
			}else {
				gameObject.SetActive(false);
			}
		}
	}

	void OnEnable () {
		_f_lifetime = _f_lifetime_set;
	}
}
