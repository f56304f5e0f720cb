/*
 * Turns pointer input into painted meshes on four paint faces and handles pen-size selection. A
 * press on a face starts a stroke and seeds SC_paint_lib.Points, a press on a side face also turns
 * the preview viewer, and a press on a pen button sets the brush radius. Dragging adds points and
 * grows a line mesh, split into chained objects past 2500 vertices. Releasing turns an unmoved
 * press into a dot or closes the line, merging any chain into one mesh, and each result goes to
 * the save manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class SC_rubber_mode : MonoBehaviour
{
	public SC_paint_manager		_sc_paint_manager;
	public SC_save_manager		_sc_save;
	public SC_preview_viewer	_sc_viewer;

	/// <summary>
	/// Pen buttons are hit through _Cam_mode; _T_feedback_pen is moved above the chosen one.
	/// </summary>
	public Transform _T_feedback_pen,_T_pencil,_T_feltpen,_T_bigpen,_T_megapen,_T_gigapen;
	
	private Ray _R;
	private RaycastHit _RH;

	/// <summary>
	/// Texture coordinate of this frame's hit and of the last frame's; (-1,-1) marks a frame with
	/// no hit on a paint face.
	/// </summary>
	private Vector2 start_uv;
	private Vector2 end_uv;

	/// <summary>
	/// _b_can_paint: a stroke began on a paint face and is still active. _b_paint_point: the
	/// pointer has not moved across the surface since the press, so release draws a dot.
	/// _b_drawing: _GO_tmp holds a line mesh being built.
	/// </summary>
	private bool _b_can_paint = false;
	private bool _b_paint_point = false;
	private bool _b_drawing = false;

	public Camera _Cam_mode;
	
	public LayerMask _LM_paint_target,_LM_color_sample;
	public Material Mat_painter;

	private Material Mat_current;

	/// <summary>
	/// Current brush radius, divided by 50 when meshes are built: the pencil's 1.5 gives 0.03 and
	/// the gigapen's 30 gives 0.6. Starts at the bigpen value.
	/// </summary>
	private float _f_radius = 10;
	private float _f_radius_pencil = 1.5f;
	private float _f_radius_feltpen = 5;
	private float _f_radius_bigpen = 10;
	private float _f_radius_megapen = 20;
	private float _f_radius_gigapen = 30;

	/// <summary>
	/// Line object of the stroke in progress; after a split it is the newest chunk, with earlier
	/// chunks below it.
	/// </summary>
	private GameObject _GO_tmp;

	void Start()
	{
		// Per-instance copy, so setting its colour leaves Mat_painter unchanged.
		Mat_current = new Material(Mat_painter);
		Mat_current.color = Color.white;
		
		// Marker starts over the bigpen at its scale, matching the initial radius of 10.
		_T_feedback_pen.position = _T_bigpen.position+new Vector3(0,0.1f,0);
		_T_feedback_pen.localScale = new Vector3(0.78f,0.78f,0.78f);
	}

	void Update()
	{
		// Input runs only with fewer than two touches and the save manager enabled; otherwise the
		// final else branch closes any active stroke.
		if(Input.touches.Length < 2 && _sc_save.b_enable == true)
		{
			// We Hit (to change the view or paint, or change color, or change the pen)
			if(Input.GetMouseButtonDown(0) && Input.touches.Length <= 1)
			{
				_R = Camera.main.ScreenPointToRay(Input.mousePosition);
				// We Hit the Model
				if(Physics.Raycast(_R,out _RH,40,_LM_paint_target))
				{
					// Only the four paint faces start a stroke; the point list is reset so the
					// stroke begins at this hit.
					if(_RH.transform == _sc_paint_manager._T_paint_tex_front || _RH.transform == _sc_paint_manager._T_paint_tex_back || 
					   _RH.transform == _sc_paint_manager._T_paint_tex_side  || _RH.transform == _sc_paint_manager._T_paint_tex_bottom)
					{										
						_b_can_paint = true;
						_b_paint_point = true;

						start_uv = _RH.textureCoord;

						SC_paint_lib.Points.Clear();
						SC_paint_lib.Points.Add(_RH.point);
					}
					
					if(_RH.transform == _sc_paint_manager._T_paint_tex_side)
					{
						// The side face is split by texture coordinate: x above 0.5 is the right
						// half, y above 0.65 the top band, giving one of four viewer targets.
						if(_RH.textureCoord.x > 0.5f)
						{
							if(_RH.textureCoord.y > 0.65f)
							{
								_sc_viewer.Target_face(SC_preview_viewer.Face.Side_right_top);	
							}
							else
							{
								_sc_viewer.Target_face(SC_preview_viewer.Face.Side_right);	
							}
						}
						else
						{
							if(_RH.textureCoord.y > 0.65f)
							{
								_sc_viewer.Target_face(SC_preview_viewer.Face.Side_left_top);	
							}
							else
							{
								_sc_viewer.Target_face(SC_preview_viewer.Face.Side_left);	
							}
						}
					}
				}		
														
				
				// We hit the Pen or the Color palette
				
				_R = _Cam_mode.ScreenPointToRay(Input.mousePosition);
				// Runs on every press, whether or not the model was hit. Each pen sets the radius,
				// moves the marker 0.1 above itself with a scale that grows with pen size, and
				// starts its button animation unless already pressed.
				if(Physics.Raycast(_R,out _RH,40,_LM_color_sample))
				{					
					if(_RH.transform == _T_pencil)
					{
						_f_radius = _f_radius_pencil;
						_T_feedback_pen.position = _RH.transform.position+new Vector3(0,0.1f,0);	
						_T_feedback_pen.localScale = new Vector3(0.48f,0.48f,0.48f);
						if(_RH.transform.GetComponent<SC_action_button>()._b_pressed == false)
						{
							StartCoroutine(_RH.transform.GetComponent<SC_action_button>().Button_pressed());
						}
					}
					else if(_RH.transform == _T_feltpen)
					{
						_f_radius = _f_radius_feltpen;
						_T_feedback_pen.position = _RH.transform.position+new Vector3(0,0.1f,0);	
						_T_feedback_pen.localScale = new Vector3(0.64f,0.64f,0.64f);
						if(_RH.transform.GetComponent<SC_action_button>()._b_pressed == false)
						{
							StartCoroutine(_RH.transform.GetComponent<SC_action_button>().Button_pressed());
						}
					}
					else if(_RH.transform == _T_bigpen)
					{
						_f_radius = _f_radius_bigpen;
						_T_feedback_pen.position = _RH.transform.position+new Vector3(0,0.1f,0);	
						_T_feedback_pen.localScale = new Vector3(0.78f,0.78f,0.78f);

						if(_RH.transform.GetComponent<SC_action_button>()._b_pressed == false)
						{
							StartCoroutine(_RH.transform.GetComponent<SC_action_button>().Button_pressed());
						}
					}
					else if(_RH.transform == _T_megapen)
					{
						_f_radius = _f_radius_megapen;
						_T_feedback_pen.position = _RH.transform.position+new Vector3(0,0.1f,0);	
						_T_feedback_pen.localScale = new Vector3(1.02f,1.02f,1.02f);
						if(_RH.transform.GetComponent<SC_action_button>()._b_pressed == false)
						{
							StartCoroutine(_RH.transform.GetComponent<SC_action_button>().Button_pressed());
						}
					}
					else if(_RH.transform == _T_gigapen)
					{
						_f_radius = _f_radius_gigapen;
						_T_feedback_pen.position = _RH.transform.position+new Vector3(0,0.1f,0);	
						_T_feedback_pen.localScale = new Vector3(1.28f,1.28f,1.28f);
						if(_RH.transform.GetComponent<SC_action_button>()._b_pressed == false)
						{
							StartCoroutine(_RH.transform.GetComponent<SC_action_button>().Button_pressed());
						}
					}
				}		
							
			}
			// END First hit

			// We paint
			else if(Input.GetMouseButtonUp(0) && _b_can_paint && Input.touches.Length <= 1)
			{
				_b_can_paint = false;

				// drop a dot on th model (click on model)
				// end a stroke (long press on model)
				if(_b_paint_point)
				{
					// Press and release without movement: raycast again at the release position
					// and drop a circle there.
					_b_paint_point = false;
					_R = Camera.main.ScreenPointToRay(Input.mousePosition);
					if(Physics.Raycast(_R,out _RH,40,_LM_paint_target))
					{
						if(_RH.transform == _sc_paint_manager._T_paint_tex_front || _RH.transform == _sc_paint_manager._T_paint_tex_back || 
						   _RH.transform == _sc_paint_manager._T_paint_tex_side  || _RH.transform == _sc_paint_manager._T_paint_tex_bottom)
						{
							start_uv = _RH.textureCoord;

							// Finished objects share these settings: current material, height
							// f_current_y, layer 18, parent _T_texture_current, then registration
							// with _sc_save.
							GameObject G = new GameObject("Circle",typeof(MeshRenderer),typeof(MeshFilter));
							G.GetComponent<MeshFilter>().mesh = SC_paint_lib.Draw_circle(_RH.point,_f_radius/50);
							G.GetComponent<Renderer>().sharedMaterial = Mat_current;
							G.transform.position = Vector3.up*_sc_save.f_current_y;
							G.layer = 18;
							G.transform.parent = _sc_save._T_texture_current;
							_sc_save.Add_obj(G);
						}
					}
				}
				else if(_b_drawing)
				{
					// We end the stroke with another one to avoid missing space					
					if(_RH.transform == _sc_paint_manager._T_paint_tex_front || _RH.transform == _sc_paint_manager._T_paint_tex_back || 
					   _RH.transform == _sc_paint_manager._T_paint_tex_side  || _RH.transform == _sc_paint_manager._T_paint_tex_bottom)
					{
						// _RH still holds the last raycast made while dragging; if that hit a
						// paint face its point ends the stroke, otherwise the last point is
						// repeated so the final segment has an end.
						SC_paint_lib.Points.Add(_RH.point);
					}
					else
					{
						SC_paint_lib.Points.Add(SC_paint_lib.Points[SC_paint_lib.Points.Count-1]);
					}
					// Across this file, the third Draw_line argument is true only when a stroke is
					// being closed and the fourth only when the mesh is new.
					_GO_tmp.GetComponent<MeshFilter>().mesh = SC_paint_lib.Draw_line(_GO_tmp.GetComponent<MeshFilter>().mesh,_f_radius/50,true,false);

					// Children mean the stroke was split at the vertex limit.
					// GetComponentsInChildren includes _GO_tmp itself and every earlier chunk, so
					// all are merged into one mesh and the sources destroyed.
					if(_GO_tmp.transform.childCount > 0)
					{
						GameObject G = new GameObject("Line_final",typeof(MeshRenderer),typeof(MeshFilter));
						G.GetComponent<Renderer>().sharedMaterial = Mat_current;
						G.transform.position = Vector3.up*_sc_save.f_current_y;
						G.layer = 18;
						G.transform.parent = _sc_save._T_texture_current;

						_GO_tmp.transform.parent = G.transform;

						MeshFilter[] meshFilters = _GO_tmp.GetComponentsInChildren<MeshFilter>();
						var combine = new CombineInstance[meshFilters.Length];
						
						for (int i = 0; i < meshFilters.Length; i++) 
						{
							combine[i].mesh = meshFilters[i].sharedMesh;
						}

						G.GetComponent<MeshFilter>().mesh = new Mesh();
						G.GetComponent<MeshFilter>().mesh.CombineMeshes(combine,true,false);
						foreach(MeshFilter mf in meshFilters) Destroy(mf.sharedMesh);

						Destroy(_GO_tmp);
										
						_sc_save.Add_obj(G);
					}
					else
					{
						_sc_save.Add_obj(_GO_tmp);
					}
				}
				else
				{
					// The pointer moved but fewer than four points were collected, so no line
					// object exists yet; if the last drag raycast hit a face, the stroke is built
					// and closed in one call.
					if(_RH.transform == _sc_paint_manager._T_paint_tex_front || _RH.transform == _sc_paint_manager._T_paint_tex_back || 
					   _RH.transform == _sc_paint_manager._T_paint_tex_side  || _RH.transform == _sc_paint_manager._T_paint_tex_bottom)
					{
						SC_paint_lib.Points.Add(_RH.point);

						GameObject G = new GameObject("Line_final",typeof(MeshRenderer),typeof(MeshFilter));
						G.GetComponent<Renderer>().sharedMaterial = Mat_current;
						G.transform.position = Vector3.up*_sc_save.f_current_y;
						G.layer = 18;
						G.transform.parent = _sc_save._T_texture_current;

						G.GetComponent<MeshFilter>().mesh = SC_paint_lib.Draw_line(G.GetComponent<MeshFilter>().mesh,_f_radius/50,true,true);

						_sc_save.Add_obj(G);
					}
				}
				_b_drawing = false;
			}
			// end we realease on model (so ending a paint)
			
			// we paint
			else if(Input.GetMouseButton(0) && _b_can_paint && Input.touches.Length <= 1)
			{								
				_R = Camera.main.ScreenPointToRay(Input.mousePosition);
				if(Physics.Raycast(_R,out _RH,40,_LM_paint_target))
				{
					if(_RH.transform == _sc_paint_manager._T_paint_tex_front || _RH.transform == _sc_paint_manager._T_paint_tex_back || 
					   _RH.transform == _sc_paint_manager._T_paint_tex_side  || _RH.transform == _sc_paint_manager._T_paint_tex_bottom)
					{						
						start_uv = _RH.textureCoord;
						
						// A negative x means the previous frame was off the faces; copying this uv
						// makes the comparison below equal, so the first frame back on a face adds
						// no point.
						if(end_uv.x < 0)
						{
							end_uv = start_uv;
						}
						if(start_uv != end_uv)
						{
							_b_paint_point = false;

							// Gaps over 0.5 are filled with step-1 points toward the hit. The
							// index always lands on the point that was last before the loop, since
							// Count and (step-1)-i grow together. With f = 1.6, step is 3, adding
							// hit+2/3·(last-hit) then hit+1/3·(last-hit).
							float f = Vector3.Distance(SC_paint_lib.Points[SC_paint_lib.Points.Count-1],_RH.point);

							if(f > 0.5f)
							{
								int step = Mathf.FloorToInt(f / 0.5f);

								for(int i = step-1; i >= 1; i--)
								{
									SC_paint_lib.Points.Add(_RH.point+(i*(SC_paint_lib.Points[SC_paint_lib.Points.Count-((step-1)-i)-1]-_RH.point)/step));
								}
							}

							// Hits within 0.015 of the last point are not added.
							if(f > 0.015f)
							{
								SC_paint_lib.Points.Add(_RH.point);
							}

							// If long enough
							if(SC_paint_lib.Points.Count >= 4)
							{							
								// The line mesh is created once at least four points exist; before
								// that, a release goes to the branch that builds and closes the
								// line at once.
								if(_b_drawing == false)
								{
									_b_drawing = true;

									GameObject G = new GameObject("Line",typeof(MeshRenderer),typeof(MeshFilter));
									G.GetComponent<MeshFilter>().mesh = SC_paint_lib.Draw_line(G.GetComponent<MeshFilter>().mesh,_f_radius/50,false,true);

									G.GetComponent<Renderer>().sharedMaterial = Mat_current;
									G.transform.position = Vector3.up*_sc_save.f_current_y;
									G.layer = 18;
									G.transform.parent = _sc_save._T_texture_current;
									
									_GO_tmp = G;
								}
								else
								{
									_GO_tmp.GetComponent<MeshFilter>().mesh = SC_paint_lib.Draw_line(_GO_tmp.GetComponent<MeshFilter>().mesh,_f_radius/50,false,false);
									// If the mesh get too complex, we start a new object
									if(_GO_tmp.GetComponent<MeshFilter>().mesh.vertices.Length > 2500)
									{
										// Past 2500 vertices the current mesh is finished with
										// Clean_mesh and a new object continues from
										// Get_last_points; the old object becomes its child so the
										// chain is merged on release.
										GameObject G = new GameObject("Line",typeof(MeshRenderer),typeof(MeshFilter));
										
										_GO_tmp.GetComponent<MeshFilter>().mesh = SC_paint_lib.Clean_mesh(_GO_tmp.GetComponent<MeshFilter>().mesh);

										G.GetComponent<MeshFilter>().mesh = SC_paint_lib.Get_last_points();
										G.GetComponent<Renderer>().sharedMaterial = Mat_current;
										G.transform.position = Vector3.up*_sc_save.f_current_y;
										G.layer = 18;
										
										_GO_tmp.transform.parent = G.transform;
										_GO_tmp = G;
									}
								}
							}
						}
					}
					else
					{
						// Marks this frame as having no face hit; end_uv picks it up below.
						start_uv = Vector2.one*-1;
					}
				}
				else
				{
					start_uv = Vector2.one*-1;
				}
			}
			else
			{
				_b_can_paint = false;
			}
			
			// Carries this frame's uv into the next frame's comparison.
			end_uv = start_uv;
		}
		else
		{
			if(_b_can_paint)
			{
				// Input was interrupted, for example by a second touch: a stroke in progress is
				// closed and saved as on release, repeating its last point as the end.
				_b_can_paint = false;
				if(_b_drawing)
				{
					SC_paint_lib.Points.Add(SC_paint_lib.Points[SC_paint_lib.Points.Count-1]);
					_GO_tmp.GetComponent<MeshFilter>().mesh = SC_paint_lib.Draw_line(_GO_tmp.GetComponent<MeshFilter>().mesh,_f_radius/50,true,false);

					if(_GO_tmp.transform.childCount > 0)
					{
						GameObject G = new GameObject("Line_final",typeof(MeshRenderer),typeof(MeshFilter));
						G.GetComponent<Renderer>().sharedMaterial = Mat_current;
						G.transform.position = Vector3.up*_sc_save.f_current_y;
						G.layer = 18;
						G.transform.parent = _sc_save._T_texture_current;
						
						_GO_tmp.transform.parent = G.transform;
						
						MeshFilter[] meshFilters = _GO_tmp.GetComponentsInChildren<MeshFilter>();
						var combine = new CombineInstance[meshFilters.Length];
						
						for (int i = 0; i < meshFilters.Length; i++) 
						{
							combine[i].mesh = meshFilters[i].sharedMesh;
						}	
						G.GetComponent<MeshFilter>().mesh = new Mesh();
						G.GetComponent<MeshFilter>().mesh.CombineMeshes(combine,true,false);
						foreach(MeshFilter mf in meshFilters) Destroy(mf.sharedMesh);
						
						Destroy(_GO_tmp);

						_sc_save.Add_obj(G);
					}
					else
					{
						_sc_save.Add_obj(_GO_tmp);
					}
					_b_drawing = false;
				}
			}
		}
	}
}
