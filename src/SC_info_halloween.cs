/*
 * A one-time info panel. On the first run it sets a PlayerPrefs flag and stays; on later runs it
 * destroys itself. Its renderers get their own material copies, so a click on the exit button can
 * fade them out over one second before the object is destroyed.
 */
using UnityEngine;
using System.Collections;

public class SC_info_halloween : MonoBehaviour {

	[SerializeField] private Transform _T_button_exit;
	[SerializeField] private Camera _Cam;
	[SerializeField] private Renderer[] _ARenders;
	private Material[] _AMats;

	private bool _b_enable = true;

	// Use this for initialization
	void Start () {
		if (PlayerPrefs.GetInt("Info_Halloween",0)==0) {
			PlayerPrefs.SetInt("Info_Halloween",1);
		}else {
			Destroy(gameObject);
		}
		_AMats = new Material[_ARenders.Length];
		for (int i=0;i<_ARenders.Length;i++) {
			// The copies keep the fade from changing the shared asset used by other renderers.
			_AMats[i] = new Material( _ARenders[i].sharedMaterial );
			_ARenders[i].sharedMaterial = _AMats[i];
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (_b_enable) {
			if (Input.GetMouseButtonDown(0)) {
				Ray _ray = _Cam.ScreenPointToRay( Input.mousePosition );
				RaycastHit _RaycastHit;

				if (Physics.Raycast( _ray, out _RaycastHit )) {
					if (_RaycastHit.transform==_T_button_exit) {
						// Clearing the flag stops further clicks from starting a second fade.
						_b_enable = false;
						StartCoroutine( Hide_anim() );
					}
				}
			}
		}
	}

	IEnumerator Hide_anim () {
		float _f = 0f;
		float __f = 1f;

		float alpha = 1f;
		while (_f<__f) {
			// Alpha drops from 1 to 0 over one second while the RGB values stay as they were.
			alpha = Mathf.Lerp( 1f, 0f, _f/__f );
			for (int i=0;i<_AMats.Length;i++) {
				_AMats[i].color = new Color( _AMats[i].color.r, _AMats[i].color.g, _AMats[i].color.b, alpha );
			}

			_f += Time.deltaTime;
			yield return null;
		}

		Destroy( gameObject );
	}
}
