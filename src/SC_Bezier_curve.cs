/*
 * Lets the user drag the points and tangent handles of a Bezier curve with the mouse and rebuilds
 * the curve's mesh after each drag step. A press ray-casts against clickable colliders, remembers
 * the hit handle and its height, and the drag branch then moves that handle in x and z only. In
 * FREE_SMOOTH mode, moving a tangent of an inner point mirrors the opposite tangent through the
 * point. A hit on the switch object toggles between FREE_SMOOTH and BROKEN.
 */
using UnityEngine;
using System.Collections.Generic;

public class SC_Bezier_curve : MonoBehaviour {
	
	// 2 controlpoints for 1 point
	[System.Serializable]
	public class Point{
		public Transform Pt;
		public Transform Tangent_next;
		public Transform Tangent_previous;
	}
	/// <summary>
	/// Curve points in order; end points use only their inward tangent.
	/// </summary>
	public List<Point> _LP_pts;
	
	public MeshFilter _meshFilter;
	
	private bool _b_dragging;
	
	/// <summary>
	/// Height saved at press; the dragged handle is pinned to it while moving.
	/// </summary>
	private float _f_y_pos;
	private bool _b_is_tangent;
	
	private Transform _T_dragged;
	
	public Transform _T_switch; // connect to the switching button in edit mode
	
	private Ray _R;
	private RaycastHit _RH;
	
	public LayerMask _LM_clickable;
	
	public enum _e_type {AUTO, FREE_SMOOTH, BROKEN};
	public _e_type _et_state = _e_type.FREE_SMOOTH;
	
	/// <summary>
	/// Index into _LP_pts of the dragged handle's point, or -1 when nothing is dragged.
	/// </summary>
	private int _i_dragged_index = -1;
	
	void Start(){
		
		Refresh_mesh();
	}
	
	void Update(){

		if(Input.GetMouseButtonDown(0)){
			
			_R = Camera.main.ScreenPointToRay(Input.mousePosition);
			if(Physics.Raycast(_R, out _RH, 20, _LM_clickable)){	 // 20 is distance (set it regarding how far the camera is)
				
				for(int i=0; i<_LP_pts.Count; i++){
					
					// points //
					if(_RH.transform == _LP_pts[i].Pt){

						_b_dragging = true;
						_f_y_pos = _RH.transform.position.y;
						_b_is_tangent = false;
						_i_dragged_index = i;
						
						_T_dragged = _RH.transform;
						break;
					}
					
					// tangents //
					else if(_RH.transform == _LP_pts[i].Tangent_next || _RH.transform == _LP_pts[i].Tangent_previous){
						
						_b_dragging = true;
						_f_y_pos = _RH.transform.position.y;
						_b_is_tangent = true;
						_i_dragged_index = i;
						
						_T_dragged = _RH.transform;
						break;
					}
				}
				// Checked after the loop, so a hit on the switch toggles the mode; from AUTO it
				// goes to FREE_SMOOTH.
				if(_RH.transform == _T_switch){
					if(_et_state == _e_type.FREE_SMOOTH) _et_state = _e_type.BROKEN;
					else _et_state = _e_type.FREE_SMOOTH;
				}
			}
		}
		else if(_b_dragging && Input.GetMouseButton(0) && Input.touches.Length <= 1){
			
			// mousePosition has z 0, so only x and z of the converted point are kept; y is
			// restored to the saved height.
			_T_dragged.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			_T_dragged.position = new Vector3(_T_dragged.position.x, _f_y_pos, _T_dragged.position.z);

			if(_b_is_tangent){
				if(_et_state == _e_type.FREE_SMOOTH){
					// End points have only one tangent, so there is nothing to mirror there.
					if(_i_dragged_index != 0 && _i_dragged_index < _LP_pts.Count-1){ // if is not the first nor the last point
						if(_T_dragged == _LP_pts[_i_dragged_index].Tangent_next){
							// Mirror through the point: Pt (0,0,0) and next (1,0,2) give previous
							// (-1,0,-2).
							_LP_pts[_i_dragged_index].Tangent_previous.position = _LP_pts[_i_dragged_index].Pt.position + (_LP_pts[_i_dragged_index].Pt.position - _LP_pts[_i_dragged_index].Tangent_next.position);
						}
						else{
							_LP_pts[_i_dragged_index].Tangent_next.position = _LP_pts[_i_dragged_index].Pt.position + (_LP_pts[_i_dragged_index].Pt.position - _LP_pts[_i_dragged_index].Tangent_previous.position);
						}
					}
				}
			}
			
			// Rebuilt on every frame of the drag.
			Refresh_mesh();
		}
		else if(_b_dragging && Input.GetMouseButtonUp(0)){	
			
			_b_dragging = false;
			_f_y_pos = 0;
			_b_is_tangent = false;
			_i_dragged_index = -1;
			_T_dragged = null;
		}
	}
	
	private void Refresh_mesh(){ // refresh the actual mesh

		// Each refresh creates a new mesh, so the previous one is destroyed first.
		if(_meshFilter.sharedMesh){
			Destroy(_meshFilter.sharedMesh); // destroy the old mesh
		}

		// from curve to array //
		Vector3[] _AV3_pts = new Vector3[_LP_pts.Count * 3 - 2];
		// Flattened as P0, N0, Pr1, P1, N1, …, P(n-1), giving 3n-2 entries: with 3 points, P1 sits
		// at 3 and P2 at 6. At least one point is needed, or the array size is negative.
		for(int i=0; i<_LP_pts.Count; i++){
			if(i!=0) _AV3_pts[i*3-1] = _LP_pts[i].Tangent_previous.position;
			_AV3_pts[i*3] = _LP_pts[i].Pt.position;
			if(i<_LP_pts.Count-1) _AV3_pts[i*3+1] = _LP_pts[i].Tangent_next.position;
		}
		_meshFilter.sharedMesh = SC_paint_lib.Draw_bezier(_AV3_pts, 0.1f);
	}
}
