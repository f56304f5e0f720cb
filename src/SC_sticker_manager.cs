/*
 * Keeps the stickers placed on the current texture in _LT_stickers, topmost first, up to 15, and
 * turns touches into sticker actions. A touch that begins on an active sticker starts a one-finger
 * drag and raises that sticker to the top, while a second finger on a held sticker starts a
 * two-finger drag. A touch on a helper button deletes, duplicates or mirrors its sticker. Each
 * add, removal and reorder is mirrored into SC_save_manager, whose object order Enable_controls
 * checks against the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class SC_sticker_manager : MonoBehaviour {
	public SC_save_manager _sc_save ;
	public SC_preview_viewer _sc_viewer;
	
	private AudioSource _AS_source ;
	public AudioClip _AC_new_sticker;
	
	public List<Transform> _LT_stickers = new List<Transform>();
	/// <summary>
	/// Once this many stickers are listed, Add_sticker destroys any new one it is given.
	/// </summary>
	private int _i_max_sticker = 15;
	
	private Ray _R ;
	private RaycastHit _RH ;
	public LayerMask _LM_stickers ;
	
	public bool _b_active ;
	public GameObject _GO_helper;
	
	void Start () {
		_AS_source = GameObject.FindGameObjectWithTag("Audio_source").GetComponent<AudioSource>();
	}
	void Update () {
		if(_sc_save.b_enable && _b_active){
			
			Update_mobile();
		}
	}
	private void Update_mobile(){
		foreach (Touch t in Input.touches){
			if(t.phase == TouchPhase.Began){
				_R = Camera.main.ScreenPointToRay(t.position);
				if(Physics.Raycast(_R,out _RH,Camera.main.farClipPlane,_LM_stickers)){
					if(_RH.transform.CompareTag("Sticker")){
						// The first free finger on an active listed sticker grabs it; a second
						// finger on a sticker that is already held starts two-finger control.
						if(_LT_stickers.Contains(_RH.transform) && _RH.transform.GetComponent<SC_sticker>()._i_touch_1_id < 0 && _RH.transform.GetComponent<SC_sticker>().b_active){
							_RH.transform.GetComponent<SC_sticker>().Start_drag_simple(t.fingerId);
							// Each active sticker above the grabbed one moves down 0.1 in y, or
							// its temporary parent moves instead when the sticker is parented to
							// it. The grabbed sticker then goes to the front, 0.1 below
							// f_current_y.
							for (int i = 0 ; i < _LT_stickers.Count ; i++){
								if(_LT_stickers[i].transform == _RH.transform){
									break;
								}
								if(_LT_stickers[i].transform.parent != _LT_stickers[i].GetComponent<SC_sticker>()._T_parent_tmp){
									if(_LT_stickers[i].GetComponent<SC_sticker>().b_active){
										_LT_stickers[i].transform.position -= new Vector3(0,0.1f,0);
									}
								}else{
									if(_LT_stickers[i].GetComponent<SC_sticker>().b_active){
										_LT_stickers[i].transform.parent.position -= new Vector3(0,0.1f,0);
									}
								}
							}
							_LT_stickers.Remove(_RH.transform);
							_LT_stickers.Insert(0,_RH.transform);
							_RH.transform.position = new Vector3(_RH.transform.position.x,_sc_save.f_current_y-0.1f,_RH.transform.position.z);
							_sc_save.Put_obj_on_top(_RH.transform.gameObject);
		
						}else if(_LT_stickers.Contains(_RH.transform) && _RH.transform.GetComponent<SC_sticker>()._i_touch_2_id < 0 && _RH.transform.GetComponent<SC_sticker>().b_active){
							_RH.transform.GetComponent<SC_sticker>().Start_drag_double(_RH.transform.GetComponent<SC_sticker>()._i_touch_1_id,t.fingerId);
						}
					}else{
						// Helper buttons are children of the SC_helper object, which is a child of
						// its sticker, hence the parent.parent check.
						if(_RH.transform.parent.parent.CompareTag("Sticker") && _RH.transform.CompareTag("Button_action")){
							
							SC_helper _sc_helper = _RH.transform.parent.GetComponent<SC_helper>();
							
							if(_RH.transform == _sc_helper._T_button_delete){
								Remove_sticker(_sc_helper._T_target.gameObject);
								_sc_helper.StopAllCoroutines();
								_sc_helper.Hide_buttons();
							}else if(_RH.transform == _sc_helper._T_button_duplicate){
								// The clone already carries an SC_sticker and a helper, so it is
								// passed as a duplicate and only registered; it appears offset 0.5
								// in x and -0.5 in z.
								GameObject g = (GameObject)Instantiate(_sc_helper._T_target.gameObject ,_sc_helper._T_target.position + new Vector3(0.50f , 0 , - 0.5f),_sc_helper._T_target.rotation);
								g.transform.parent = _sc_helper._T_target.parent ;
								g.transform.localScale = _sc_helper._T_target.localScale ;
								Add_sticker(g,t.fingerId,true);
								
								if(!_RH.transform.GetComponent<SC_action_button>()._b_pressed){
									StartCoroutine(_RH.transform.GetComponent<SC_action_button>().Button_pressed());
								}
								
								_sc_helper.StopAllCoroutines();
								_sc_helper.Hide_buttons();
							}else if(_RH.transform == _sc_helper._T_button_reverse){
								// Mirrors the texture horizontally: offset 0 with scale 1 becomes
								// offset 1 with scale -1, and a second press restores the
								// original.
								_sc_helper._T_target.GetComponent<Renderer>().material.mainTextureOffset = new Vector2(1*(1-_sc_helper._T_target.GetComponent<Renderer>().material.mainTextureOffset.x) , 0);
								_sc_helper._T_target.GetComponent<Renderer>().material.mainTextureScale = new Vector2(-_sc_helper._T_target.GetComponent<Renderer>().material.mainTextureScale.x , 1);							
								
								if(!_RH.transform.GetComponent<SC_action_button>()._b_pressed){
									StartCoroutine(_RH.transform.GetComponent<SC_action_button>().Button_pressed());
								}
								
								_sc_helper.StopAllCoroutines();
								_sc_helper.Hide_buttons();
							}
							
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// A new sticker is sized at 100 pixels per unit, so 256x128 becomes 2.56 by 1.28, and gets a
	/// helper at local (-0.5,-0.5), an SC_sticker and layer 18. Every accepted sticker is
	/// registered, listed first, set to y 7 under the current texture and dragged by finger_id at
	/// once.
	/// </summary>
	public void Add_sticker(GameObject GO , int finger_id , bool duplicate = false){
		if(_LT_stickers.Count < _i_max_sticker){
			if(!duplicate){
				GO.transform.localScale = new Vector3(GO.GetComponent<Renderer>().material.mainTexture.width/100f , GO.GetComponent<Renderer>().material.mainTexture.height/100f , 1);
				GameObject helper = (GameObject)Instantiate(_GO_helper,Vector3.zero,Quaternion.identity);
				helper.transform.parent = GO.transform;				
				helper.transform.localPosition = new Vector3(-0.5f , -0.5f , 0);
				helper.GetComponent<SC_helper>()._T_target = GO.transform;
				
				GO.AddComponent<SC_sticker>();
				GO.GetComponent<SC_sticker>()._T_parent_start = _sc_save._T_texture_current;
				GO.GetComponent<SC_sticker>()._sc_helper = helper.GetComponent<SC_helper>();
				GO.layer = 18;
				GO.GetComponent<SC_sticker>()._sc_sticker_manager = this ;
			}
			_sc_save.Add_obj(GO);
			_LT_stickers.Insert(0,GO.transform);
			GO.transform.position = new Vector3(GO.transform.position.x , 7 , GO.transform.position.z);
			GO.transform.parent = _sc_save._T_texture_current ;
			GO.GetComponent<SC_sticker>().Start_drag_simple(finger_id);
			
			_AS_source.PlayOneShot(_AC_new_sticker);
		}else{
			Destroy(GO);
		}
	}
	/// <summary>
	/// Ends any drag first; a null or destroyed GO is ignored.
	/// </summary>
	public void Remove_sticker(GameObject GO){
		if(GO){
			if(GO.GetComponent<SC_sticker>().DRAGGED){
				GO.GetComponent<SC_sticker>().Stop_drag();
			}
			_sc_save.Delete_obj(GO);
			_LT_stickers.Remove(GO.transform);
			Resources.UnloadUnusedAssets();
		}
	}
	/// <summary>
	/// Destroys each sticker together with its temporary parent, emptying the list from the front.
	/// </summary>
	public void Clean_stickers(){
		while(_LT_stickers.Count > 0){
			Destroy(_LT_stickers[0].GetComponent<SC_sticker>()._T_parent_tmp.gameObject);
			Destroy(_LT_stickers[0].gameObject);
			_LT_stickers.RemoveAt(0);
		}
		Resources.UnloadUnusedAssets();
	}
	/// <summary>
	/// Advances i only past live entries, so destroyed ones are removed in place.
	/// </summary>
	public void Clean_null(){
		int i = 0 ;
		while(i < _LT_stickers.Count){
			if(_LT_stickers[i]){
				i++;
			}else{
				_LT_stickers.RemoveAt(i);
			}
		}
	}
	public void Call_disabled(){
	}
	/// <summary>
	/// Stops at the first destroyed entry.
	/// </summary>
	public void Disable_controls(){
		for (int i = 0 ; i < _LT_stickers.Count ; i++){
			if(_LT_stickers[i]){
				_LT_stickers[i].GetComponent<SC_sticker>().Activate(false);
			}else{
				break;
			}
		}
	}
	public void Enable_controls(){
		if(_b_active){
			for (int i = 0 ; i < _LT_stickers.Count ; i++){
				// Re-enables stickers from the top only while the list order matches the save
				// manager's order reversed: with i_nb_obj 5, entry 0 must be index 4 and entry 1
				// index 3. The first mismatch stops the loop.
				if(_sc_save.Get_obj_index(_LT_stickers[i].gameObject) == (_sc_save.i_nb_obj-i-1)){
					_LT_stickers[i].GetComponent<SC_sticker>().Activate(true);
				}else{
					break;
				}
			}
		}
	}
}
