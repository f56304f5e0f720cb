/*
 * Runs the menu where the potas of the current box are dragged into triggers. After one frame it
 * shows the saved box and may open the tutorial; Load_potas then waits for the main manager's
 * textures and a still box, spawns one pota per texture and sets _b_ready. Touches count only
 * while ready and not loading, in the tutorial or behind the parent gate. A pota dropped in a
 * trigger opens the editor or print level with its texture name, or is deleted.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SC_main_menu : MonoBehaviour {

	private SC_potatoy_main_manager _sc_main;
	private SC_pota_name_text _sc_text;
	private Transform _T_add_button;

	public GameObject _GO_pota;
	public Transform _T_pota_spawn;
	public LayerMask _LM_touch;

	public Transform _T_trigger_edit;
	public Transform _T_trigger_print;
	public Transform _T_trigger_delete;

	public Transform[] _AT_box_buttons; // same order as the boxes
	public SC_box[] _Asc_boxes;

	public GameObject _GO_parent_safety;
	public SC_Tuto_manager _sc_tuto;

	public string _s_level_editor = string.Empty;
	public string _s_level_store = string.Empty;

	private List<SC_potatoy_menu> _Lsc_potas = new List<SC_potatoy_menu>();
	private bool _b_ready = false;
	private RaycastHit _RH;

	public void Set_add_button(Transform T){
		_T_add_button = T;
	}

	public void Set_pota_text(SC_pota_name_text text){
		_sc_text = text;
	}

	IEnumerator Start(){
		_sc_main = GameObject.FindGameObjectWithTag("Main_manager").GetComponent<SC_potatoy_main_manager>();

		yield return null; // boxes, lights, sounds and tuto set up in their Start

		_Asc_boxes[_sc_main.i_box_index].Show_box_instant();

		// A missing key counts as 1, so the tutorial opens until the key is saved with another
		// value.
		if(PlayerPrefs.GetInt("show_tuto_start", 1) == 1){
			_sc_tuto.Start_tuto(true);
		}

		StartCoroutine(Load_potas());
	}

	void OnDestroy(){
		SC_parent_safety.sec_end -= Parent_safety_box;
	}

	void Update(){
		if(!_b_ready || _sc_main.b_loading || _sc_tuto.b_activated || _GO_parent_safety.activeSelf) return;

		foreach(Touch t in Input.touches){
			if(t.phase != TouchPhase.Began || !Physics.Raycast(Camera.main.ScreenPointToRay(t.position), out _RH, 200f, _LM_touch)) continue;

			SC_potatoy_menu _sc_pota = _RH.transform.GetComponent<SC_potatoy_menu>();
			if(_sc_pota){
				if(_sc_pota._i_touch_id < 0){
					Vector3 _V3_offset = _RH.transform.position - _RH.point;
					// Only the horizontal grab offset is kept: a hit at (1, 0.5, 2) on a pota at
					// (1.2, 1, 2) gives (0.2, 0, 0).
					_V3_offset.y = 0f;
					_sc_pota.Start_drag(_V3_offset, t.fingerId);
				}
			}
			else if(_RH.transform == _T_add_button){
				Add_pota();
			}
			else{
				// The hit button's index is the box index, as both arrays share their order; any
				// other hit gives -1 and is ignored.
				int i = System.Array.IndexOf(_AT_box_buttons, _RH.transform);
				if(i >= 0) Change_box(i);
			}
		}
	}

	// a pota fell in a trigger
	public void Trigger_activated(Transform trigger, GameObject pota){
		Texture2D tex = (Texture2D)pota.GetComponent<Renderer>().sharedMaterial.mainTexture;

		if(trigger == _T_trigger_edit){
			_sc_main.Load_level(_s_level_editor, tex.name);
		}
		else if(trigger == _T_trigger_print){
			_sc_main.Load_level("02_3D", tex.name);
		}
		else if(trigger == _T_trigger_delete){
			SC_potatoy_menu _sc_pota = pota.GetComponent<SC_potatoy_menu>();
			_sc_pota.Stop_drag();
			_Lsc_potas.Remove(_sc_pota);
			_sc_main.Remove_tex(tex);
			Destroy(pota);
			Check_add_button();
		}
	}

	IEnumerator Load_potas(){
		while(!_sc_main._b_potatoy_loaded || _Asc_boxes[_sc_main.i_box_index].ANIMATED){
			yield return null;
		}
		for(int i=0; i<_sc_main._LT2D_potatoys.Count; i++){
			// Three per row around the spawn point, each higher than the last: pota 4 is offset by
			// (0, 2, 1).
			New_pota(_sc_main._LT2D_potatoys[i], _T_pota_spawn.position + new Vector3(i%3 - 1, i*0.5f, i/3));
		}
		Check_add_button();
		_b_ready = true;
	}

	SC_potatoy_menu New_pota(Texture2D tex, Vector3 pos){
		GameObject go = (GameObject)Instantiate(_GO_pota, pos, Quaternion.identity);
		go.name = tex.name;
		go.GetComponent<Renderer>().material.mainTexture = tex;
		SC_potatoy_menu _sc_pota = go.GetComponent<SC_potatoy_menu>();
		_sc_pota._sc_text = _sc_text;
		_Lsc_potas.Add(_sc_pota);
		return _sc_pota;
	}

	void Add_pota(){
		if(_sc_main.Add_new_tex()){
			New_pota(_sc_main._LT2D_potatoys[_sc_main._LT2D_potatoys.Count-1], _T_add_button.position)
				.GetComponent<AudioSource>().PlayOneShot(SC_menu_sounds.INSTANCE.NEW_POTA);
		}
		Check_add_button();
	}

	void Check_add_button(){
		if(_T_add_button){
			// The button hides once the count reaches i_nb_potatoys_max and comes back after a
			// delete.
			_T_add_button.gameObject.SetActive(_sc_main._LT2D_potatoys.Count < _sc_main.i_nb_potatoys_max);
		}
	}

	void Change_box(int index){
		// Touching the shown box, or any box while the shown one animates, does nothing.
		if(index == _sc_main.i_box_index || _Asc_boxes[_sc_main.i_box_index].ANIMATED) return;

		// locked box : parent gate, then store
		if(_sc_main._sc_purchase.Is_obj_locked(index.ToString("D2"))){
			// Parent_safety_box unsubscribes itself when the gate ends, and OnDestroy does too if
			// the menu goes first.
			SC_parent_safety.sec_end += Parent_safety_box;
			_GO_parent_safety.SetActive(true);
			return;
		}

		// Input stays off until Load_potas has spawned the new box's potas.
		_b_ready = false;
		_Asc_boxes[_sc_main.i_box_index].Hide_box();
		for(int i=0; i<_Lsc_potas.Count; i++){
			_Lsc_potas[i].Stop_drag();
			Destroy(_Lsc_potas[i].gameObject);
		}
		_Lsc_potas.Clear();
		_sc_main.Load_new_box(index);
		_Asc_boxes[index].Show_box();
		StartCoroutine(Load_potas());
	}

	void Parent_safety_box(bool success){
		SC_parent_safety.sec_end -= Parent_safety_box;
		if(success){
			_sc_main.Load_level(_s_level_store, string.Empty, true);
		}
	}
}
