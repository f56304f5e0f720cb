/*
 * A two-step quit button. A first tap on this object shows the confirm panel and its pressed
 * texture. Further taps are then checked against cancel, which restores the first state, and
 * confirm, which plays a sound and asks the main manager to load _s_level.
 */
using UnityEngine;
using System.Collections;

public class SC_load_scene_button : MonoBehaviour {

	public Camera _Cam;
	public string _s_level;
	public LayerMask _LM;

	private Texture2D _T2D_start;
	public Texture2D _T2D_pressed;

	public AudioClip _AC_sound;
	private AudioSource _AS_source;

	public GameObject _GO_confirm_quit;
	private bool _b_wait_for_quit_confirm = false;

	public Transform _T_cancel;
	public Transform _T_confirm;

	private SC_potatoy_main_manager _sc_main;

	void Start(){
		_T2D_start = (Texture2D) GetComponent<Renderer>().material.mainTexture;
		// The tagged audio source and main manager must exist when Start runs.
		_AS_source = GameObject.FindGameObjectWithTag("Audio_source").GetComponent<AudioSource>();
		_sc_main = GameObject.FindGameObjectWithTag("Main_manager").GetComponent<SC_potatoy_main_manager>();
	}

	void Update(){

		// wait for confirm - state 2

		if(_b_wait_for_quit_confirm){
			// Multi-touch presses are ignored in both states.
			if(Input.GetMouseButtonDown(0) && Input.touches.Length <= 1){

				Ray _ray = _Cam.ScreenPointToRay(Input.mousePosition);
				RaycastHit _RH;

				if( Physics.Raycast(_ray, out _RH, 200.0f, _LM.value) ){
					
					// cancel (state 1)
					if(_RH.transform == _T_cancel){
						_b_wait_for_quit_confirm = false;
						_GO_confirm_quit.SetActive(false);
						GetComponent<Renderer>().material.mainTexture = _T2D_start;
					}

					// proceed quit (confirm)
					else if(_RH.transform == _T_confirm){
						_GO_confirm_quit.SetActive(false);
						// The wait flag stays set, so later taps are still routed to the confirm
						// branch.
						StartCoroutine( Load() );
						GetComponent<Renderer>().material.mainTexture = _T2D_start;
					}
				}
			}
		}

		// part 1 - state 1

		else{

			if(Input.GetMouseButtonDown(0) && Input.touches.Length <= 1){
			
				Ray _ray = _Cam.ScreenPointToRay(Input.mousePosition);
				RaycastHit _RH;
					
				if( Physics.Raycast(_ray, out _RH, 200.0f, _LM.value) && _RH.transform == transform){
					GetComponent<Renderer>().material.mainTexture = _T2D_pressed;
					_GO_confirm_quit.SetActive(true);
					_b_wait_for_quit_confirm = true;
				}
			}
			// After a hit on the button the state has already switched, so this reset only follows
			// presses that missed it.
			if(Input.GetMouseButtonUp(0) && Input.touches.Length <= 1){
				GetComponent<Renderer>().material.mainTexture = _T2D_start;
			}
		}
	}
	IEnumerator Load(){

		_AS_source.PlayOneShot(_AC_sound);

		// unload scene then load button scene (prefab)
		_sc_main.Load_level(_s_level, string.Empty, true);

		yield return null;
	}
}
