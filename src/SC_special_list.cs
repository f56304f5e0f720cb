/*
 * Drives a sliding panel of preview tiles for one special type and adds the tapped one through the
 * owning special mode. Set must run first: it binds the paths, back button and owner, builds one
 * tile per preview texture, sizes the scroll box collider and clears the tiles. Activate loads the
 * textures and slides the panel in, and clicks and taps are handled only after that animation
 * ends. Deactivate slides the panel out, unloads the textures, reactivates the special mode and
 * disables this object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SC_special_list : MonoBehaviour
{
	public SC_special_mode _sc_special_mode;
	

	public Transform _T_button;
	bool _b_active = false;
	List<Transform> _LT_previews = new List<Transform>();
	
	public string _s_special_path = "Specials/Derp";
	public string _s_preview_path = "Specials_preview/Derp";

	AudioSource _AS_source;

	public AnimationCurve _AC_anim_show;
	public AnimationCurve _AC_anim_hide;

	public GameObject _GO_special_preview;
	public Transform _T_button_back;
	public Transform _T_virtual_box;
	/// <summary>
	/// World x of the virtual box while the panel sits at its show position; LateUpdate hides tiles
	/// left of this value minus one unit.
	/// </summary>
	float _f_x_max;

	public AudioClip _AC_clic;

	public AudioClip _AuC_on;
	public AudioClip _AuC_off;


	public Vector3 _V3_pos_show = new Vector3(-7.5f, 0f, 1.5f); 
	public Vector3 _V3_pos_hide = new Vector3(13f, 0f, 1.5f); 

	public void Set(string _s_type, Transform button, SC_special_mode sc)
	{
		_AS_source = GameObject.FindGameObjectWithTag("Audio_source").GetComponent<AudioSource>();
		_s_special_path = "Specials/" + _s_type;
		_s_preview_path = "Specials_preview/" + _s_type;

		_T_button = button;
		_sc_special_mode = sc;

		// The panel goes to its show position only long enough to read the box's world x there,
		// then it is parked at the hide position.
		transform.localPosition = _V3_pos_show;

		_f_x_max =_T_virtual_box.position.x;
		transform.localPosition = _V3_pos_hide;

		foreach(Texture2D _T2D in Resources.LoadAll(_s_preview_path))
		{
			GameObject current_preview = (GameObject)Instantiate(_GO_special_preview, Vector3.zero, Quaternion.identity);

			// Touching .material gives each tile its own material instance, so the later
			// sharedMaterial changes affect one tile only.
			current_preview.GetComponent<Renderer>().material.color = Color.clear;
			current_preview.name = _T2D.name;
			current_preview.transform.eulerAngles = new Vector3(90f,0f,0f);
			current_preview.transform.parent = _T_virtual_box;
			current_preview.AddComponent<SC_action_button>();
			current_preview.GetComponent<SC_action_button>()._AC_sound = _AC_clic;
			_LT_previews.Add(current_preview.transform);
		}

		// Tiles sit 4.56 apart starting at 3.28, so three tiles land at 3.28, 7.84 and 12.4.
		float f_pos = -1.28f;
		for(int i=0; i < _LT_previews.Count; ++i)
		{
			f_pos += 4.56f ;
			_LT_previews[i].localPosition = new Vector3(f_pos, 0.1f, -1.5f);
		}

		// The collider reaches four units past the last tile and is centred so it extends in +x
		// and -z. With three tiles, size x is 16.4 and the center is (8.2, 0, -3).
		Vector3 V3_size = new Vector3(4f+f_pos, 0.01f, 6f);
		Vector3 V3_center = new Vector3(V3_size.x*0.5f,0f,-V3_size.z*0.5f);
		_T_virtual_box.GetComponent<BoxCollider>().size = V3_size;
		_T_virtual_box.GetComponent<BoxCollider>().center = V3_center;

		Unload_all_images();
	}


	void Update()
	{
		if(_b_active)
		{
			if(Input.GetMouseButtonDown(0))
			{
				Ray R = _sc_special_mode._Cam.ScreenPointToRay(Input.mousePosition);
				RaycastHit RH;
				if(Physics.Raycast(R, out RH, 40.0f, _sc_special_mode._LM_buttons))
				{
					if(RH.transform == _T_button_back)
					{
						// The press animation is skipped if the button is already mid-press, but
						// Deactivate runs either way.
						if(!RH.transform.GetComponent<SC_action_button>()._b_pressed)
						{
							StartCoroutine(RH.transform.GetComponent<SC_action_button>().Button_pressed());
						}
						Deactivate();
					}
				}
			}
		}
	}

	void LateUpdate()
	{
		if(_b_active)
		{
			Update_mobile();
			for(int i=0; i < _LT_previews.Count; ++i)
			{

				if(_LT_previews[i].position.x < _f_x_max - 1.0f )
				{
					_LT_previews[i].GetComponent<Renderer>().enabled = false;
				}
				else
				{
					_LT_previews[i].GetComponent<Renderer>().enabled = true;
				}
			}
		}
	}

	Ray _R;
	RaycastHit _RH;
	public LayerMask _LM_virtual_box;
	public LayerMask _LM_fabric_sample;
	
	void Update_mobile()
	{
		foreach(Touch T in Input.touches)
		{
			if( T.phase == TouchPhase.Began)
			{
				
				_R = _sc_special_mode._Cam.ScreenPointToRay(T.position);
				if(Physics.Raycast(_R, out _RH, 40.0f, _LM_fabric_sample))
				{
					if(_RH.transform.CompareTag("Fabric_sample"))
					{
						if(!_RH.transform.GetComponent<SC_action_button>()._b_pressed)
						{
							StartCoroutine(_RH.transform.GetComponent<SC_action_button>().Button_pressed());
						}
						// The tile's name is its preview texture's name, which Add_special uses to
						// find the full textures.
						_sc_special_mode.Add_special(_RH.transform.name, _s_special_path);
					}
				}
			}
		}
	}

	public void Activate()
	{
		StartCoroutine(Load_all_images());
		StartCoroutine(Activate_anim());
	}

	public void Deactivate()
	{
		_b_active = false;
		StartCoroutine(Deactivate_anim());
	}

	IEnumerator Activate_anim()
	{
		_AS_source.PlayOneShot(_AuC_on);
		transform.localPosition = _V3_pos_hide;
		_T_button_back.localScale = Vector3.zero;

		float f = 0f;
		float f_animation_length = 0.5f;
		while(f<f_animation_length)
		{
			// The curve is sampled from 1 down to 0 as time advances.
			transform.localPosition = SC_Maths.Custom_lerp(_V3_pos_show, _V3_pos_hide, _AC_anim_show.Evaluate(1f-f/f_animation_length));
			f += Time.deltaTime;
			yield return null;
		}
		transform.localPosition = _V3_pos_show;

		f = 0f;
		f_animation_length = 0.25f;
		while(f<f_animation_length)
		{
			_T_button_back.localScale = Vector3.one*1.28f*SC_Maths.Custom_lerp(1f,0f,_AC_anim_show.Evaluate(1f-f/f_animation_length));
			f += Time.deltaTime;
			yield return null;
		}
		_T_button_back.localScale = Vector3.one*1.28f;
		// Input handling turns on only here, after both the slide and the back-button growth have
		// finished.
		_b_active = true;
	}

	IEnumerator Deactivate_anim()
	{
		float f = 0f;
		float f_animation_length = 0.25f;
		while(f<f_animation_length)
		{
			_T_button_back.localScale = Vector3.one*1.28f*SC_Maths.Custom_lerp(0f,1f,_AC_anim_hide.Evaluate(1f-f/f_animation_length));
			f += Time.deltaTime;
			yield return null;
		}

		f = 0f;
		f_animation_length = 0.5f;
		_AS_source.PlayOneShot(_AuC_off);
		while(f<f_animation_length)
		{
			transform.localPosition = SC_Maths.Custom_lerp(_V3_pos_show, _V3_pos_hide, _AC_anim_hide.Evaluate(f/f_animation_length));
			f += Time.deltaTime;
			yield return null;
		}

		// Textures are freed and the panel is parked before the special mode resumes; disabling
		// this object comes last because that also ends this coroutine.
		Unload_all_images();
		transform.localPosition = _V3_pos_hide;
		_sc_special_mode.Activate();
		gameObject.SetActive(false);
	}

	public void Reset()
	{
		if(transform)
		{
			transform.localPosition = _V3_pos_hide;
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Loads one tile on the first frame, then four per frame (indices 1 to 4, 5 to 8, and so on),
	/// which spreads the texture loading out.
	/// </summary>
	IEnumerator Load_all_images()
	{
		for(int i=0; i < _LT_previews.Count; ++i)
		{
			Load_image(_LT_previews[i].gameObject, _LT_previews[i].name);
			if(i%4 == 0)
			{
				yield return null;
			}
		}
	}

	void Load_image(GameObject GO, string name)
	{
		GO.GetComponent<Renderer>().sharedMaterial.mainTexture = Resources.Load<Texture2D>(_s_preview_path+ "/" + name);
		GO.GetComponent<Renderer>().sharedMaterial.color = Color.black;
	}

	void Unload_all_images()
	{
		for(int i=0; i < _LT_previews.Count; ++i)
		{
			_LT_previews[i].GetComponent<Renderer>().sharedMaterial.mainTexture = null;
			_LT_previews[i].GetComponent<Renderer>().sharedMaterial.color = Color.clear;
		}
		Resources.UnloadUnusedAssets();
	}
}
