/*
 * Public hooks that activate or deactivate one referenced object, or destroy this one.
 */
using UnityEngine;

public class SC_enabler_disabler : MonoBehaviour {

	public GameObject _GO;

	public void Enable () {
		_GO.SetActive(true);
	}

	public void Disable () {
		_GO.SetActive(false);
	}

	public void Kill () {
		Destroy(gameObject);
	}
}
