/*
 * Builds a horizontally scrolling tray of sticker previews for one sticker type and lets touches
 * either scroll it or pick a sticker from it. Set creates one flat quad per preview, sized to the
 * texture's aspect ratio. It lays the quads out in two-row columns grouped by the first two
 * characters of their names, adds a title and a separator for each group, and fits the box
 * collider and scroll limits to the result. Activate slides the tray in and loads the textures one
 * per frame. Deactivate slides it out, frees the textures and calls SC_sticker_mode.Activate.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SC_sticker_list : MonoBehaviour {
	private SC_translation _sc_translation ;
	public string _s_sticker_path = "Stickers/Derp";
	public string _s_preview_path = "Stickers_preview/Derp";
	
	public SC_sticker_mode _sc_sticker_mode ;
	
	public Transform _T_button ;
	public Vector3 _V3_pos_show = new Vector3(-7.5f,0,1.5f);
	public Vector3 _V3_pos_hide = new Vector3(13f,0,1.5f);
	/// <summary>
	/// True only after the show animation has finished, and cleared at the start of Deactivate;
	/// while it is false, Update and LateUpdate ignore input.
	/// </summary>
	private bool _b_active ; 
	
	private AudioSource _AS_source ;
	public AnimationCurve _AC_anim_show , _AC_anim_hide ;
	
	private List<Transform> _LT_previews = new List<Transform>();
	private int _i_nb_vertical = 2;
	
	public GameObject _GO_sticker_preview;
	public GameObject _GO_separator , _GO_separator_end ;
	public GameObject _GO_text;
	public Transform _T_button_back;
	
	public Transform _T_virtual_box ;
	private List<Transform> _LT_misc = new List<Transform>();
	
	/// <summary>
	/// Limits for the virtual box's world x: _f_x_max is its x with the tray at _V3_pos_show, and
	/// _f_x_min is lower only when the content is wider than the view.
	/// </summary>
	private float _f_x_min , _f_x_max ;
	private bool _b_dragged;
	private bool _b_can_grab;
	/// <summary>
	/// A still touch must be held this many seconds before it picks a sticker instead of scrolling;
	/// the _tmp copy counts down for each touch.
	/// </summary>
	private float _f_time_to_grab = 0.05f , _f_time_to_grab_tmp ;
	private float _f_x_start , _f_x_mouse_start ;
	private Vector3 _V3_mouse_pos_start ;
	/// <summary>
	/// The scroll movement applied in the last frame, kept after release as momentum.
	/// </summary>
	private float _f_x_delta ;
	
	/// <summary>
	/// Finger id of the touch that owns the tray, or -1 when no touch does.
	/// </summary>
	private int _i_finger_id = -1 ;
	
	public AudioClip _AuC_on , _AuC_off ;
	
	private Ray _R ;
	private RaycastHit _RH ;
	public LayerMask _LM_virtual_box , _LM_sticker_sample ;
	
	/// <summary>
	/// Must run before Activate, because it fills _LT_previews and _LT_misc, which the other
	/// methods only read.
	/// </summary>
	public void Set(string _s_type , Transform button , SC_sticker_mode sc){
		_sc_translation = GameObject.FindGameObjectWithTag("Main_manager").GetComponent<SC_translation>();
		_AS_source = GameObject.FindGameObjectWithTag("Audio_source").GetComponent<AudioSource>();
		_s_sticker_path = "Stickers/" + _s_type;
		_s_preview_path = "Stickers_preview/" + _s_type ;
		_T_button = button ;
		_sc_sticker_mode = sc ;
		
		// The tray is moved to its shown position just long enough to read the box's world x there
		// as the right scroll limit.
		transform.localPosition = _V3_pos_show;
		
		_f_x_max = _T_virtual_box.position.x ;
		
		transform.localPosition = _V3_pos_hide;
		
		// These textures are used only for their names and sizes; Load_image loads each one again
		// by name later.
		Texture2D[] tex_2d_stickers = Resources.LoadAll<Texture2D>(_s_preview_path);
		for(int i = 0 ; i < tex_2d_stickers.Length ; i++){
			GameObject sticker_preview = (GameObject)Instantiate(_GO_sticker_preview,Vector3.zero,Quaternion.identity);
			// Reading .material gives each preview its own material copy, so later sharedMaterial
			// changes affect only that preview; the clear colour hides the quad until its texture
			// arrives.
			sticker_preview.GetComponent<Renderer>().material.color = Color.clear;
			sticker_preview.name = tex_2d_stickers[i].name;
			
			// The longer side is fixed at 1.28 and the other side follows the aspect ratio, e.g. a
			// 256x128 texture gives (1.28, 0.64, 1).
			if(tex_2d_stickers[i].width >= tex_2d_stickers[i].height){
				sticker_preview.transform.localScale = new Vector3(1.28f,1.28f *((float)tex_2d_stickers[i].height / tex_2d_stickers[i].width),1);
			}else{
				sticker_preview.transform.localScale = new Vector3(1.28f * ((float)tex_2d_stickers[i].width/tex_2d_stickers[i].height),1.28f,1);
			}
			
			sticker_preview.transform.eulerAngles = new Vector3(90,0,0);
			sticker_preview.transform.parent = _T_virtual_box ;
			_LT_previews.Add(sticker_preview.transform);
		}
		
		// j walks the previews and k counts grid cells column by column; f_x_base is the current
		// column's x and f_x is the current group's left edge. Each name needs at least two
		// characters, and a group gets a single title only if its previews are contiguous.
		int j = 0 , k = 0 ;
		float f_x_start_bis = 0 , f_z = 0 , f_x = 0 , f_x_base = -1 ;
		string s_current_group = "00" ;
		while(j < _LT_previews.Count){
			// On a group change: add a 1.5 gap, skip the empty cell of a half-filled column,
			// centre the finished group's title between f_x and the new separator, and let the
			// separator mark the new group's left edge.
			if(_LT_previews[j].name.Substring(0,2) != s_current_group){
				f_x_base += 1.5f ;
				if(k%_i_nb_vertical != 0){k++;}
				
				f_x_start_bis = 0.5f + f_x_base ;
				
				f_z = -0.075f ;
				GameObject title = (GameObject)Instantiate(_GO_text,Vector3.zero, _GO_text.transform.rotation);
				title.transform.parent = _T_virtual_box ;
				title.transform.localPosition = new Vector3(f_x + (f_x_start_bis-f_x) * 0.5f,0.1f, f_z);
				title.GetComponent<TextMesh>().text = _sc_translation.Get_line(s_current_group + "_NAME");
				_LT_misc.Add(title.transform);
				f_x = f_x_start_bis ;
				f_z = -1.34f ;
				
				GameObject separator = (GameObject)Instantiate(_GO_separator,Vector3.zero, _GO_separator.transform.rotation);
				separator.transform.parent = _T_virtual_box ;
				separator.transform.localPosition = new Vector3(f_x_start_bis,0.1f, f_z);
				_LT_misc.Add(separator.transform);
				
				s_current_group = _LT_previews[j].name.Substring(0,2);
			}
			
			// Trace for 00a, 00b, 00c, 01a: x/z are 1.0/-0.75, 1.5/-2.25, 2.5/-0.75; at 01a the
			// base jumps to 3.5, k skips to 4, the 00 title sits at 2.0 with a separator at 4.0,
			// and 01a lands at 5.5/-0.75.
			if(k%_i_nb_vertical == 0){f_x_base += 1.5f;}
			
			f_x_start_bis = 0.5f + f_x_base + (k%_i_nb_vertical * 0.5f);
			f_z = -0.75f -  (k%_i_nb_vertical * 1.5f);
			_LT_previews[j].localPosition = new Vector3(f_x_start_bis,0.1f,f_z);
			
			j++;
			k++;
		}
		
		// The last group still needs its title and a closing separator; in the trace these go to
		// 5.5 and 7.0.
		f_x_start_bis = 2f + f_x_base ;
		f_z = -0.075f ;
		GameObject title2 = (GameObject)Instantiate(_GO_text,Vector3.zero, _GO_text.transform.rotation);
		title2.transform.parent = _T_virtual_box ;
		title2.transform.localPosition = new Vector3(f_x + (f_x_start_bis-f_x) * 0.5f,0.1f, f_z);
		title2.GetComponent<TextMesh>().text = _sc_translation.Get_line(s_current_group + "_NAME");
		_LT_misc.Add(title2.transform);
		f_z = -1.34f ;
		GameObject separator2 = (GameObject)Instantiate(_GO_separator_end,Vector3.zero, _GO_separator.transform.rotation);
		separator2.transform.parent = _T_virtual_box ;
		separator2.transform.localPosition = new Vector3(f_x_start_bis,0.1f, f_z);
		_LT_misc.Add(separator2.transform);
		
		// The collider spans the whole strip, 6 deep in -z, so a touch anywhere on it hits the
		// box; the trace gives a width of 9.32.
		Vector3 V3_size = new Vector3(4.32f + f_x_base,0.01f,6f);
		Vector3 V3_center = new Vector3(V3_size.x * 0.5f,0f,-6f * 0.5f);
		_T_virtual_box.GetComponent<BoxCollider>().size = V3_size;
		_T_virtual_box.GetComponent<BoxCollider>().center = V3_center;
		
		// The strip can scroll only by its width beyond 17.75, and Min keeps narrower content
		// fixed: 9.32 allows no scrolling, while 24.32 allows 6.57.
		_f_x_min = Mathf.Min(_f_x_max , _f_x_max -  (V3_size.x-17.5f-0.25f));
		
		Resources.UnloadUnusedAssets();
	}
	
	/// <summary>
	/// The mouse is used only for the back button: a click plays its press animation, unless it is
	/// already playing, and closes the tray.
	/// </summary>
	void Update () {
		if(_b_active && _sc_sticker_mode._sc_sticker_manager._sc_save.b_enable){
			if(Input.GetMouseButtonDown(0)){
				Ray R = _sc_sticker_mode._Cam.ScreenPointToRay(Input.mousePosition);
				RaycastHit RH ;
				if(Physics.Raycast(R,out RH,40,_sc_sticker_mode._LM_buttons)){
					if(RH.transform == _T_button_back){
						if(!RH.transform.GetComponent<SC_action_button>()._b_pressed){
							StartCoroutine(RH.transform.GetComponent<SC_action_button>().Button_pressed());
						}
						Deactivate();
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Scrolling runs first, so visibility uses this frame's positions. Items more than 1 left of
	/// _f_x_max are disabled, and SetActive is called only when the state changes.
	/// </summary>
	void LateUpdate(){
		if(_b_active && _sc_sticker_mode._sc_sticker_manager._sc_save.b_enable){
			Update_mobile();
			
			for(int i = 0 ; i < _LT_previews.Count ; i++){
				if(_LT_previews[i].position.x < _f_x_max-1){
					if(_LT_previews[i].gameObject.activeInHierarchy){
						_LT_previews[i].gameObject.SetActive(false);
					}
				}else{
					if(!_LT_previews[i].gameObject.activeInHierarchy){
						_LT_previews[i].gameObject.SetActive(true);
					}
				}
			}
			
			for(int i = 0 ; i < _LT_misc.Count ; i++){
				if(_LT_misc[i].position.x < _f_x_max-1){
					if(_LT_misc[i].gameObject.activeInHierarchy){
						_LT_misc[i].gameObject.SetActive(false);
					}
				}else{
					if(!_LT_misc[i].gameObject.activeInHierarchy){
						_LT_misc[i].gameObject.SetActive(true);
					}
				}
			}
		}
	}
	/// <summary>
	/// A negative index means no touch owns the tray; only then can a touch that begins on the box
	/// take ownership and record the start positions.
	/// </summary>
	private void Update_mobile(){
		int index = SC_static_touches.Get_touch(_i_finger_id);
		
		foreach(Touch t in Input.touches){
			if(t.phase == TouchPhase.Began && index < 0){
				_R = _sc_sticker_mode._Cam.ScreenPointToRay(t.position);
				if(Physics.Raycast(_R,out _RH,40,_LM_virtual_box) && _RH.transform == _T_virtual_box){
					_b_dragged = true ;
					
					_f_x_start = _T_virtual_box.position.x;
					// The touch is projected at depth 1 so that later frames, projected the same
					// way, give comparable x values.
					_f_x_mouse_start = _sc_sticker_mode._Cam.ScreenToWorldPoint(new Vector3(t.position.x,0,1)).x;
					
					_V3_mouse_pos_start = _sc_sticker_mode._Cam.ScreenToWorldPoint(t.position);
					
					_f_time_to_grab_tmp = _f_time_to_grab;
					_b_can_grab = true ;
					_i_finger_id = t.fingerId ;
					index = SC_static_touches.Get_touch(_i_finger_id);
					break ;
				}
			}
		}
		
		if(index >= 0 && index < Input.touches.Length){
			if((Input.touches[index].phase == TouchPhase.Canceled) || (Input.touches[index].phase == TouchPhase.Ended)){
				_b_dragged = false ; 
				_i_finger_id = -1 ;
			}else{
				// Moving more than 0.1 world units before the timer runs out makes the touch a
				// scroll. Holding still for the full time stops scrolling and raycasts for a
				// sticker sample to pass to SC_sticker_mode.
				if(_b_can_grab){
					if(Vector3.Distance(_V3_mouse_pos_start , _sc_sticker_mode._Cam.ScreenToWorldPoint(Input.touches[index].position)) > 0.1f){
						_b_can_grab = false ;
					}else if(_f_time_to_grab_tmp < 0){
						_b_can_grab = false ;
						_b_dragged = false ;
						
						_R = _sc_sticker_mode._Cam.ScreenPointToRay(Input.touches[index].position);
						if(Physics.Raycast(_R,out _RH,40,_LM_sticker_sample)){
							if(_RH.transform.CompareTag("Sticker")){
								_sc_sticker_mode.Instantiate_sticker(_RH.transform.gameObject,_RH.transform.name,Input.touches[index].position,_s_sticker_path , _i_finger_id);
							}
						}
					}else{
						_f_time_to_grab_tmp -= Time.deltaTime;
					}
				}
			}
			
			// The box follows the finger's offset from where the touch began, clamped to the
			// limits, and _f_x_delta records the movement actually applied.
			if(_b_dragged){
				_f_x_delta = _T_virtual_box.position.x;
				
				float _f_x = _f_x_start + (_sc_sticker_mode._Cam.ScreenToWorldPoint(new Vector3(Input.touches[index].position.x , 0,1)).x - _f_x_mouse_start);
				float _f_clamp = Mathf.Clamp(_f_x , _f_x_min , _f_x_max);
				_T_virtual_box.position = new Vector3(_f_clamp , _T_virtual_box.position.y,_T_virtual_box.position.z);
				
				_f_x_delta = _f_clamp - _f_x_delta ;
			}
		}else{
			// Without an owning touch, the momentum decays each frame by Lerp with
			// Time.deltaTime*5 (0.2 at 0.02 s becomes 0.18) until it falls below 0.01. If a step
			// would pass a limit, the box snaps to that limit and the momentum is dropped.
			if(Mathf.Abs(_f_x_delta) > 0.01f){
				if(_f_x_delta + _T_virtual_box.position.x < _f_x_min){
					_f_x_delta = 0 ;
					_T_virtual_box.position = new Vector3(_f_x_min,_T_virtual_box.position.y,_T_virtual_box.position.z);
				}else if(_f_x_delta + _T_virtual_box.position.x > _f_x_max){
					_f_x_delta = 0 ;
					_T_virtual_box.position = new Vector3(_f_x_max,_T_virtual_box.position.y,_T_virtual_box.position.z);
				}else{
					_f_x_delta = Mathf.Lerp(_f_x_delta , 0, Time.deltaTime * 5 );
					_T_virtual_box.Translate(new Vector3(_f_x_delta,0,0));
				}
			}
		}
	}
	
	/// <summary>
	/// Texture loading and the slide-in run as two parallel coroutines.
	/// </summary>
	public void Activate(){
		StartCoroutine(Load_all_images());
		StartCoroutine(Activate_anim());
	}
	
	public void Deactivate(){
		_b_active = false ;
		StartCoroutine(Deactivate_anim());
	}
	
	/// <summary>
	/// The final assignments after each loop set exact end values, because the loops stop on
	/// whichever frame passes the duration.
	/// </summary>
	private IEnumerator Activate_anim(){
		_AS_source.PlayOneShot(_AuC_on);
		
		transform.localPosition = _V3_pos_hide;
		_T_button_back.localScale = Vector3.zero;
		
		float f = 0 ;
		float _f = 0.5f;
		while (f < _f ){
			transform.localPosition = SC_Maths.Custom_lerp(_V3_pos_show, _V3_pos_hide, _AC_anim_show.Evaluate(1f - f/_f));
			f += Time.deltaTime;
			yield return null ;
		}
		transform.localPosition = _V3_pos_show ;
		
		f = 0 ;
		_f = 0.25f;
		while (f < _f ){
			_T_button_back.localScale = Vector3.one * 1.28f * SC_Maths.Custom_lerp(1f,0,_AC_anim_show.Evaluate(1f - f/_f));
			f += Time.deltaTime;
			yield return null ;
		}
		_T_button_back.localScale = Vector3.one * 1.28f ;
		
		_b_active = true ;
	}
	
	/// <summary>
	/// First shrinks the back button, then slides the tray out, frees the textures, returns control
	/// to SC_sticker_mode and disables this object.
	/// </summary>
	private IEnumerator Deactivate_anim(){
		float f = 0 ;
		float _f = 0.25f;
		while (f < _f ){
			_T_button_back.localScale = Vector3.one * 1.28f * SC_Maths.Custom_lerp(0,1,_AC_anim_hide.Evaluate(1f - f/_f));
			f += Time.deltaTime;
			yield return null ;
		}		
		
		f = 0 ;
		_f = 0.5f;
		_AS_source.PlayOneShot(_AuC_off);
		while (f < _f ){
			transform.localPosition = SC_Maths.Custom_lerp(_V3_pos_show, _V3_pos_hide, _AC_anim_hide.Evaluate(f/_f));
			f += Time.deltaTime;
			yield return null ;
		}
		
		Unload_all_images();
		
		transform.localPosition = _V3_pos_hide;
		_sc_sticker_mode.Activate();
		gameObject.SetActive(false);
	}
	public void Reset(){
		if(transform){
			transform.localPosition = _V3_pos_hide;
			gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Loads one texture per frame to spread the cost.
	/// </summary>
	private IEnumerator Load_all_images(){
		int i = 0 ;
		while(i < _LT_previews.Count){
			Load_image(_LT_previews[i].gameObject,_LT_previews[i].name);
			yield return null ;
			i++;
		}
	}
	/// <summary>
	/// The object's name is the texture name set in Set; the first child, if there is one, shares
	/// the texture.
	/// </summary>
	private void Load_image(GameObject GO , string name){
		GO.GetComponent<Renderer>().sharedMaterial.mainTexture = Resources.Load<Texture2D>(_s_preview_path + "/" + name);
		GO.GetComponent<Renderer>().sharedMaterial.color = Color.white;
		if(GO.transform.childCount > 0){
			GO.transform.GetChild(0).GetComponent<Renderer>().sharedMaterial.mainTexture = GO.GetComponent<Renderer>().sharedMaterial.mainTexture;
		}
	}
	/// <summary>
	/// Clears every texture reference first, so UnloadUnusedAssets can release those textures.
	/// </summary>
	private void Unload_all_images(){
		for(int i = 0 ; i < _LT_previews.Count ; i++){
			_LT_previews[i].GetComponent<Renderer>().sharedMaterial.mainTexture = null ;
			_LT_previews[i].GetComponent<Renderer>().sharedMaterial.color =  Color.clear;
		}
		Resources.UnloadUnusedAssets();
	}
}
