/*
 * Lets the player paint a pota's texture as four faces, each a quarter of the image, and writes
 * them back when a level load starts. Start shows only the front part, and Open hands the image's
 * quarters to the textile mode as reset layers and snapshots the other faces. A touch on another
 * face's button hides the current part, shows the new one and blocks touches until End_anim.
 * Adding, reordering or deleting objects re-snapshots the shown face, and the first frame of
 * loading copies each face's render texture into its quarter and replaces the pota's texture.
 */
using UnityEngine;
using System.Collections.Generic;

public class SC_save_manager : MonoBehaviour
{
	public enum Paint_target { Front, Back, Side, Bottom }

	public SC_texture_part _sc_texture_front;
	public SC_texture_part _sc_texture_back;
	public SC_texture_part _sc_texture_side;
	public SC_texture_part _sc_texture_bottom;

	public Transform _T_button_front;
	public Transform _T_button_back;
	public Transform _T_button_side;
	public Transform _T_button_bottom;

	public Camera _Cam;
	public LayerMask _LM_buttons;

	public SC_Textile_mode _sc_textile_mode;

	public Transform _T_texture_current;

	private SC_potatoy_main_manager _sc_main;
	private SC_texture_part[] _Asc_parts;
	private Transform[] _AT_buttons;
	private List<GameObject> _LGO_objs = new List<GameObject>();

	/// <summary>
	/// False from a face change until End_anim; no touch is read meanwhile.
	/// </summary>
	private bool _b_enable = true;
	private Paint_target _pt_target_current = Paint_target.Front;
	/// <summary>
	/// The reset layers sit at the starting 0.1 and each Add_obj raises it by 0.1, so three objects
	/// make it 0.4.
	/// </summary>
	private float _f_current_y = 0.1f;
	private string _s_pota_name;
	private int _i_width, _i_height;
	/// <summary>
	/// Loading flag of the previous frame, so Save runs once per load, on the frame it turns true.
	/// </summary>
	private bool _b_loading_last;

	private Ray _R;
	private RaycastHit _RH;

	public bool b_enable
	{
		get{return _b_enable;}
	}
	public Paint_target pt_target_current
	{
		get{return _pt_target_current;}
	}
	public float f_current_y
	{
		get{return _f_current_y;}
	}
	public int i_nb_obj
	{
		get{return _LGO_objs.Count;}
	}

	void Start()
	{
		_sc_main = GameObject.FindGameObjectWithTag("Main_manager").GetComponent<SC_potatoy_main_manager>();
		_b_loading_last = _sc_main.b_loading;

		_Asc_parts = new SC_texture_part[] { _sc_texture_front, _sc_texture_back, _sc_texture_side, _sc_texture_bottom };
		_AT_buttons = new Transform[] { _T_button_front, _T_button_back, _T_button_side, _T_button_bottom };

		for(int i = 1; i < _Asc_parts.Length; i++)
		{
			_Asc_parts[i].Hide();
		}
		_sc_texture_front.Show();
		_T_texture_current = _sc_texture_front.transform;

		Open();
	}

	void Update()
	{
		if(_sc_main.b_loading && !_b_loading_last)
		{
			Save();
		}
		_b_loading_last = _sc_main.b_loading;

		if(!_b_enable)
			return;

		foreach(Touch touch in Input.touches)
		{
			if(touch.phase == TouchPhase.Began)
			{
				_R = _Cam.ScreenPointToRay(touch.position);
				if(Physics.Raycast(_R, out _RH, 40f, _LM_buttons))
				{
					int i = System.Array.IndexOf(_AT_buttons, _RH.transform);
					// Buttons are in Paint_target order, so the hit index is the face; the face
					// already shown is skipped.
					if(i >= 0 && i != (int)_pt_target_current)
					{
						Change_face((Paint_target)i);
						break;
					}
				}
			}
		}
	}

	void Change_face(Paint_target target)
	{
		// 1 when moving to a later face in Paint_target order, such as Front to Side, else 0.
		int dir = (int)target > (int)_pt_target_current ? 1 : 0;

		_b_enable = false;
		_Asc_parts[(int)_pt_target_current].Hide(dir);

		_pt_target_current = target;
		_T_texture_current = _Asc_parts[(int)target].transform;
		_Asc_parts[(int)target].Show(dir);
	}

	public void End_anim()
	{
		_b_enable = true;
	}

	// the pota is laid as the first layers (front top-left, back top-right, side bottom-left, bottom bottom-right); Add_obj snapshots the front
	void Open()
	{
		_s_pota_name = _sc_main._s_t2dActiveName;
		Texture2D T2D = _sc_main.Get_pota_texture(_s_pota_name, false);
		_i_width = T2D.width;
		_i_height = T2D.height;
		// Halves round down: a 513-pixel width gives 256, and the last column is in no quarter.
		int w = _i_width / 2, h = _i_height / 2;

		GameObject parent = new GameObject("Reset_parent");
		parent.transform.parent = _sc_texture_front.transform;
		parent.transform.position = new Vector3(0f, _f_current_y, 0f);

		_sc_textile_mode.Add_fabric_for_reset(Quarter(T2D, 0, h), Quarter(T2D, w, h), Quarter(T2D, w, 0), Quarter(T2D, 0, 0), parent);
		Destroy(T2D);

		for(int i = 1; i < _Asc_parts.Length; i++)
		{
			_Asc_parts[i].Snapshot(true);
		}
	}

	Texture2D Quarter(Texture2D T2D, int x, int y)
	{
		Texture2D q = new Texture2D(T2D.width / 2, T2D.height / 2);
		q.SetPixels(T2D.GetPixels(x, y, q.width, q.height));
		q.Apply();
		return q;
	}

	// each face's last snapshot goes back into its quarter of the pota
	void Save()
	{
		int w = _i_width / 2, h = _i_height / 2;
		// The origin is bottom-left, so y = h is the upper half; for a 512 pota the back quarter
		// starts at (256, 256).
		int[] x = { 0, w, 0, w };
		int[] y = { h, h, 0, 0 };

		Texture2D T2D = new Texture2D(_i_width, _i_height, TextureFormat.ARGB32, false);
		for(int i = 0; i < _Asc_parts.Length; i++)
		{
			// Each part's material must hold a RenderTexture; any other texture makes the cast
			// throw.
			RenderTexture.active = (RenderTexture)_Asc_parts[i]._Render.sharedMaterial.mainTexture;
			T2D.ReadPixels(new Rect(0, 0, w, h), x[i], y[i]);
		}
		RenderTexture.active = null;
		T2D.Apply();
		T2D.name = _s_pota_name;

		_sc_main.Replace_tex(_s_pota_name, T2D, _sc_main._Dss_pota_names[_s_pota_name]);
		Destroy(T2D);
	}

	public void Add_obj(GameObject GO)
	{
		_LGO_objs.Add(GO);
		_f_current_y += 0.1f;
		Refresh_current();
	}

	public void Put_obj_on_top(GameObject GO)
	{
		// Removing then adding moves GO to the end, the highest index Get_obj_index gives.
		_LGO_objs.Remove(GO);
		_LGO_objs.Add(GO);
		Refresh_current();
	}

	public void Delete_obj(GameObject GO)
	{
		_LGO_objs.Remove(GO);
		Destroy(GO);
		Refresh_current();
	}

	public int Get_obj_index(GameObject GO)
	{
		return _LGO_objs.IndexOf(GO);
	}

	public void Stickers_dropped()
	{
		Refresh_current();
	}

	public void Call_photo_refresh()
	{
		for(int i = 0; i < _Asc_parts.Length; i++)
		{
			_Asc_parts[i].Snapshot(true);
		}
	}

	void Refresh_current()
	{
		_Asc_parts[(int)_pt_target_current].Snapshot(true);
	}
}
