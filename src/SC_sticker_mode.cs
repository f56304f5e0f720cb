/*
 * Builds one button per texture found under the sticker resource folder, lays the buttons out in a
 * row inside a virtual box, and pairs each button with its own sticker list object. While this
 * mode is active and the manager's save object has b_enable set, a touch that begins on a button
 * plays its press, makes this mode inactive and opens the matching list. The list then calls
 * Instantiate_sticker to spawn a textured sticker at a screen point and hand it to the manager.
 * Enabling or disabling the component turns the manager's controls on or off and resets every
 * list.
 */
using UnityEngine;
using System.Collections.Generic;

public class SC_sticker_mode : MonoBehaviour {

//variables ext.

public SC_sticker_manager _sc_sticker_manager;
public Camera _Cam;
public GameObject _GO_button_sticker_type;
public GameObject _GO_sticker_list;
public Transform _T_virtual_box;
public AudioClip _AC_clic;

private Ray _R;
private RaycastHit _RH;
public LayerMask _LM_virtual_box;
public LayerMask _LM_buttons;

private bool _b_active = true;

private string _s_sticker_path = "Stickers_type";

private List <SC_sticker_list> _Lsc_sticker_lists = new List<SC_sticker_list>();

	// Use this for initialization
	void Start () 
	{
		// Each loaded asset is cast to Texture2D by the foreach, so the folder is expected to hold
		// textures only.
		foreach (Texture2D _T_sticker_type in Resources.LoadAll (_s_sticker_path)) 
		{
			GameObject _GO_button = (GameObject) Instantiate (_GO_button_sticker_type, Vector3.zero, Quaternion.identity);
			
			_GO_button.GetComponent<Renderer> ().material.mainTexture = _T_sticker_type;
			_GO_button.transform.parent = _T_virtual_box;
			_GO_button.transform.eulerAngles = new Vector3 (90,0,0);

			_GO_button.AddComponent<SC_action_button>();
			_GO_button.GetComponent<SC_action_button> ()._AC_sound = _AC_clic;

			GameObject _GO_list = (GameObject) Instantiate (_GO_sticker_list, Vector3.zero, Quaternion.identity);
			_GO_list.transform.parent = transform;
			// The prefab's world position is reused as the list's local offset under this object.
			_GO_list.transform.localPosition = _GO_sticker_list.transform.position;
			_Lsc_sticker_lists.Add (_GO_list.GetComponent<SC_sticker_list>());
			// The texture name, the button transform and this script are passed in so the list
			// knows which stickers to load and can call back here.
			_Lsc_sticker_lists[_Lsc_sticker_lists.Count -1].Set (_T_sticker_type.name, _GO_button.transform, this);
		}

		// Buttons are spaced 3.84 apart starting from -1.28. With three buttons they land at x
		// 2.56, 6.4 and 10.24.
		float f_delta_x = -1.28f;

		for (int i = 0; i < _Lsc_sticker_lists.Count; i++)
		{
			f_delta_x += 3.84f;

			_Lsc_sticker_lists[i]._T_button.localPosition = new Vector3 (f_delta_x, 0.1f, 0);
		}

		// The box width is the last button's x plus 4, so three buttons give 14.24, centred at
		// 7.12. With no textures it stays at 2.72.
		Vector3 v_virtual_scale = new Vector3 (4f + f_delta_x, 0.01f, 3);
		Vector3 v_virtual_pos = new Vector3 (v_virtual_scale.x * 0.5f, 0, 0);
		
		_T_virtual_box.GetComponent<BoxCollider>().size = v_virtual_scale;
		_T_virtual_box.GetComponent<BoxCollider>().center = v_virtual_pos;
	}
	
	// Update is called once per frame
	void LateUpdate () 
	{
		if (_b_active && _sc_sticker_manager._sc_save.b_enable)
		{
			//CASE MOBILE
			Update_mobile ();
		}
	}

	void Update_mobile ()
	{
		foreach (Touch cur_touch in Input.touches) 
		{
			if (cur_touch.phase == TouchPhase.Began) 
			{
				_R = _Cam.ScreenPointToRay (cur_touch.position);
				
				if (Physics.Raycast (_R, out _RH, 40, _LM_buttons)) 
				{
					for (int i = 0; i < _Lsc_sticker_lists.Count; i ++)
					{
						if (_RH.transform == _Lsc_sticker_lists [i]._T_button)
						{
							if (!_RH.transform.GetComponent <SC_action_button> () ._b_pressed)
							{
								StartCoroutine (_RH.transform.GetComponent <SC_action_button> ().Button_pressed ());
							}
							
							// Clearing the flag stops touch handling until Activate is called
							// again.
							_b_active = false;
							
							_Lsc_sticker_lists[i].gameObject.SetActive (true);
							_Lsc_sticker_lists[i].Activate ();
							
							// Only the first list whose button matches the hit is opened.
							break;
						}
					}							
				}
			}
		}
	}
	
	//call from sticker list script
	public void Instantiate_sticker (GameObject sticker, string name, Vector3 screen_pos, string path, int finger_id = -1)
	{
		//screen pos = les z de la position 3d perdu il faut donc le set
		Vector3 stack_pos = Camera.main.ScreenToWorldPoint (new Vector3 (screen_pos.x, screen_pos.y, 3f));
		
		GameObject stack = (GameObject)Instantiate (sticker, stack_pos, sticker.transform.rotation);
		// The texture is loaded again from the given folder path by the sticker name.
		stack.GetComponent <Renderer> ().material.mainTexture =  Resources.Load<Texture2D>(path + "/" + name);
		
		_sc_sticker_manager.Add_sticker (stack, finger_id, false);
	}
	
	void OnEnable ()
	{
		Activate ();
		
		_sc_sticker_manager._b_active = true;
		_sc_sticker_manager.Enable_controls ();
	}
	
	void OnDisable ()
	{
		_sc_sticker_manager.Disable_controls ();
		_sc_sticker_manager.Call_disabled ();
		
		_sc_sticker_manager._b_active = false;
		
		for (int i = 0; i < _Lsc_sticker_lists.Count; i ++)
		{
			_Lsc_sticker_lists [i].Reset ();
		}
	}
	
	public void Activate ()
	{
		_b_active = true;
	}
}
