/*
 * Shows a horizontally scrollable strip of preview tiles, one per texture in the preview resource
 * folder. A tap on a tile becomes four textured textile clones that are handed to the save
 * manager. Start builds and lays out the tiles and sets the scroll limits, and LateUpdate runs
 * touch handling only while active and while the save manager is enabled. One tracked finger drags
 * the strip, a touch released without moving more than 0.1 world units counts as a tap, and after
 * release the strip keeps gliding at a decaying speed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SC_special_mode : MonoBehaviour
{
	public SC_save_manager _sc_save;
	public SC_preview_viewer _sc_viewer;

	public Transform _T_textile_front;
	public Transform _T_textile_back;
	public Transform _T_textile_side;
	public Transform _T_textile_bottom;
	public Texture2D _T2D_alpha;

	string _s_special_path = "Specials";
	string _s_preview_path = "Specials_preview";
	bool _b_active = true;
	List<Transform> _LT_previews = new List<Transform>();

	public GameObject _GO_special_preview;


	public Camera _Cam;
	public Transform _T_virtual_box;

	/// <summary>
	/// Scroll bounds for the box's world x: the max is its start position, and the min is as far
	/// left as it may go to show the last tile.
	/// </summary>
	float _f_x_min;
	float _f_x_max;
	bool _b_dragged = false;

	/// <summary>
	/// Cleared once the finger moves more than 0.1 world units, so the release then ends a drag
	/// instead of selecting a tile.
	/// </summary>
	bool _b_can_grab =false;
	float _f_x_start;
	float _f_x_mouse_start;
	Vector3 _V3_mouse_pos_start;
	/// <summary>
	/// The box's x movement over the last drag frame, which drives the glide after release.
	/// </summary>
	float _f_x_delta;

	/// <summary>
	/// Finger id of the tracked touch, or -1 when no touch is tracked.
	/// </summary>
	int _i_finger_id = -1;

	public AudioClip _AC_clic;

	Ray _R;
	RaycastHit _RH;

	public Camera _Cam_mode;

	void Start()
	{
		_f_x_max = _T_virtual_box.position.x;

		foreach(Texture2D _T2D in Resources.LoadAll(_s_preview_path))
		{
			GameObject current_preview = (GameObject)Instantiate(_GO_special_preview, Vector3.zero, Quaternion.identity);
			current_preview.GetComponent<Renderer>().material.color = Color.clear;
			current_preview.name = _T2D.name;
			current_preview.transform.eulerAngles = new Vector3(90f,0f,0f);
			current_preview.transform.parent = _T_virtual_box;
			current_preview.AddComponent<SC_action_button>();
			current_preview.GetComponent<SC_action_button>()._AC_sound = _AC_clic;
			_LT_previews.Add(current_preview.transform);
		}

		float f_pos = -1.28f;
		for(int i=0; i < _LT_previews.Count; ++i)
		{
			// Tiles sit 3.2 apart starting at 1.92. Ten tiles end at 30.72, which gives a collider
			// 34.72 wide with center x 17.36.
			f_pos += 3.2f;
			_LT_previews[i].localPosition = new Vector3(f_pos, 0.1f, 0f);
		}

		Vector3 V3_size = new Vector3(4f+f_pos, 0.01f, 3f);
		Vector3 V3_center = new Vector3(V3_size.x*0.5f,0f,0f);
		_T_virtual_box.GetComponent<BoxCollider>().size = V3_size;
		_T_virtual_box.GetComponent<BoxCollider>().center = V3_center;

		// The strip may move left by its width minus 19.45, and never right of its start. A width
		// of 34.72 gives a min of max minus 15.27. With three tiles the width is 12.32, so the min
		// equals the max and the strip cannot scroll.
		_f_x_min = Mathf.Min(_f_x_max, _f_x_max - (V3_size.x - 19.2f - 0.25f));

		Unload_all_images();
	}

	void LateUpdate()
	{
		if(_b_active && _sc_save.b_enable)
		{
			Update_mobile();
		}
		else
		{
			// The tracked finger is dropped while inactive, so a touch held through that time is
			// not resumed later.
			if(_i_finger_id >= 0)
			{
				_i_finger_id = -1;
			}
		}
	}

	public LayerMask _LM_virtual_box;
	public LayerMask _LM_buttons;

	void Update_mobile()
	{
		
		// The tracked finger id is turned into an index into Input.touches, and a negative result
		// means no finger is followed. It is read before new touches are scanned, so a finger
		// picked up in this frame is first handled in the next frame.
		int i = SC_static_touches.Get_touch(_i_finger_id);

		foreach(Touch T in Input.touches)
		{
			if(T.phase == TouchPhase.Began)
			{
				if(i < 0)
				{
					_R = _Cam.ScreenPointToRay(T.position);
					if(Physics.Raycast(_R, out _RH, 40.0f, _LM_virtual_box))
					{
						if(_RH.transform == _T_virtual_box)
						{
							_b_dragged = true;
							_f_x_start = _T_virtual_box.position.x;
							_f_x_mouse_start = _Cam.ScreenToWorldPoint(new Vector3(T.position.x, 0f, 1f)).x;
							_V3_mouse_pos_start = _Cam.ScreenToWorldPoint(T.position);
							_b_can_grab = true;
							_i_finger_id = T.fingerId;
							break;
						}
					}
				}
			}
		}

		if(i >= 0 && i < Input.touches.Length)
		{
			// On release, a touch that stayed under the tap threshold is ray cast against the
			// buttons layer. If it hits one of this strip's tiles, it adds that special.
			if(Input.touches[i].phase == TouchPhase.Ended || Input.touches[i].phase == TouchPhase.Canceled)
			{
				if(_b_can_grab)
				{
					
					_R = _Cam.ScreenPointToRay(Input.touches[i].position);
					if(Physics.Raycast(_R, out _RH, 40.0f, _LM_buttons))
					{
						int j = _LT_previews.IndexOf(_RH.transform);
						if(j >= 0)
						{
							if(!_RH.transform.GetComponent<SC_action_button>()._b_pressed)
							{
								StartCoroutine(_RH.transform.GetComponent<SC_action_button>().Button_pressed());
							}
							Add_special(_RH.transform.name, _s_special_path);
						}
					}
				}

				_b_can_grab = false;
				_b_dragged = false;
				_i_finger_id = -1;
			}
			else
			{
				if(_b_can_grab)
				{
					if(Vector3.Distance(_V3_mouse_pos_start, _Cam.ScreenToWorldPoint(Input.touches[i].position))>0.1f)
					{
						_b_can_grab = false;
					}
				}
			}

			if(_b_dragged)
			{
				_f_x_delta = _T_virtual_box.position.x;
				// The box follows the finger's x movement since the touch began, clamped to the
				// scroll bounds; for example, a start of 0 and a finger moved by +2 gives 2,
				// unless that exceeds the max.
				float _f_x = Mathf.Clamp(_f_x_start + (_Cam.ScreenToWorldPoint(new Vector3(Input.touches[i].position.x, 0f, 1f)).x - _f_x_mouse_start), _f_x_min, _f_x_max); 
				_T_virtual_box.position = new Vector3(_f_x, _T_virtual_box.position.y, _T_virtual_box.position.z);
				_f_x_delta = _f_x - _f_x_delta;
			}
		}
		else
		{
			// With no finger held, the last drag delta keeps moving the box and shrinks by a
			// Time.deltaTime*5 fraction each frame. It stops once the delta is 0.01 or less, and a
			// step that would cross a bound snaps the box to that bound instead.
			if(Mathf.Abs(_f_x_delta) > 0.01f)
			{
				if(_f_x_delta + _T_virtual_box.position.x < _f_x_min)
				{
					_f_x_delta =0f;
					_T_virtual_box.transform.position = new Vector3(_f_x_min, _T_virtual_box.position.y, _T_virtual_box.position.z);
				}
				else if(_f_x_delta + _T_virtual_box.position.x > _f_x_max)
				{
					_f_x_delta =0f;
					_T_virtual_box.transform.position = new Vector3(_f_x_max, _T_virtual_box.position.y, _T_virtual_box.position.z);
				}
				else
				{
					_f_x_delta = Mathf.Lerp(_f_x_delta, 0f, Time.deltaTime*5f);
					_T_virtual_box.Translate(new Vector3(_f_x_delta, 0f, 0f));
				}
			}

		}
	}

	public void Add_special(string pattern_name, string path)
	{

		// A fresh parent at the save manager's current height groups the four clones, so the save
		// manager receives them as one object.
		GameObject temp_parent = new GameObject("Reset_parent");
		temp_parent.transform.parent = _sc_save._sc_texture_front.transform;
		temp_parent.transform.position = new Vector3(0f, _sc_save.f_current_y, 0f);

		Transform temp;
		string s_name;
		GameObject temp_GO;

		temp = _T_textile_front;
		s_name = "_FRONT";
		temp_GO = (GameObject)Instantiate(temp.gameObject, temp.position, temp.rotation);
		// Textures are named pattern plus face suffix: path Specials and name A load
		// Specials/A_FRONT. The same steps repeat for the back, side and bottom faces.
		temp_GO.GetComponent<Renderer>().material.mainTexture = (Texture2D)Resources.Load(path+ "/" + pattern_name + s_name);
		temp_GO.transform.position = new Vector3(temp.position.x,_sc_save.f_current_y,temp.position.z);
		temp_GO.layer = 18;
		temp_GO.transform.localScale = temp.localScale;
		temp_GO.transform.parent = temp_parent.transform;
		Destroy(temp_GO.GetComponent<Collider>());
		temp_GO.GetComponent<Renderer>().enabled = true;
		temp_GO.AddComponent<SC_follow_obj>();
		temp_GO.GetComponent<SC_follow_obj>().Set(_T_textile_front.parent);


		temp = _T_textile_back;
		s_name = "_BACK";
		temp_GO = (GameObject)Instantiate(temp.gameObject, temp.position, temp.rotation);
		temp_GO.GetComponent<Renderer>().material.mainTexture = (Texture2D)Resources.Load(path+ "/" + pattern_name + s_name);
		temp_GO.transform.position = new Vector3(temp.position.x,_sc_save.f_current_y,temp.position.z);
		temp_GO.layer = 18;
		temp_GO.transform.localScale = temp.localScale;
		temp_GO.transform.parent = temp_parent.transform;
		Destroy(temp_GO.GetComponent<Collider>());
		temp_GO.GetComponent<Renderer>().enabled = true;
		temp_GO.AddComponent<SC_follow_obj>();
		temp_GO.GetComponent<SC_follow_obj>().Set(_T_textile_back.parent);

		temp = _T_textile_side;
		s_name = "_SIDE";
		temp_GO = (GameObject)Instantiate(temp.gameObject, temp.position, temp.rotation);
		temp_GO.GetComponent<Renderer>().material.mainTexture = (Texture2D)Resources.Load(path+ "/" + pattern_name + s_name);
		temp_GO.transform.position = new Vector3(temp.position.x,_sc_save.f_current_y,temp.position.z);
		temp_GO.layer = 18;
		temp_GO.transform.localScale = temp.localScale;
		temp_GO.transform.parent = temp_parent.transform;
		Destroy(temp_GO.GetComponent<Collider>());
		temp_GO.GetComponent<Renderer>().enabled = true;
		temp_GO.AddComponent<SC_follow_obj>();
		temp_GO.GetComponent<SC_follow_obj>().Set(_T_textile_side.parent);

		temp = _T_textile_bottom;
		s_name = "_BOTTOM";
		temp_GO = (GameObject)Instantiate(temp.gameObject, temp.position, temp.rotation);
		temp_GO.GetComponent<Renderer>().material.mainTexture = (Texture2D)Resources.Load(path+ "/" + pattern_name + s_name);
		temp_GO.transform.position = new Vector3(temp.position.x,_sc_save.f_current_y,temp.position.z);
		temp_GO.layer = 18;
		temp_GO.transform.localScale = temp.localScale;
		temp_GO.transform.parent = temp_parent.transform;
		Destroy(temp_GO.GetComponent<Collider>());
		temp_GO.GetComponent<Renderer>().enabled = true;
		temp_GO.AddComponent<SC_follow_obj>();
		temp_GO.GetComponent<SC_follow_obj>().Set(_T_textile_bottom.parent);


		_sc_save.Add_obj(temp_parent);
		_sc_save.Call_photo_refresh();

		Resources.UnloadUnusedAssets();
	}

	public void Activate()
	{
		StartCoroutine(Load_all_images());
		_b_active = true;
	}

	void OnEnable()
	{
		Activate();
	}

	void OnDisable()
	{
		Unload_all_images();
	}

	/// <summary>
	/// Same batching as the special list: one tile on the first frame, then four per frame.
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
		// This changes only one tile because Start's .material access gave each tile its own
		// material instance.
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
		// Once every tile's texture is detached, Unity can free the preview textures that are no
		// longer referenced.
		Resources.UnloadUnusedAssets();
	}
}
