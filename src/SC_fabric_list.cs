/*
 * Runs a sliding panel of fabric preview tiles for one fabric type. Set builds one tile per
 * preview texture, lays the tiles out in a row inside the virtual box, sizes the box's collider,
 * computes the horizontal scroll limits, and then unloads the textures. Activate slides the panel
 * in while it loads tile textures over several frames. Once the panel is in, LateUpdate handles
 * touch scrolling with inertia, and a short tap on a sample calls Add_fabric. Update watches the
 * back button, and Deactivate slides the panel out, unloads the textures, reactivates the textile
 * mode and disables this object. _b_active gates all input: it becomes true only when the show
 * animation ends and turns false as soon as hiding starts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SC_fabric_list : MonoBehaviour
{
	public SC_Textile_mode _sc_textile_mode;
	public Transform _T_button;
	private bool _b_active=false;
	private AudioSource _AS_source;
	public AnimationCurve _AC_anim_show;
	public AnimationCurve _AC_anim_hide;
	
	/// <summary>
	/// Set replaces both default paths with paths built from the fabric type.
	/// </summary>
	public string _s_fabric_path="Fabrics/Derp";
	public string _s_preview_path="Fabrics_preview/Derp";
	public GameObject _GO_fabric_preview;
	public Transform _T_button_back;
	public Transform _T_virtual_box;
	private List<Transform> _LT_previews=new List<Transform>();
	public Vector3 _V3_pos_show=new Vector3(-7.5f,0,1.5f);
	public Vector3 _V3_pos_hide=new Vector3(13,0,1.5f);
	
	private float _f_x_min;
	private float _f_x_max;

	//Mobile
	private float _f_time_to_grab=0.05f;
	private bool _b_dragged=false;
	private bool _b_can_grab=false;
	private float _f_time_to_grab_tmp;
	private float _f_x_start;
	private float _f_x_mouse_start;
	private Vector3 _V3_mouse_pos_start;
	private float _f_x_delta;
	/// <summary>
	/// A value of -1 means that no finger is being tracked.
	/// </summary>
	private int _i_finger_id=-1;
	public AudioClip _AC_clic;
	public AudioClip _AuC_on;
	public AudioClip _AuC_off;

	private Ray _R;
	private RaycastHit _RH;
	public LayerMask _LM_virtual_box;
	public LayerMask _LM_fabric_sample;

	public void Set(string _s_type, Transform button, SC_Textile_mode sc)
	{
		_AS_source=GameObject.FindGameObjectWithTag("Audio_source").GetComponent<AudioSource>();
		_s_fabric_path="Fabrics/"+_s_type;
		_s_preview_path="Fabrics_preview/"+_s_type;
		_T_button=button;
		_sc_textile_mode=sc;
		// The panel moves to its shown position just long enough to read the box's world x, which
		// becomes the maximum scroll x, and then returns to hidden.
		transform.localPosition=_V3_pos_show;
		_f_x_max=_T_virtual_box.position.x;
		transform.localPosition=_V3_pos_hide;
		
		Object[] array=Resources.LoadAll(_s_preview_path);
		// Only the texture's name is used here. The actual texture is loaded later by Load_image.
		foreach(Texture2D texture in array)
		{
			GameObject g=Instantiate(_GO_fabric_preview, Vector3.zero, Quaternion.identity) as GameObject;
			// Reading .material gives each tile its own material. A clear color keeps the tile
			// invisible until its texture is loaded.
			g.GetComponent<Renderer>().material.color=Color.clear;
			g.name=texture.name;
			g.transform.eulerAngles=new Vector3(90,0,0);
			g.transform.parent=_T_virtual_box;
			g.AddComponent<SC_action_button>();
			g.GetComponent<SC_action_button>()._AC_sound=_AC_clic;
			_LT_previews.Add(g.transform);
		}
		
		// The tiles sit 3.04 apart, starting at local x 1.76 (-1.28+3.04). After n tiles, shift
		// equals -1.28+3.04n.
		float shift=-1.28f;
		for(int i=0;i<_LT_previews.Count;i++)
		{
			shift=shift+3.04f;
			_LT_previews[i].localPosition=new Vector3(shift,0.1f,-1.5f);
		}
		
		// The box is 4+shift long, and its center is placed so that it runs from local x 0 toward
		// +x and from z 0 to -6. With 3 tiles, shift is 7.84 and size.x is 11.84.
		Vector3 size=new Vector3(4+shift,0.01f,6);
		Vector3 center=new Vector3(size.x*0.5f,0,-size.z*0.5f);
		_T_virtual_box.GetComponent<BoxCollider>().size=size;
		_T_virtual_box.GetComponent<BoxCollider>().center=center;
		// The content longer than 17.75 units sets how far left the box may scroll. With 11.84 the
		// formula gives more than _f_x_max, so Min pins the limit there and there is no scrolling.
		// With 10 tiles, size.x is 33.12 and the minimum is _f_x_max-15.37.
		_f_x_min=Mathf.Min(_f_x_max,_f_x_max-(size.x-17.5f-0.25f));

		Unload_all_images();
	}

	void Update()
	{
		if(_b_active&&Input.GetMouseButtonDown(0)&&_sc_textile_mode._sc_save.b_enable)
		{
			Ray R=_sc_textile_mode._Cam.ScreenPointToRay(Input.mousePosition);
			RaycastHit RH;
			if(Physics.Raycast(R, out RH, 40, _sc_textile_mode._LM_buttons))
			{
				if(RH.transform==_T_button_back)
				{
					// The bounce starts only if one is not already running, but Deactivate runs
					// either way.
					if(RH.transform.GetComponent<SC_action_button>()._b_pressed==false)
					{
						StartCoroutine(RH.transform.GetComponent<SC_action_button>().Button_pressed());
					}
					Deactivate();
				}
			}
		}
	}
	
	void LateUpdate()
	{
		if(_b_active)
		{
			Update_mobile();

			for(int i=0;i<_LT_previews.Count;i++)
			{
				// Tiles whose world x is more than 1 unit left of the panel's start position are
				// hidden.
				if(_LT_previews[i].position.x<(_f_x_max-1))
				{
					_LT_previews[i].GetComponent<Renderer>().enabled=false;
				}
				else
				{
					_LT_previews[i].GetComponent<Renderer>().enabled=true;
				}
			}
		}
	}
	
	void Update_mobile ()
	{
		// A negative touch_id counts as no tracked finger, and any other value is used as an index
		// into Input.touches.
		int touch_id=SC_static_touches.Get_touch(_i_finger_id);
		
		foreach(Touch touch in Input.touches)
		{
			if(touch.phase==TouchPhase.Began)
			{
				// A new drag can start only when no finger is tracked and the touch hits the
				// virtual box.
				if(touch_id<0&&_sc_textile_mode._sc_save.b_enable)
				{
					_R=_sc_textile_mode._Cam.ScreenPointToRay(touch.position);
					if(Physics.Raycast(_R, out _RH, 40, _LM_virtual_box)&&_RH.transform==_T_virtual_box)
					{
						_b_dragged=true;
						_f_x_start=_T_virtual_box.position.x;
						// The world x at depth 1 is the drag origin. The full world position is
						// kept to measure how far a tap moved.
						_f_x_mouse_start=_sc_textile_mode._Cam.ScreenToWorldPoint(new Vector3(touch.position.x,0,1)).x;
						_V3_mouse_pos_start=_sc_textile_mode._Cam.ScreenToWorldPoint(touch.position);
						_f_time_to_grab_tmp=_f_time_to_grab;
						_b_can_grab=true;
						_i_finger_id=touch.fingerId;
						// touch_id is refreshed so that the handling below applies to the new
						// finger in this same frame.
						touch_id=SC_static_touches.Get_touch(_i_finger_id);
						break;
					}
				}
			}
		}
		
		if(touch_id>=0&&touch_id<Input.touches.Length&&_sc_textile_mode._sc_save.b_enable)
		{
			if(Input.touches[touch_id].phase==TouchPhase.Ended||Input.touches[touch_id].phase==TouchPhase.Canceled)
			{
				// A release adds a fabric only if the finger never moved more than 0.1 world units
				// from where it started. The sample's name is the texture name assigned in Set.
				if(_b_can_grab)
				{
					_R=_sc_textile_mode._Cam.ScreenPointToRay(Input.touches[touch_id].position);
					if(Physics.Raycast(_R, out _RH, 40, _LM_fabric_sample)&&_RH.transform.CompareTag("Fabric_sample"))
					{
						_sc_textile_mode.Add_fabric(_RH.transform.name,_s_fabric_path);
					}
				}
				_b_can_grab=false;
				_b_dragged=false;
				_i_finger_id=-1;
			}
			else
			{
				if(_b_can_grab)
				{
					if(Vector3.Distance(_V3_mouse_pos_start,_sc_textile_mode._Cam.ScreenToWorldPoint(Input.touches[touch_id].position))>0.1f)
					{
						_b_can_grab=false;
					}
					else
					{
						_f_time_to_grab_tmp=_f_time_to_grab_tmp-Time.deltaTime;
					}
				}
			}
			
			if(_b_dragged)
			{
				_f_x_delta=_T_virtual_box.position.x;
				// The new x is the box's start x plus the finger's world x movement, clamped to
				// the scroll limits.
				float new_x=Mathf.Clamp(_f_x_start+(_sc_textile_mode._Cam.ScreenToWorldPoint(new Vector3(Input.touches[touch_id].position.x,0,1)).x-_f_x_mouse_start),_f_x_min,_f_x_max);
				_T_virtual_box.position=new Vector3(new_x,_T_virtual_box.position.y,_T_virtual_box.position.z);
				// _f_x_delta keeps the last frame's movement, which becomes the inertia velocity
				// after release.
				_f_x_delta=new_x-_f_x_delta;
			}
		}
		else
		{
			// With no finger down, the box keeps moving by the decaying delta. If the next step
			// would cross a limit, the box snaps to that limit and stops.
			if(Mathf.Abs(_f_x_delta)>0.01f)
			{
				if(_f_x_delta+_T_virtual_box.position.x<_f_x_min)
				{
					_f_x_delta=0;
					_T_virtual_box.position=new Vector3(_f_x_min,_T_virtual_box.position.y,_T_virtual_box.position.z);
				}
				else if(_f_x_delta+_T_virtual_box.position.x>_f_x_max)
				{
					_f_x_delta=0;
					_T_virtual_box.position=new Vector3(_f_x_max,_T_virtual_box.position.y,_T_virtual_box.position.z);
				}
				else
				{
					_f_x_delta=Mathf.Lerp(_f_x_delta,0,Time.deltaTime*5);
					_T_virtual_box.Translate(new Vector3(_f_x_delta,0,0));
				}
			}
		}
	}
	
	public void Activate()
	{
		StartCoroutine(Activate_anim());
		// The slide and the texture loading run side by side.
		StartCoroutine(Load_all_images());
	}
	
	public void Deactivate()
	{
		_b_active=false;
		StartCoroutine(Deactivate_anim());
	}
	
	IEnumerator Activate_anim()
	{
		_AS_source.PlayOneShot(_AuC_on);
		transform.localPosition=_V3_pos_hide;
		_T_button_back.localScale=Vector3.zero;
		float _f=0;
		float _f_time=0.5f;
		while(_f<_f_time)
		{
			// The show curve is read backwards, from 1-t.
			transform.localPosition=SC_Maths.Custom_lerp(_V3_pos_show,_V3_pos_hide,_AC_anim_show.Evaluate(1-(_f/_f_time)));
			_f=_f+Time.deltaTime;
			yield return null;
		}
		transform.localPosition=_V3_pos_show;
		
		_f=0;
		_f_time=0.25f;
		while(_f<_f_time)
		{
			_T_button_back.localScale=Vector3.one*1.28f*SC_Maths.Custom_lerp(1f,0f,_AC_anim_show.Evaluate(1-(_f/_f_time)));
			_f=_f+Time.deltaTime;
			yield return null;
		}
		_T_button_back.localScale=Vector3.one*1.28f;
		// Input is enabled only after both stages of the animation have finished.
		_b_active=true;
	}
	
	IEnumerator Deactivate_anim()
	{
		float _f=0;
		float _f_time=0.25f;
		while(_f<_f_time)
		{
			_T_button_back.localScale=Vector3.one*1.28f*SC_Maths.Custom_lerp(0f,1f,_AC_anim_hide.Evaluate(1-(_f/_f_time)));
			_f=_f+Time.deltaTime;
			yield return null;
		}

		_f=0;
		_f_time=0.5f;
		_AS_source.PlayOneShot(_AuC_off);
		while(_f<_f_time)
		{
			transform.localPosition=SC_Maths.Custom_lerp(_V3_pos_show,_V3_pos_hide,_AC_anim_hide.Evaluate(_f/_f_time));
			_f=_f+Time.deltaTime;
			yield return null;
		}
		// The order is: free textures, park the panel, give control back to the textile mode, then
		// disable this object.
		Unload_all_images();
		transform.localPosition=_V3_pos_hide;
		_sc_textile_mode.Activate();
		gameObject.SetActive(false);
	}
	
	public void Reset()
	{
		// Unity's bool conversion skips this block once the object has been destroyed.
		if(transform)
		{
			transform.localPosition=_V3_pos_hide;
			gameObject.SetActive(false);
		}
	}
	
	IEnumerator Load_all_images()
	{
		int i=0;
		while(i<_LT_previews.Count)
		{
			Load_image(_LT_previews[i].gameObject,_LT_previews[i].name);
			// The yield comes after indices 0, 4, 8 and so on, so the first frame loads one tile
			// and later frames load four each.
			if(i%4==0)
			{
				yield return null;
			}
			i+=1;
		}
	}
	
	void Load_image(GameObject GO, string name)
	{
		// sharedMaterial here is the per-tile instance created in Set, so each tile keeps its own
		// texture.
		GO.GetComponent<Renderer>().sharedMaterial.mainTexture=Resources.Load<Texture2D>(_s_preview_path+"/"+name);
		GO.GetComponent<Renderer>().sharedMaterial.color=Color.black;
	}
	
	void Unload_all_images()
	{
		for(int i=0;i<_LT_previews.Count;i++)
		{
			_LT_previews[i].GetComponent<Renderer>().sharedMaterial.mainTexture=null;
			_LT_previews[i].GetComponent<Renderer>().sharedMaterial.color=Color.clear;
		}
		// Clearing the texture references first allows UnloadUnusedAssets to release them.
		Resources.UnloadUnusedAssets();
	}
}
