/*
 * Builds a horizontally scrolling strip of fabric-type buttons from the textures in a Resources
 * folder, lets one tracked finger drag it with inertia, and opens the matching fabric list when a
 * button is tapped. Start creates one button, one label and one SC_fabric_list per texture, then
 * sizes the strip's collider and scroll limits. LateUpdate runs touch handling only while this
 * mode is active and the save manager allows input; a tap turns the mode inactive until Activate
 * or OnEnable runs again. Add_fabric and Add_fabric_for_reset clone the template faces and
 * register the copies with the save manager.
 */
using UnityEngine;
using System.Collections.Generic;

public class SC_Textile_mode : MonoBehaviour
{
	public SC_save_manager _sc_save;
	public SC_preview_viewer _sc_viewer;

	public Transform _T_textile_front;
	public Transform _T_textile_back;
	public Transform _T_textile_side;
	public Transform _T_textile_bottom;

	public Texture2D _T2D_alpha;

	public GameObject _GO_fabric_preview;

	private SC_translation _sc_translation;

	public Camera _Cam;

	public GameObject _GO_text ;

	public GameObject _GO_button_fabric_type ;

	public GameObject _GO_fabric_list;

	public Transform _T_virtual_box;

	/// <summary>
	/// World-x scroll limits for the strip; the maximum is the strip's starting x, and the minimum
	/// is how far left it may scroll.
	/// </summary>
	private float _f_x_min=0.0f, _f_x_max=0.0f;

	/// <summary>
	/// True while the tracked finger is moving the strip.
	/// </summary>
	private bool _b_dragged=false;
	/// <summary>
	/// Stays true only while the finger has not moved more than 0.1 world units from where it
	/// touched down, so only a still touch counts as a tap on release.
	/// </summary>
	private bool _b_can_grab=false;

	private float _f_x_start=0.0f;
	private float _f_x_mouse_start=0.0f;

	private Vector3 _V3_mouse_pos_start;

	/// <summary>
	/// Movement of the strip during the last dragged frame; after release it becomes the inertia
	/// speed.
	/// </summary>
	private float _f_x_delta=0.0f;

	private string _s_fabric_path = "Fabrics_type";

	private List<SC_fabric_list> _Lsc_fabric_lists = new List<SC_fabric_list>();

	public AudioClip _AC_clic;

	private Ray _R;
	private RaycastHit _RH;

	public Camera _Cam_mode;

	public LayerMask _LM_virtual_box;

	public LayerMask _LM_buttons;

	public Shader _Shader_for_reset;

	private bool _b_active = true;

	/// <summary>
	/// fingerId of the touch that started the drag, or -1 when there is none;
	/// SC_static_touches.Get_touch turns it into an index each frame, and an index below zero is
	/// treated as no tracked touch.
	/// </summary>
	private int _i_finger_id = -1;

	 void Start () 
	{
		_sc_translation = GameObject.FindGameObjectWithTag("Main_manager").GetComponent<SC_translation>();

		// The strip starts at its right-most limit, so it can only scroll left from here.
		_f_x_max = _T_virtual_box.position.x; 

		GameObject go;
		// Each texture yields one button and one SC_fabric_list; the list stores its button's
		// transform, and that link is how a tap is mapped back to its list.
		foreach(Texture2D _T2D in Resources.LoadAll(_s_fabric_path))
		{
			go = Instantiate(_GO_button_fabric_type,Vector3.zero, Quaternion.identity) as GameObject;
			go.GetComponent<Renderer>().material.mainTexture = _T2D;
			go.transform.parent = _T_virtual_box;
			go.transform.eulerAngles = new Vector3 (90.0f,0.0f,0.0f);
			go.AddComponent<SC_action_button>();
			go.GetComponent<SC_action_button>()._AC_sound = _AC_clic;

			GameObject go2 = Instantiate(_GO_fabric_list,Vector3.zero, Quaternion.identity) as GameObject;
			go2.transform.parent = this.transform;
			go2.transform.localPosition = _GO_fabric_list.transform.position;

			_Lsc_fabric_lists.Add(go2.GetComponent<SC_fabric_list>());
			_Lsc_fabric_lists[_Lsc_fabric_lists.Count-1].Set(_T2D.name,go.transform,this);
		}
			
		// Buttons are spaced 3.2 apart starting at local x 1.92 (-1.28 + 3.2); with three textures
		// they sit at 1.92, 5.12 and 8.32, and x ends at the last button's position.
		float x=-1.28f;
		for(int i=0;i<_Lsc_fabric_lists.Count;i++)
		{
			x+=3.2f;
			_Lsc_fabric_lists[i]._T_button.localPosition = new Vector3 (x,0.1f,-0.1f);

			go = Instantiate(_GO_text,Vector3.zero, _GO_text.transform.rotation) as GameObject;
			go.transform.parent = _T_virtual_box;
			// The label text is the translation of the texture name with "_NAME" appended.
			go.GetComponent<TextMesh>().text = _sc_translation.Get_line(_Lsc_fabric_lists[i]._T_button.GetComponent<Renderer>().material.mainTexture.name + "_NAME");
			go.transform.localPosition = new Vector3 (x,0.1f,1.2f);
			
		}

		// The collider is 4 units wider than the last button's x and centred at half its width, so
		// it spans local x 0 to that width; with three textures the width is 12.32 and the centre
		// is 6.16.
		Vector3 V3_size = new Vector3 (4.0f + x,0.01f,3.0f);
		Vector3 V3_center = new Vector3 (V3_size.x*0.5f,0.0f,0.0f);
				
		_T_virtual_box.GetComponent<BoxCollider>().size = V3_size;
		_T_virtual_box.GetComponent<BoxCollider>().center = V3_center;

		// The strip may scroll left by its width minus 19.45. For example, a width of 24.45 gives
		// min = max - 5, while a width of 12.32 would give a value above max, so Min keeps min
		// equal to max and the strip does not scroll.
		_f_x_min = Mathf.Min(_f_x_max, _f_x_max - (V3_size.x - 19.2f - 0.25f));
			
		
	}

	void LateUpdate()
	{
		// When the mode is inactive or input is disabled, the finger id is cleared so a touch in
		// progress is not resumed later.
		if(_b_active && _sc_save.b_enable)
		{
			Update_mobile();
		}
		else if(_i_finger_id>=0)
		{
			_i_finger_id = -1;
		}
	}

	void Update_mobile ()
	{
		// The index is resolved before the loop so that a new touch starts a drag only when no
		// tracked touch exists.
		int i_touch = SC_static_touches.Get_touch(_i_finger_id);

		// Start dragging & pressing button
		foreach (Touch touch in Input.touches)
		{
			if(touch.phase==TouchPhase.Began && i_touch<0)
			{
				_R = _Cam.ScreenPointToRay(touch.position);
				
				// Only touches that hit the strip's own collider within 40 units start a drag; the
				// break means at most one finger is taken per frame.
				if(Physics.Raycast(_R, out _RH, 40.0f, _LM_virtual_box) && _RH.transform == _T_virtual_box)
				{
					_b_dragged = true;

					_f_x_start = _T_virtual_box.position.x;

					// The finger's world x is sampled at depth 1 from the camera, and later frames
					// measure the drag as the horizontal difference from this value.
					_f_x_mouse_start = _Cam.ScreenToWorldPoint(new Vector3(touch.position.x,0.0f,1.0f)).x;

					_V3_mouse_pos_start = _Cam.ScreenToWorldPoint(touch.position);

					_b_can_grab = true;

					_i_finger_id = touch.fingerId;

					i_touch = SC_static_touches.Get_touch(_i_finger_id);
					break;
				}
			}
		}

		// The upper bound is checked because the stored index can exceed the current touch count.
		if(i_touch>=0 && i_touch<Input.touches.Length)
		{
			if(Input.touches[i_touch].phase == TouchPhase.Ended || Input.touches[i_touch].phase == TouchPhase.Canceled)
			{
				// On release of a touch that stayed still, a raycast on the button layer finds
				// which list's button was hit.
				if(_b_can_grab)
				{
					_R = _Cam.ScreenPointToRay(Input.touches[i_touch].position);
				
					if(Physics.Raycast(_R, out _RH, 40.0f, _LM_buttons))
					{
						for(int i=0;i<_Lsc_fabric_lists.Count;i++)
						{
							if(_RH.transform==_Lsc_fabric_lists[i]._T_button)
							{
								// The press animation starts only if it is not already running,
								// because Button_pressed does not check _b_pressed itself.
								if(!_RH.transform.GetComponent<SC_action_button>()._b_pressed)
								{
									StartCoroutine(_RH.transform.GetComponent<SC_action_button>().Button_pressed());
								}

								// Turning the mode inactive hands input to the opened list;
								// touches here are ignored until Activate is called.
								_b_active = false;
								_Lsc_fabric_lists[i].gameObject.SetActive(true);
								_Lsc_fabric_lists[i].Activate();
								break;
							}
						}
						
					}
				}

				// All drag state is cleared whether or not a button was hit, but _f_x_delta is
				// kept so the strip can coast.
				_b_can_grab = false;
				_b_dragged = false;
				_i_finger_id = -1;
			}
			else
			{
				// Check if it's a button press
				if(_b_can_grab)
				{
					if(Vector3.Distance(_V3_mouse_pos_start,_Cam.ScreenToWorldPoint(Input.touches[i_touch].position))>0.1f)
					{
						_b_can_grab = false;
					}
				}
			}

			if(_b_dragged)
			{
				_f_x_delta = _T_virtual_box.position.x;
				// New x = starting x + the finger's world-x offset since touchdown, clamped to the
				// limits. For example, with a start of 0, a finger moved by -2.5 and a minimum of
				// -5, the result is -2.5.
				float _f = Mathf.Clamp(_f_x_start + (_Cam.ScreenToWorldPoint(new Vector3(Input.touches[i_touch].position.x,0.0f, 1.0f)).x -_f_x_mouse_start),_f_x_min, _f_x_max);

				_T_virtual_box.position = new Vector3(_f,_T_virtual_box.position.y,_T_virtual_box.position.z);
				// Only this frame's movement is stored, so a finger held still leaves no inertia.
				_f_x_delta = _f - _f_x_delta;
			}
		}
		else
		{
			// Add inertia movement
			if(Mathf.Abs(_f_x_delta)>0.01f)
			{
				// If the next inertia step would pass a limit, the strip snaps to that limit and
				// stops. Otherwise the speed decays by Lerp with factor deltaTime*5 (at 60 fps
				// about 0.083, so 0.3 becomes about 0.275), and coasting ends once its size is
				// 0.01 or less.
				if(_f_x_delta + _T_virtual_box.position.x<_f_x_min )
				{
					_f_x_delta = 0.0f;
					_T_virtual_box.transform.position = new Vector3(_f_x_min,_T_virtual_box.position.y,_T_virtual_box.position.z);
				}
				else if(_f_x_delta + _T_virtual_box.position.x>_f_x_max )
				{
					_f_x_delta = 0.0f;
					_T_virtual_box.transform.position = new Vector3(_f_x_max,_T_virtual_box.position.y,_T_virtual_box.position.z);
				}
				else
				{				
					_f_x_delta = Mathf.Lerp(_f_x_delta,0.0f,Time.deltaTime*5);
					_T_virtual_box.Translate(new Vector3 (_f_x_delta,0.0f,0.0f));
				}
				
			}
		}
	}

	/// <summary>
	/// Picks the template face and suffix from the save manager's current paint target, with
	/// anything other than Front, Back or Side treated as Bottom. It then loads the texture from
	/// path + "/" + pattern_name + suffix, so path "A", pattern "B" and Front give "A/B_FRONT".
	/// </summary>
	public void Add_fabric (string pattern_name, string path) 
	{

		Transform target;
		string face;

		if(_sc_save.pt_target_current==SC_save_manager.Paint_target.Front)
		{
			target = _T_textile_front;
			face = "_FRONT";
		}
		else if(_sc_save.pt_target_current==SC_save_manager.Paint_target.Back)
		{
			target = _T_textile_back;
			face = "_BACK";
		}
		else if(_sc_save.pt_target_current==SC_save_manager.Paint_target.Side)
		{
			target = _T_textile_side;
			face = "_SIDE";
		}
		else
		{
			target = _T_textile_bottom;
			face = "_BOTTOM";
		}

		
		GameObject go = Instantiate(target.gameObject,target.position,target.rotation) as GameObject;
		
	    // If the resource is missing or is not a Texture2D, the `as` cast yields null and the copy
	    // gets no texture.
	    go.GetComponent<Renderer>().material.mainTexture = Resources.Load(path + "/" + pattern_name + face) as Texture2D;

		// Only the height changes from the template; it comes from the save manager's current y.
		go.transform.position = new Vector3(target.position.x, _sc_save.f_current_y, target.position.z);
		go.layer = 18;
		go.transform.parent = target.parent;
		go.transform.localScale = target.localScale;

		// remove collider
		Destroy(go.GetComponent<Collider>());
		go.GetComponent<Renderer>().enabled = true;
		

		_sc_save.Add_obj(go);

		
		// Asks Unity to free loaded assets that are no longer referenced, such as textures from
		// earlier loads.
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Builds all four faces from the given textures as children of `parent`. Each face gets the
	/// reset shader and an SC_follow_obj set to its template's parent, and only `parent` is
	/// registered with the save manager, not the individual faces.
	/// </summary>
	public void Add_fabric_for_reset (Texture2D front, Texture2D back, Texture2D bottom, Texture2D side, GameObject parent) 
	{
		

		GameObject go = Instantiate(_T_textile_front.gameObject,_T_textile_front.position,_T_textile_front.rotation) as GameObject;
		
		go.GetComponent<Renderer>().material.mainTexture = front;

		// Unlike Add_fabric, x and z come from the template's parent rather than from the face
		// itself.
		go.transform.position = new Vector3(_T_textile_front.parent.position.x, _sc_save.f_current_y, _T_textile_front.parent.position.z);
		go.layer = 18;
		go.transform.parent = parent.transform;
		go.transform.localScale = _T_textile_front.localScale;

		// remove collider
		Destroy(go.GetComponent<Collider>());
		go.GetComponent<Renderer>().enabled = true;
		// Reading .material above already gave this renderer its own material instance, so the
		// shader change through sharedMaterial affects only this copy.
		go.GetComponent<Renderer>().sharedMaterial.shader = _Shader_for_reset;

		go.AddComponent<SC_follow_obj>();
		go.GetComponent<SC_follow_obj>().Set(_T_textile_front.parent);

	



		go = Instantiate(_T_textile_back.gameObject,_T_textile_back.position,_T_textile_back.rotation) as GameObject;
		
		go.GetComponent<Renderer>().material.mainTexture = back;

		go.transform.position = new Vector3(_T_textile_back.parent.position.x, _sc_save.f_current_y, _T_textile_back.parent.position.z);
		go.layer = 18;
		go.transform.parent = parent.transform;
		go.transform.localScale = _T_textile_back.localScale;
		
		// remove collider
		Destroy(go.GetComponent<Collider>());
		go.GetComponent<Renderer>().enabled = true;
		go.GetComponent<Renderer>().sharedMaterial.shader = _Shader_for_reset;

		go.AddComponent<SC_follow_obj>();
		go.GetComponent<SC_follow_obj>().Set(_T_textile_back.parent);

	
		

		go = Instantiate(_T_textile_side.gameObject,_T_textile_side.position,_T_textile_side.rotation) as GameObject;
		
		go.GetComponent<Renderer>().material.mainTexture = side;

		go.transform.position = new Vector3(_T_textile_side.parent.position.x, _sc_save.f_current_y, _T_textile_side.parent.position.z);
		go.layer = 18;
		go.transform.parent = parent.transform;
		go.transform.localScale = _T_textile_side.localScale;
		
		// remove collider
		Destroy(go.GetComponent<Collider>());
		go.GetComponent<Renderer>().enabled = true;
		go.GetComponent<Renderer>().sharedMaterial.shader = _Shader_for_reset;

		go.AddComponent<SC_follow_obj>();
		go.GetComponent<SC_follow_obj>().Set(_T_textile_side.parent);


		go = Instantiate(_T_textile_bottom.gameObject,_T_textile_bottom.position,_T_textile_bottom.rotation) as GameObject;
		
		go.GetComponent<Renderer>().material.mainTexture = bottom;

		go.transform.position = new Vector3(_T_textile_bottom.parent.position.x, _sc_save.f_current_y, _T_textile_bottom.parent.position.z);
		go.layer = 18;
		go.transform.parent = parent.transform;
		go.transform.localScale = _T_textile_bottom.localScale;
		
		// remove collider
		Destroy(go.GetComponent<Collider>());
		go.GetComponent<Renderer>().enabled = true;
		go.GetComponent<Renderer>().sharedMaterial.shader = _Shader_for_reset;

		go.AddComponent<SC_follow_obj>();
		go.GetComponent<SC_follow_obj>().Set(_T_textile_bottom.parent);

		_sc_save.Add_obj(parent);
	}

	public void Activate()
	{
		// Re-enables touch handling after a fabric list has taken over.
		_b_active = true;
	}

	void OnEnable()
	{
		Activate();
	}

	void OnDisable()
	{
		// Every fabric list is reset when this mode is disabled.
		for(int i=0;i<_Lsc_fabric_lists.Count;i++)
		{
			_Lsc_fabric_lists[i].Reset();
		}
	}
}
