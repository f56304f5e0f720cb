/*
 * Drag behaviour for a menu potato. Start_drag makes the body kinematic, shows its name, plays the
 * drag sound and a scale pop. Each LateUpdate, Update_mobile turns the tracked touch into a target
 * position, and FixedUpdate moves the rigidbody there. When the touch ends or is lost, the body is
 * released with the velocity of its last frame of movement. Stop_drag ends a drag from outside.
 */
using UnityEngine;
using System.Collections;

public class SC_potatoy_menu : MonoBehaviour {

	private Vector3 _V3_scale;

	public SC_pota_name_text _sc_text;
	
	private Vector3 _V3_drag_offset = Vector3.zero;
	private float _f_height_start;
	private float _f_height_target = 1.7f;
	private float _f_height;
	private float _f_lerp = 0f;

	private Vector3 _V3_target_pos = Vector3.zero;
	private Vector3 _V3_velocity = Vector3.zero;
	private Vector3 _V3_last_pos = Vector3.zero;

	private bool _b_dragged = false;

	// automatically set at start
	private Rigidbody _Rigidbody;
	private Renderer _Renderer;

	/// <summary>
	/// Set by Start_drag; -1 is its default and is restored on every release.
	/// </summary>
	public int _i_touch_id = -1;

	private bool _b_pressed;

	void Start(){
		
		_V3_scale = transform.localScale;
		
		_Rigidbody = transform.GetComponent<Rigidbody>();
		_Renderer = transform.GetComponent<Renderer>();
	}

	void LateUpdate(){

		Update_mobile();
	}

	void FixedUpdate(){
		
		// MovePosition is skipped while time is stopped.
		if(_b_dragged && Time.timeScale > 0f){
			GetComponent<Rigidbody>().MovePosition( _V3_target_pos );
		}
		else if(Time.timeScale < 0.001f){
			_V3_target_pos = transform.position; // at startup (target need an init value)
		}
	}

	// mobile compatibility
	void Update_mobile(){
		
		if(_b_dragged){
			
			// get touch index corresponding to the finger
			int _i = SC_static_touches.Get_touch(_i_touch_id);
			
			if( _i >= 0 ){
				
				if(Input.touches[_i].phase == TouchPhase.Began || Input.touches[_i].phase == TouchPhase.Moved || Input.touches[_i].phase == TouchPhase.Stationary ) {
					
					// Height rises over about 0.1 s, since _f_lerp grows by 10 per second. It
					// stops updating once the object is above 1.7.
					if(transform.position.y < _f_height_target){
						_f_height = Mathf.Lerp(_f_height_start, _f_height_target, _f_lerp);
						_f_lerp += Time.deltaTime * 10;
					} 
					
					// Screen-point depth is the camera's y minus _f_height; the grab offset is
					// added after conversion.
					_V3_target_pos = Camera.main.ScreenToWorldPoint( new Vector3(Input.touches[_i].position.x, Input.touches[_i].position.y, Camera.main.transform.position.y - _f_height) ) + _V3_drag_offset;

					// Displacement per frame, later turned into a release velocity.
					_V3_velocity = transform.position - _V3_last_pos;
					_V3_last_pos = transform.position;
					return; // exit
				}
			}
			
			// error -> release
			_Rigidbody.isKinematic = false;
			// Per-frame displacement over deltaTime gives units per second: 0.1 over 0.02 s is 5.
			// A stopped timescale would divide by zero, so velocity is zeroed.
			if(Time.timeScale > 0f){
				_Rigidbody.velocity = (_V3_velocity / Time.deltaTime); 
			}
			else{
				_Rigidbody.velocity = Vector3.zero;
			}
			
			_V3_velocity = Vector3.zero;
			
			_i_touch_id = -1;
			_b_dragged = false;

			// Uses the same texture-name key as Start_drag, so the caller check in Hide_name
			// matches.
			_sc_text.Hide_name(_Renderer.sharedMaterial.mainTexture.name);
		}
	}
	
	// initialize dragging state
	public void Start_drag(Vector3 offset, int index=-1){ // value -1 means not mobile

		// Touch id, start height and target are reset for each new drag.
		_sc_text.Show_name(GetComponent<Renderer>().sharedMaterial.mainTexture.name);

		// The drag sound is not restarted while it is still playing.
		if(!GetComponent<AudioSource>().isPlaying){
			GetComponent<AudioSource>().PlayOneShot(SC_menu_sounds.INSTANCE.DRAG_POTA);
		}

		_b_dragged = true;
		
		_V3_drag_offset = offset;
		
		_f_height_start = transform.position.y;
		_f_height = transform.position.y;
		_f_lerp = 0;
		
		_V3_velocity = Vector3.zero;
		_V3_target_pos = transform.position;
		_V3_last_pos = transform.position;
		
		_i_touch_id = index;
		
		// Kinematic, so physics does not fight MovePosition.
		transform.GetComponent<Rigidbody>().isKinematic = true;

		// _b_pressed keeps pop coroutines from overlapping.
		if(!_b_pressed){
			StartCoroutine( Pota_pop() );
		}
	}

	// stop dragging
	public void Stop_drag(){

		// can be destroyed while dragging (triggered with the button) //
		if(_sc_text){
			_sc_text.Hide_name(GetComponent<Renderer>().sharedMaterial.mainTexture.name);
		}

		// A free body is stopped dead; a kinematic one is only made dynamic again.
		if(!transform.GetComponent<Rigidbody>().isKinematic){
			transform.GetComponent<Rigidbody>().velocity = Vector3.zero;
			transform.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
		}
		else{
			// at start (not dragged) : only one frame where isKinematic = true (need this)
			transform.GetComponent<Rigidbody>().isKinematic = false; 
		}

		_V3_velocity = Vector3.zero;

		_i_touch_id = -1;
		_b_dragged = false;
	}

	// pop effect
	public IEnumerator Pota_pop(){

		_b_pressed = true;
		yield return null;
		
		float _f = 0;
		float __f = 0.10f;

		while(_f < __f){

			// Scale follows the bounce curve over 0.1 s and is then restored exactly.
			transform.localScale = _V3_scale * SC_Maths._AC_bounce2.Evaluate(_f/__f);
			
			_f +=  Time.deltaTime;
			yield return null;
		}
		transform.localScale = _V3_scale;
		_b_pressed = false;
	}
}
