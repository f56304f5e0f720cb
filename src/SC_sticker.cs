/*
 * Lets a sticker be moved with one finger, or moved, rotated and scaled with two, and then kept or
 * removed depending on where it ends up on screen. Each LateUpdate, while the sticker is active
 * and the manager's save object reports b_enable, Update_mobile follows the stored touch ids.
 * Drags begin through the public Start_drag_simple and Start_drag_double and end in Stop_drag.
 * Two-finger gestures reparent the sticker under a pivot object created in Start, so rotation and
 * scale happen around the fingers' midpoint. Check_viewport runs after every move to set a delete
 * flag; on release a flagged sticker goes to Remove_sticker, and an unflagged one reports its
 * first drop.
 */
using UnityEngine;

public class SC_sticker : MonoBehaviour {
	
	//Referencia <- SC_prefab_sticker
	public SC_sticker_manager _sc_sticker_manager;
	
	//Dragging o no
	private bool _b_dragged_simple, _b_dragged_double;
	/// <summary>
	/// True while either one-finger or two-finger dragging is in progress.
	/// </summary>
	public bool DRAGGED {get {return _b_dragged_simple || _b_dragged_double;}}
	
	//Coge el GO donde parentar a la hora de arrastrarlo
	public Transform _T_parent_tmp;
	public Transform _T_parent_start;
	
	//IDs
	private int i_touch_1_id = -1, i_touch_2_id = -1;
	/// <summary>
	/// A value of -1 means no finger. Ids are turned into positions in Input.touches through
	/// SC_static_touches.Get_touch every frame, and a negative result is treated as the finger
	/// having gone.
	/// </summary>
	public int _i_touch_1_id{get{return i_touch_1_id;} set{i_touch_1_id = value;}}
	public int _i_touch_2_id{get{return i_touch_2_id;} set{i_touch_2_id = value;}}
	
	//Referencia <- helper
	public SC_helper _sc_helper;
	
	//Threshold para detectar si se ha salido de pantalla
	private Vector3 _V3_top_left = new Vector3(-0.5f, 0.5f, 0f), _V3_top_right = new Vector3(0.5f, 0.5f, 0f),
					_V3_bot_left = new Vector3(-0.5f, -0.5f, 0f), _V3_bot_right = new Vector3(0.5f, -0.5f, 0f),
					V3_world_viewport_tl = Vector3.zero, V3_world_viewport_tr = Vector3.zero,
					V3_world_viewport_bl = Vector3.zero, V3_world_viewport_br = Vector3.zero;
	/// <summary>
	/// A sticker corner counts as inside the placing area when its viewport x is at least 0.57666
	/// and its y lies between 0.27 and 1; the alpha of 0.3 marks a sticker that will be removed on
	/// release.
	/// </summary>
	private float _f_view_x_min = 0.57666f, _f_view_y_max = 1f, _f_view_y_min = 0.27f,
				  _f_alpha_delete = 0.3f;
	
	//Vector offset in drag
	private Vector3 _V3_drag_offset = Vector3.zero;
	
	//ColoR
	private Color _C_start, _C_delete;
	
	//Vectores via dos dedos
	private Vector3 _V3_start_ab = Vector3.zero, _V3_current_ab = Vector3.zero, _V3_start_scale = Vector3.zero;
	private Vector2 _V2_barycenter = Vector2.zero;
	
	//Posición ya colocada
	private bool _b_already_posed = false, _b_delete = true;
	
	private bool _b_active = true;
	/// <summary>
	/// Read-only view of the flag set by Activate.
	/// </summary>
	public bool b_active{get{return _b_active;}}
	
	/// <summary>
	/// _b_delete starts true, so the sticker first shows the faded delete colour until
	/// Check_viewport finds a corner inside the area.
	/// </summary>
	void Start(){
		
		Vector3 _V3_scale = Vector3.one;
		if(_T_parent_tmp)
			_V3_scale = _T_parent_tmp.lossyScale;
		
		// Any _T_parent_tmp assigned beforehand only supplies its world scale; it is replaced here
		// by a fresh empty pivot that is parented under _T_parent_start.
		_T_parent_tmp = (new GameObject()).transform;
		_T_parent_tmp.localScale = _V3_scale;
		_T_parent_tmp.parent = _T_parent_start;
		
		_C_start = Color.white;
		_C_delete = new Color(_C_start.r, _C_start.g, _C_start.b, _f_alpha_delete);
		GetComponent<Renderer>().material.color = _C_delete;
		
		Check_viewport();
	}
	
	/// <summary>
	/// When the sticker is inactive or saving is disabled, any running drag is ended so the sticker
	/// is not left attached to a finger or to the pivot.
	/// </summary>
	void LateUpdate(){
		
		if(_b_active && _sc_sticker_manager._sc_save.b_enable)
			Update_mobile();
		else if(_b_dragged_simple || _b_dragged_double)
			Stop_drag();
	}
	
	#region Update mobile
	
	void Update_mobile(){
		
		if(_b_dragged_simple){
			
			//Si está en un touch
			int _i_touch_index = SC_static_touches.Get_touch(_i_touch_1_id);
			if(_i_touch_index >= 0){
				// Ended or Canceled phases fall to Stop_drag, which releases the sticker.
				if(Input.touches[_i_touch_index].phase == TouchPhase.Moved ||
				Input.touches[_i_touch_index].phase == TouchPhase.Stationary ||
				Input.touches[_i_touch_index].phase == TouchPhase.Began)
					transform.position = (Camera.main.ScreenToWorldPoint(new Vector3(Input.touches[_i_touch_index].position.x, Input.touches[_i_touch_index].position.y, Camera.main.transform.position.y - transform.position.y))) + _V3_drag_offset;
				else
					Stop_drag();
			}
			else
				Stop_drag();
			
			Check_viewport();
        }
        
		if(_b_dragged_double){
			int _i_touch_index_1 = SC_static_touches.Get_touch(_i_touch_1_id), _i_touch_index_2 = SC_static_touches.Get_touch(_i_touch_2_id);
			
			// If both fingers are held, the gesture goes on. If one of them lifts, the drag
			// continues as a single drag with the remaining finger. In every other case the drag
			// stops.
			if(_i_touch_index_1 >= 0 && _i_touch_index_2 >= 0 &&
			(Input.touches[_i_touch_index_1].phase == TouchPhase.Moved ||
			Input.touches[_i_touch_index_1].phase == TouchPhase.Stationary ||
			Input.touches[_i_touch_index_1].phase == TouchPhase.Began) &&
			(Input.touches[_i_touch_index_2].phase == TouchPhase.Moved ||
			Input.touches[_i_touch_index_2].phase == TouchPhase.Stationary ||
			Input.touches[_i_touch_index_2].phase == TouchPhase.Began)){
				//Saca el vector entre ambos toques
				_V3_current_ab = Camera.main.ScreenToWorldPoint(Input.touches[_i_touch_index_2].position) - Camera.main.ScreenToWorldPoint(Input.touches[_i_touch_index_1].position);
				
				//Barycenter entre los dos toques
				_V2_barycenter = Input.touches[_i_touch_index_1].position + (Input.touches[_i_touch_index_2].position - Input.touches[_i_touch_index_1].position) * 0.5f;
				
				// The pivot's height is saved and restored below so that following the fingers
				// never raises or lowers the sticker.
				float _f_start_y = _T_parent_tmp.position.y;
				
				_T_parent_tmp.position = Camera.main.ScreenToWorldPoint(new Vector3(_V2_barycenter.x, _V2_barycenter.y, Camera.main.transform.position.y - _T_parent_tmp.position.y));
				_T_parent_tmp.position = new Vector3(_T_parent_tmp.position.x, _f_start_y, _T_parent_tmp.position.z);
				
				_T_parent_tmp.rotation = Quaternion.identity;
				// Vector3.Angle is unsigned (0 to 180), so the sign of the cross product's y picks
				// the direction. For example, a start vector of (1,0,0) and a current vector of
				// (0,0,1) give 90 degrees and a cross y of -1, so the pivot turns -90 degrees
				// about up.
				_T_parent_tmp.Rotate(Vector3.up * Vector3.Angle(_V3_start_ab, _V3_current_ab) * Mathf.Sign(Vector3.Cross(_V3_start_ab, _V3_current_ab).y), Space.World);
				
				// The scale is uniform and is based only on the x of the starting scale. Fingers
				// twice as far apart from a start of 0.5 give 1.0, while a start of 1.2 doubled
				// gives 2.4, which is clamped to 1.8.
				_T_parent_tmp.localScale = Vector3.one * Mathf.Clamp((_V3_current_ab.magnitude / _V3_start_ab.magnitude) * _V3_start_scale.x, 0.25f, 1.8f);
				
				// The helper is first placed 0.001 above the sticker; its local x and y are then
				// reset to -0.5 while keeping the local z that results.
				_sc_helper.transform.position = transform.position + new Vector3(0.0f, 0.001f, 0f);
				_sc_helper.transform.localPosition = new Vector3(-0.5f, -0.5f, _sc_helper.transform.localPosition.z);
			}
			else if(_i_touch_index_1 >= 0 && _i_touch_index_2 >= 0 &&
			(Input.touches[_i_touch_index_2].phase == TouchPhase.Ended ||
			Input.touches[_i_touch_index_2].phase == TouchPhase.Canceled))
				Start_drag_simple(_i_touch_1_id);
			else if(_i_touch_index_2 >= 0 && _i_touch_index_1 >= 0 &&
			(Input.touches[_i_touch_index_1].phase == TouchPhase.Ended ||
			Input.touches[_i_touch_index_1].phase == TouchPhase.Canceled))
				Start_drag_simple(_i_touch_2_id);
			else
				Stop_drag();
			
			Check_viewport();
		}
	}
	
	/// <summary>
	/// With the default -1, the simple flag is cleared at once, so the call only detaches the
	/// sticker and shows the buttons.
	/// </summary>
	public void Start_drag_simple(int index = -1){
		_b_dragged_simple = true;
		
		// Setting Transform.parent keeps the world pose, so leaving the pivot does not move the
		// sticker.
		transform.parent = _T_parent_start;
		
		_i_touch_1_id = index;
		_i_touch_2_id = -1;
		
		//Si es un drag desde el tigger quiere decir que no puede tender un drag_simple
		//activado desde un drag_double y puede llevar offset
		if(index >= 0){
			int _i_touch_index = SC_static_touches.Get_touch(_i_touch_1_id);
			
			_b_dragged_double = false;
			// The offset keeps the grab point under the finger instead of snapping the sticker's
			// centre to it.
			_V3_drag_offset = transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.touches[_i_touch_index].position.x, Input.touches[_i_touch_index].position.y, Camera.main.transform.position.y - transform.position.y));
		}
		else
			_b_dragged_simple = false;
		
		if(!_sc_helper._b_button_visible)
			_sc_helper.Show_buttons();
	}
	
	/// <summary>
	/// The pivot is placed at the midpoint of the two touches, at the sticker's height and with
	/// zero rotation, before the sticker is parented to it. Parenting first would make the pivot
	/// move carry the sticker away.
	/// </summary>
	public void Start_drag_double(int index_1 = -1, int index_2 = -1){
		
		_b_dragged_simple = false;
		_b_dragged_double = true;
		
		_i_touch_1_id = index_1;
		_i_touch_2_id = index_2;
		
		int _i_touch_index_1 = SC_static_touches.Get_touch(_i_touch_1_id), _i_touch_index_2 = SC_static_touches.Get_touch(_i_touch_2_id);
		
		//Guarda el vector entre ambos dedos
		_V3_start_ab = Camera.main.ScreenToWorldPoint(Input.touches[_i_touch_index_2].position) - Camera.main.ScreenToWorldPoint(Input.touches[_i_touch_index_1].position);
		//Guarda la escala
		_V3_start_scale = _T_parent_tmp.localScale;
		
		//Barycenter entre los dos toques
		_V2_barycenter = Input.touches[_i_touch_index_1].position + (Input.touches[_i_touch_index_2].position - Input.touches[_i_touch_index_1].position) * 0.5f;
		
		//Guarda en Y
		float _f_start_y = transform.position.y;
		
		//Posiciona el tmp parent entre los toques
		_T_parent_tmp.position = transform.position;
		_T_parent_tmp.position = Camera.main.ScreenToWorldPoint(new Vector3(_V2_barycenter.x, _V2_barycenter.y, Camera.main.transform.position.y - _T_parent_tmp.position.y));
		_T_parent_tmp.position = new Vector3(_T_parent_tmp.position.x, _f_start_y, _T_parent_tmp.position.z);
		
		//Pone las rotaciones a 0 y la parent
		_T_parent_tmp.eulerAngles = Vector3.zero;
		transform.parent = _T_parent_tmp;
		
		if(!_sc_helper._b_button_visible)
			_sc_helper.Show_buttons();
	}
	
	/// <summary>
	/// Clears both modes and the ids, then either removes the sticker or records its first
	/// placement.
	/// </summary>
	public void Stop_drag(){
		
		//Reset bools
		_b_dragged_simple = false;
		_b_dragged_double = false;
		
		_i_touch_1_id = -1;
		_i_touch_2_id = -1;
		
		//Des-ancestrarizarme
		transform.parent = _T_parent_start;
		
		//Cutre hack para que no se creen artefactos por niveles
		if(transform.position.y >= _sc_sticker_manager._sc_save.f_current_y){
			// For example, with f_current_y at 5, a sticker at 5.2 is moved down to 4.9.
			transform.position = new Vector3(transform.position.x, _sc_sticker_manager._sc_save.f_current_y - 0.1f, transform.position.z);
			
			_sc_helper.transform.position = transform.position + new Vector3(0.0f, 0.001f, 0f);
			_sc_helper.transform.localPosition = new Vector3(-0.5f, -0.5f, _sc_helper.transform.localPosition.z);
		}
		
		//Si tiene que destruirse
		if(_b_delete){
			// Before the sticker is handed to the manager, it is moved to x 2 and z 0, given its
			// normal colour and put on layer 18.
			transform.position = new Vector3(2f, transform.position.y, 0f);
			GetComponent<Renderer>().material.color = _C_start;
			gameObject.layer = 18;
			_sc_sticker_manager.Remove_sticker(gameObject);
		}
		else if(!_b_already_posed){
			// _b_already_posed makes Stickers_dropped run only on the first kept release.
			_sc_sticker_manager._sc_save.Stickers_dropped();
			_b_already_posed = true;
		}
	}
	
	//Mira si algun pixel del sticker se sale de la pantalla o va por debajo del menú de guardado
	private void Check_viewport(){
		// Projects the four local corners, at ±0.5 in x and y, into viewport space.
		V3_world_viewport_tl = Camera.main.WorldToViewportPoint(transform.TransformPoint(_V3_top_left));
		V3_world_viewport_tr = Camera.main.WorldToViewportPoint(transform.TransformPoint(_V3_top_right));
		V3_world_viewport_bl = Camera.main.WorldToViewportPoint(transform.TransformPoint(_V3_bot_left));
		V3_world_viewport_br = Camera.main.WorldToViewportPoint(transform.TransformPoint(_V3_bot_right));
		
		//Tiene que escapar de ahí, coño
		if(!_b_delete)
			if((V3_world_viewport_tl.x < _f_view_x_min || V3_world_viewport_tl.y > _f_view_y_max || V3_world_viewport_tl.y < _f_view_y_min) &&
			   (V3_world_viewport_tr.x < _f_view_x_min || V3_world_viewport_tr.y > _f_view_y_max || V3_world_viewport_tr.y < _f_view_y_min) &&
			   (V3_world_viewport_bl.x < _f_view_x_min || V3_world_viewport_bl.y > _f_view_y_max || V3_world_viewport_bl.y < _f_view_y_min) &&
			   (V3_world_viewport_br.x < _f_view_x_min || V3_world_viewport_br.y > _f_view_y_max || V3_world_viewport_br.y < _f_view_y_min)){
			   
			   // The sticker is flagged only when all four corners lie outside the area. The
			   // return skips the second block, which checks the opposite condition.
			   _b_delete = true;
			   GetComponent<Renderer>().material.color = _C_delete;
			   gameObject.layer = 15;
			   return;
			}
		
		if(_b_delete)
			if(V3_world_viewport_tl.x >= _f_view_x_min && V3_world_viewport_tl.y <= _f_view_y_max && V3_world_viewport_tl.y >= _f_view_y_min ||
			   V3_world_viewport_tr.x >= _f_view_x_min && V3_world_viewport_tr.y <= _f_view_y_max && V3_world_viewport_tr.y >= _f_view_y_min ||
			   V3_world_viewport_bl.x >= _f_view_x_min && V3_world_viewport_bl.y <= _f_view_y_max && V3_world_viewport_bl.y >= _f_view_y_min ||
			   V3_world_viewport_br.x >= _f_view_x_min && V3_world_viewport_br.y <= _f_view_y_max && V3_world_viewport_br.y >= _f_view_y_min){
			   
			   // A single corner inside the area is enough to clear the flag.
			   _b_delete = false;
			   GetComponent<Renderer>().material.color = _C_start;
			   gameObject.layer = 18;
			   return;
			}
	}
	
	#endregion
	
	/// <summary>
	/// The pivot is a separate object made in Start, so it is destroyed here along with the
	/// sticker.
	/// </summary>
	void OnDestroy(){
		if(_T_parent_tmp)
			Destroy(_T_parent_tmp.gameObject);
	}
	
	/// <summary>
	/// Toggles the first child and the active flag. While inactive, the next LateUpdate ends any
	/// drag.
	/// </summary>
	public void Activate(bool b){
		transform.GetChild(0).gameObject.SetActive(b);
		_b_active = b;
	}
}
