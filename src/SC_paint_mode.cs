using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Handles the colour, pen and alpha buttons and turns single-touch input on the paint targets into
/// point and line meshes, which it hands to the save manager.
/// </summary>
public class SC_paint_mode : MonoBehaviour
{
	public SC_paint_manager _sc_paint_manager;			//get ref script paint_manager
	public SC_save_manager _sc_save;
	public SC_preview_viewer _sc_viewer;				//viewer script ref
	public SC_color_stock _sc_color_stock;

	public GameObject _GO_color_sample;					//prefab to make the color buttons
	public Transform _T_colors_parent;					//transform parent of these color button references

	public Transform _T_feedback_color;					//transform of the feedback in the colors menu (cursor selection display)
	public Transform _T_feedback_pen;					//transform of the feedback pen in the pen menu (cursor selection display)

	private Color _C_color = Color.black;		//current color for the brush
	public Color[,] AAC_subColors { get { return _AAC_subColors; } }	//get the current sub color in a 2D array

	private SC_color_button _sc_current_color;			//current button selected in the colors (by default black)
	private Color[] _AC_colors;							//all main colors stored
	/// <summary>
	/// Rows of buttons. Change_color_set_anim centres them with the offset j - 1.
	/// </summary>
	private int _i_nb_colors = 3;						//number of main colors displayed at once
	/// <summary>
	/// Must be even. Otherwise the two lerps in Start leave the last slot unfilled.
	/// </summary>
	private int _i_nb_subcolors = 10;					//number of subcolors per color to display

	private SC_color_button[,] _AAsc_subColors;			//2D array of Button_color_sample: nb_of_maincolors -> _i_nb_colors
	private Color[,] _AAC_subColors;					//2D array of Color:nb_of_maincolors -> _i_nb_colors2
	private int _i_current_index;						//actual current index;
	private bool _b_last_up;							//up or down ?

	public Transform _T_color_wheel;

	public Transform _T_pencil;							//references to the 5 buttons
	public Transform _T_feltpen;						//sizes for the pens menu
	public Transform _T_bigpen;
	public Transform _T_megapen;
	public Transform _T_gigapen;

	public Transform _T_alpha;							//alpha button
	public Transform _T_alpha_bar;						//alpha bar of the ui

	public Transform _T_button_rubber;
	public Transform _T_feedback_rubber;

	public Transform _T_button_to_size;					//transform of the other button to go to the sizes menu

	public AnimationCurve _AC_move_to_colors;			//animation curve to go from pens menu to colors
	public AnimationCurve _AC_move_to_size;				//animation curve to go from colors menu to pens

	/// <summary>
	/// Starts equal to the big pen radius, matching the feedback set in Start.
	/// </summary>
	private float _f_radius = 10f;						//radius of the paint (set according to the pen size);
	private float _f_radius_pencil = 1.5f;						//size for each pen
	private float _f_radius_feltpen = 5f;
	private float _f_radius_bigpen = 10f;
	private float _f_radius_megapen = 20f;
	private float _f_radius_gigapen = 30f;

	private bool _b_can_select = true;					//can I press the buttons tru the camera (if not, in an anim for instance)

	private Ray _R;										//raycast from mouse to see where it hits (buttons or painting objects);
	private RaycastHit _RH;

	/// <summary>
	/// -1 in both components marks an off-target frame.
	/// </summary>
	private Vector2 start_uv;							//uv of both where the 2 raycast hits on the texture (to draw lines between them);
	private Vector2 end_uv;

	private bool _b_can_paint;							//touch begin on paint object => ok
	private bool _b_paint_point;						//if the paint is just a single point (and not a line)
	private bool _b_drawing;							//allow line drawing (save the line after all tests);

	public Camera _Cam_mode;							//camera used to make a ray in mode //one cam for one (light cat) or two (heavy cat) is optimum

	public LayerMask _LM_paint_target;					//layermask for the paint target mesh
	public LayerMask _LM_color_sample;					//layermask for the buttons to sample the color and color wheel

	public Material Mat_painter;						//original paint material
	public Material Mat_painter_alpha;					//material with alpha
	private Material Mat_current;						//current material to paint

	/// <summary>
	/// The stroke being drawn. It is only meaningful while _b_drawing is true.
	/// </summary>
	private GameObject _GO_tmp;							//current line remplacement (reduces inputs when maximum number of inputs to draw in a single lines)
	private float alpha = 1f;							//current alpha to apply

	void Start () 
	{
		_AC_colors = _sc_color_stock._AC_game_colors;	//update the color stock with the reference passed in the inspector

		// The stock is read in groups of three, and trailing colours beyond a multiple of three
		// are ignored. Example: 9 colours give 3 main colours.
		_T_color_wheel.GetComponent<SC_color_wheel>()._i_nb_colors = _AC_colors.Length/3;	//// 1 main = 3 col to make the wheel
		_T_color_wheel.GetComponent<SC_color_wheel>().Set();		//update variables in the color wheel to use the right stocks

		_AAsc_subColors = new SC_color_button[_i_nb_colors, _i_nb_subcolors];					//instantiate all the color buttons in the 2D array of buttons
		_AAC_subColors = new Color[_AC_colors.Length/ 3, _i_nb_subcolors];						//make the 2D buttons arrat where each array is a menu to display (between -1 col to +1 col max);

		for(int i = 0; i + 2 < _AC_colors.Length; i += 3)										//for each start of 3 colors (main colors) count
		{
			// With 10 subcolours, half is 5 and j runs 0..5, giving t = 0, 0.2 ... 1.0. Slots 0..5
			// go from the first colour to the second.
			for(int j = 0; j <= _i_nb_subcolors/2; j ++)										//make the number of subcolors (here choosen to 10 (in two lerps))
			{
				Color tmp = Color.Lerp(_AC_colors[i],_AC_colors[i+1], (float)j/(_i_nb_subcolors/2));		//make a lerp for 1/2 of the subcolors
				_AAC_subColors[i/3, j] = new Color(tmp.r,tmp.g,tmp.b, 1f);														//set every subcolor at full alpha
			}
			for(int j = 1; j < _i_nb_subcolors/2; j ++)			//second lerp with the two other colors of the main color (the first ends with the second one);
			{																															
				// j runs 1..4 over a divisor of 4, giving t = 0.25 ... 1.0, which fills slots 6..9
				// and ends exactly on the third colour. Slot 5 already holds the second colour, so
				// j starts at 1.
				Color tmp = Color.Lerp(_AC_colors[i+1],_AC_colors[i+2 ], (float)j/(_i_nb_subcolors/2-1));
				_AAC_subColors[i/3, j + _i_nb_subcolors/2] = new Color(tmp.r,tmp.g,tmp.b, 1f);
			}
		}

		int xx = 0;						//2D for x and yy for y for the instantiation of the 2D buttons
		int yy = 0;

		// The first row shows the last group, and each later row shows the group after the
		// previous row's, so rows hold groups last, 0, 1. This matches Change_color_set_anim with
		// index 0, whose window wraps -1 to the last group. It needs at least two groups, or row 2
		// reads past the array.
		int i_tmp_offset = _AC_colors.Length/3 - 1;				//18 - 3 in this order, first diplayed _i_nb_colors are the right ones


		for(int i = 0; i < _i_nb_colors * _i_nb_subcolors ; i++)													//for each button (total of sub*col)
		{
			GameObject gotmp = (GameObject)Instantiate(_GO_color_sample, Vector3.zero, _GO_color_sample.transform.rotation);	//instantiate a button
			gotmp.transform.parent =_T_colors_parent;																				//set in the parent
			gotmp.transform.localPosition = new Vector3(6.19f + 0.75f * xx, 0f, 1f - 0.8f * yy);								//make it start at a certain position (to lerp)
			
			// Indexed [row, column].
			_AAsc_subColors[yy, xx] = gotmp.GetComponent<SC_color_button>();													//make a reference of the button to the 2D array
			
			_AAsc_subColors[yy, xx]._C_current = _AAC_subColors[i_tmp_offset, xx ];												//set the first line white so it turns to gris -> first no lerp anim can direcly go to the color height
			xx ++;
			if(xx > _i_nb_subcolors - 1)															//end of 1 main color width (clear 1 line) -> next
			{
				i_tmp_offset = yy;																	//next line is black give me the black
				yy ++;
				xx = 0;																				//width reset
			}
		}
		// Reading .material makes Unity create a per-renderer copy. From here on, sharedMaterial
		// writes on these two renderers change only them.
		_T_alpha.GetComponent<Renderer>().material = _T_alpha.GetComponent<Renderer>().material;	//instantiate a material too for the alpha line
		_T_alpha_bar.GetComponent<Renderer>().material = _T_alpha_bar.GetComponent<Renderer>().material; //again but for the alpha bar of the ui

		// Starts on the first subcolour of the last group, which is the top-left button.
		_C_color = _AAsc_subColors[0,0]._C_current;												//set current color and button
		_sc_current_color = _AAsc_subColors[0,0];
		_sc_current_color._b_current = true;													//store that is the current one
		_T_alpha.GetComponent<Renderer>().sharedMaterial.color = _C_color;						//alpha the first one so line will be black
		_T_alpha_bar.GetComponent<Renderer>().sharedMaterial.color = new Color(_C_color.r, _C_color.g, _C_color.b, 1f); //black too but full
		_T_feedback_color.position = _AAsc_subColors[0,0].transform.position + new Vector3(0f, 0.1f, 0f); 				//make the feedback at the right place

		_T_feedback_rubber.gameObject.SetActive (false);

		// A copy, so setting its colour leaves the asset unchanged.
		Mat_current = new Material(Mat_painter);												//instantiate a material ready to paint with the current color
		Mat_current.color = _C_color;

		// Matches the default radius of 10 and the big pen's feedback scale in the press branch.
		_T_feedback_pen.position = _T_bigpen.position + new Vector3(0f, 0.1f, 0f);				//set the feedback of course
		_T_feedback_pen.localScale = new Vector3(0.78f, 0.78f, 0.78f);
	}

	void Update()
	{
		Paint_mode ();	//color sampling and painting
	}

	private void Paint_mode()
	{
		// Two or more touches, or a disabled save manager, fall through to the later branches.
		if(Input.touches.Length < 2 && _sc_save.b_enable)
		{
			if(Input.GetMouseButtonDown(0)) //touch start
			{
				if(Input.touches.Length <= 1) //one touch
				{
					_R= Camera.main.ScreenPointToRay (Input.mousePosition);					//raycast from mouse to the preview of the pate to see if the touch is on it
					if(Physics.Raycast (_R, out _RH, 40f, _LM_paint_target))
					{
						if(_RH.transform == _sc_paint_manager._T_paint_tex_front || _RH.transform == _sc_paint_manager._T_paint_tex_back || _RH.transform ==_sc_paint_manager._T_paint_tex_side ||_RH.transform ==_sc_paint_manager._T_paint_tex_bottom ) //if men is targeted
						{
							_b_can_paint = true;							//enable to play the next frames (progressive - not all states in 1)
							_b_paint_point = true;							//for the moment it is just a point paint
							start_uv = _RH.textureCoord;					//get uv to paint just relatives to 1 point

							SC_paint_lib.Points.Clear();					//clear the storage for this next frame paint
							SC_paint_lib.Points.Add(_RH.point);				//add this first point
						}
					}
					// Tested on the same press as the paint ray, and it overwrites _RH when it
					// hits.
					_R= _Cam_mode.ScreenPointToRay (Input.mousePosition);					//raycast from the paint mode camera to see if it hits any button
					if(Physics.Raycast (_R, out _RH, 40f, _LM_color_sample) && _b_can_select) //if can press hit button from SC_ origin (and not locked for anims)
					{
						if(_RH.transform.CompareTag("Color_sample")) //color sampling button
						{
							_T_feedback_color.gameObject.SetActive (true);				//enable the cursor color feedback on the berettta
							_T_feedback_rubber.gameObject.SetActive (false);

							_sc_current_color._b_current = false;						//disable the previous button
							_sc_current_color = _RH.transform.GetComponent<SC_color_button>(); //get the new hitten button
							_sc_current_color._b_current = true;						//enable it too

							_C_color = _sc_current_color._C_current;					//apply a copy here
							// The button colour carries full alpha, so the current alpha is
							// applied here.
							_C_color = new Color(_C_color.r, _C_color.g, _C_color.b, alpha); //considering the alpha

							_T_feedback_color.transform.position = _RH.transform.position + new Vector3(0f, 0.1f, 0f); //replace the feedback on the button

							if(!_RH.transform.GetComponent<SC_color_button>()._b_pressed) //if the button is not in an anim, enable it (progressive)
							{
								StartCoroutine (_RH.transform.GetComponent<SC_color_button>().Button_pressed());
							}

							Refresh_color ();											//update the painting color and alpha color button
						}
						else if(_RH.transform == _T_button_rubber) //rubber button (same as the color sample while we use an ereaser color stuff)
						{
							_T_feedback_rubber.gameObject.SetActive (true);
							_T_feedback_color.gameObject.SetActive (false);

							// Clearing the flag stops Refresh_color from replacing white with the
							// button colour. The rubber also ignores alpha, because white has
							// alpha 1.
							_sc_current_color._b_current = false;

							_C_color = Color.white;												//color at rubber is the white cream wall like in the initial GO
									
							if(!_RH.transform.GetComponent<SC_action_button>()._b_pressed) //pressed if not already pressed
							{
								StartCoroutine (_RH.transform.GetComponent<SC_action_button>().Button_pressed());
							}

							Refresh_color ();
						}
						else if(_RH.transform == _T_pencil) //pen to size buttons
						{
							_f_radius = _f_radius_pencil;										//change the radzius of the pen

							_T_feedback_pen.position = _RH.transform.position + new Vector3(0f, 0.1f, 0f); //move the feedback on the button
							_T_feedback_pen.localScale = new Vector3(0.48f, 0.48f, 0.48f);		//make it lower

							if(!_RH.transform.GetComponent<SC_action_button>()._b_pressed)			//same as the others
							{
								StartCoroutine (_RH.transform.GetComponent<SC_action_button>().Button_pressed());
							}
						}
						else if(_RH.transform == _T_feltpen)
						{
							_f_radius = _f_radius_feltpen;
							
							_T_feedback_pen.position = _RH.transform.position + new Vector3(0f, 0.1f, 0f);
							_T_feedback_pen.localScale = new Vector3(0.64f, 0.64f, 0.64f);
							
							if(!_RH.transform.GetComponent<SC_action_button>()._b_pressed)
							{
								StartCoroutine (_RH.transform.GetComponent<SC_action_button>().Button_pressed());
							}
						}
						else if(_RH.transform == _T_bigpen)
						{
							_f_radius = _f_radius_bigpen;
							
							_T_feedback_pen.position = _RH.transform.position + new Vector3(0f, 0.1f, 0f);
							_T_feedback_pen.localScale = new Vector3(0.78f, 0.78f, 0.78f);
							
							if(!_RH.transform.GetComponent<SC_action_button>()._b_pressed)
							{
								StartCoroutine (_RH.transform.GetComponent<SC_action_button>().Button_pressed());
							}
						}
						else if(_RH.transform == _T_megapen)
						{
							_f_radius = _f_radius_megapen;
							
							_T_feedback_pen.position = _RH.transform.position + new Vector3(0f, 0.1f, 0f);
							_T_feedback_pen.localScale = new Vector3(1.02f, 1.02f, 1.02f);
							
							if(!_RH.transform.GetComponent<SC_action_button>()._b_pressed)
							{
								StartCoroutine (_RH.transform.GetComponent<SC_action_button>().Button_pressed());
							}
						}
						else if(_RH.transform == _T_gigapen)
						{
							_f_radius = _f_radius_gigapen;
							
							_T_feedback_pen.position = _RH.transform.position + new Vector3(0f, 0.1f, 0f);
							_T_feedback_pen.localScale = new Vector3(1.28f, 1.28f, 1.28f);
							
							if(!_RH.transform.GetComponent<SC_action_button>()._b_pressed)
							{
								StartCoroutine (_RH.transform.GetComponent<SC_action_button>().Button_pressed());
							}
						}
						else if(_RH.transform == _T_alpha) //alpha button -> start the drag mode
						{
							_T_alpha.GetComponent<SC_alpha_button>().Start_drag(_RH.point);	//handle the hit point to replace the cursor static to the moving one)
						}
						else if(_RH.transform == _T_color_wheel) //wheel button -> start the drag mode
						{
							_T_color_wheel.GetComponent<SC_color_wheel>().Start_drag(_RH.point);
						}
						else if(_RH.transform == _T_button_to_size) //button to size is not in an anim -> start it
						{
							if(!_RH.transform.GetComponent<SC_action_button>()._b_pressed)
							{
								StartCoroutine (_RH.transform.GetComponent<SC_action_button>().Button_pressed());
							}
						}
					}
				}
			}
			else if(Input.GetMouseButtonUp(0) && _b_can_paint)  //touch out (less than the first paint timer to make it start)
			{
				if(Input.touches.Length <= 1)
				{
					_b_can_paint = false;				//touch out
					// Still a point means no held frame produced a different uv.
					if(_b_paint_point)					//if the input is only a point not enough to make a line
					{
						_b_paint_point = false;
						_R= Camera.main.ScreenPointToRay (Input.mousePosition);
						if(Physics.Raycast (_R, out _RH, 40f, _LM_paint_target))
						{
							if(_RH.transform == _sc_paint_manager._T_paint_tex_front || _RH.transform == _sc_paint_manager._T_paint_tex_back || _RH.transform ==_sc_paint_manager._T_paint_tex_side ||_RH.transform ==_sc_paint_manager._T_paint_tex_bottom )
							{
								start_uv = _RH.textureCoord;										//just store the target

								GameObject go = new GameObject ("Circle", typeof(MeshRenderer), typeof(MeshFilter));	//create a Go that deforms itself to get intwo a rounded arc of a line -> a chapter
								// The radius is scaled by 1/50. Example: pencil 1.5 gives 0.03,
								// big pen 10 gives 0.2, giga pen 30 gives 0.6.
								go.GetComponent<MeshFilter>().mesh = SC_paint_lib.Draw_circle (_RH.point, _f_radius/50f); 	//mesh for this go (scale down the radius (parameter is the radius in centimeters)

								go.GetComponent<Renderer>().sharedMaterial = Mat_current;								//give it the good material
								// The stroke's height comes from the save manager, so later
								// strokes can stack above earlier ones.
								go.transform.position = Vector3.up * _sc_save.f_current_y;								//go up or down in terms of spray number in progress
								// Every stroke object goes on layer 18.
								go.layer = 18;
								go.transform.parent = _sc_save._T_texture_current;			//set it in save manager hierarchy
								_sc_save.Add_obj(go);										//add it to the list
							}
						}
					}
					else if(_b_drawing)						//2 paint stacked in 1 go e.g.
					{
						// No new ray is cast on release, so _RH is whatever the last held frame
						// left. A missed raycast leaves transform null.
						if(_RH.transform)					//hit something uin the current frame
						{
							if(_RH.transform == _sc_paint_manager._T_paint_tex_front || _RH.transform == _sc_paint_manager._T_paint_tex_back || _RH.transform ==_sc_paint_manager._T_paint_tex_side ||_RH.transform ==_sc_paint_manager._T_paint_tex_bottom )
							{
								SC_paint_lib.Points.Add(_RH.point);
							}
							else
							{
								// Repeats the last point so the closing segment has a point to end
								// on.
								SC_paint_lib.Points.Add(SC_paint_lib.Points[SC_paint_lib.Points.Count - 1]); //else use th ehit of the previous frame to make th eline still fine (no cut);
							}
						}
						else
						{
							SC_paint_lib.Points.Add(SC_paint_lib.Points[SC_paint_lib.Points.Count - 1]); //else use th ehit of the previous frame to make th eline still fine (no cut);
						}

						_GO_tmp.GetComponent<MeshFilter>().mesh = SC_paint_lib.Draw_line (_GO_tmp.GetComponent<MeshFilter>().mesh, _f_radius/50f, true, false);	//draw th end of the line and not finish

						// Children exist only if the stroke passed the 2500-vertex split while
						// held.
						if(_GO_tmp.transform.childCount > 0) //if we made several 2500 meshes in the same input
						{
							GameObject Go = new GameObject ("Line_final", typeof(MeshRenderer), typeof(MeshFilter)); 	//make a compiled mesh of all the "lines" into 1 unity mesh (bakes)

							Go.GetComponent<Renderer>().sharedMaterial = Mat_current;
							Go.transform.position = Vector3.up * _sc_save.f_current_y + Vector3.forward * 7f;			//7 to replace it above the other every time (refine at the save
							Go.layer = 18;
							Go.transform.parent = _sc_save._T_texture_current;
							
							// Putting the current object under Go makes GetComponentsInChildren
							// pick it up together with every earlier split segment nested inside
							// it.
							_GO_tmp.transform.parent = Go.transform;													//set to the parent

							MeshFilter[] meshFilters = _GO_tmp.GetComponentsInChildren<MeshFilter>();					//make many lists to combine into a single mesh (no render need anymore)
							CombineInstance[] combine = new CombineInstance[meshFilters.Length];
							for (int i = 0; i < meshFilters.Length; i++) 
							{
								combine[i].mesh = meshFilters[i].sharedMesh;
							}
							Go.GetComponent<MeshFilter>().mesh = new Mesh ();
							// With useMatrices false, transforms are ignored and vertices are
							// copied as stored. This is why every part must share the same
							// placement.
							Go.GetComponent<MeshFilter>().mesh.CombineMeshes (combine, true, false);					//combine all children inside Go
							// Runtime meshes are not freed with their GameObject, so the sources
							// are destroyed once their data is in the combined mesh.
							foreach (MeshFilter mf in meshFilters) Destroy (mf.sharedMesh);
							
							Destroy (_GO_tmp);																			//remove all the children

							_sc_save.Add_obj(Go);
						}
						else	//can just add this object
						{
							_sc_save.Add_obj(_GO_tmp);
						}
					}
					else 						//it is just a last segment made with 3 points
					{
						if(_RH.transform)					//hit something uin the current frame
						{
							if(_RH.transform == _sc_paint_manager._T_paint_tex_front || _RH.transform == _sc_paint_manager._T_paint_tex_back || _RH.transform ==_sc_paint_manager._T_paint_tex_side ||_RH.transform ==_sc_paint_manager._T_paint_tex_bottom )
							{
								SC_paint_lib.Points.Add(_RH.point);	//like one mesh but modified
								
								GameObject Go = new GameObject ("Line_final2", typeof(MeshRenderer), typeof(MeshFilter));
								Go.GetComponent<Renderer>().sharedMaterial = Mat_current;
								Go.transform.position = Vector3.up * _sc_save.f_current_y + Vector3.forward * 7f;
								Go.layer = 18;
								Go.transform.parent = _sc_save._T_texture_current;

								Go.GetComponent<MeshFilter>().mesh = SC_paint_lib.Draw_line (Go.GetComponent<MeshFilter>().mesh, _f_radius/50f, true, true);
								
								_sc_save.Add_obj(Go);
							}
						}
					}

					_b_drawing = false;					//stop the paint
				}
			}
			else if(Input.GetMouseButton(0) && _b_can_paint) //if we are in a paint action but the cursor can paint a line
			{
				if(Input.touches.Length <= 1)				//no multi touch (one touch per thumb)
				{
					_R= Camera.main.ScreenPointToRay (Input.mousePosition);						//new ray from the paiont cam
					if(Physics.Raycast (_R, out _RH, 40f, _LM_paint_target) && _RH.transform)			//hit something on the paint target
					{
						if(_RH.transform == _sc_paint_manager._T_paint_tex_front || _RH.transform == _sc_paint_manager._T_paint_tex_back || _RH.transform ==_sc_paint_manager._T_paint_tex_side ||_RH.transform ==_sc_paint_manager._T_paint_tex_bottom ) //if right paint target
						{
							Move_cam_paint(_RH);																				//move auto to show the face properly for better painting

							start_uv = _RH.textureCoord;
							// -1 marks a frame off the target. Resetting end_uv here makes the
							// first frame back on the target add nothing, instead of joining
							// across the gap.
							if(end_uv.x < 0)
							{
								end_uv = start_uv;				//init this field for the paint proces
							}
							// The same uv as last frame means the pointer did not move on the
							// texture, and it stays a single point.
							if(start_uv != end_uv)				//make sure there is an offset in the two uv (no splat in the paint) //useful just in  painting on the 2d background
							{
								_b_paint_point = false;			//not a point	but with a line paint mesh

								float f_distance = Vector3.Distance(SC_paint_lib.Points[SC_paint_lib.Points.Count - 1], _RH.point); //distance between the old and the new point to know if we should add points in between (useful if we want a smooth result)

								if(f_distance > .5f)	//when distance is superior to 0.5 meters (because the meshes are made between 2 points to form a line and a face is maximum 4 meters;
								{
									int b = Mathf.FloorToInt(f_distance/.5f);	//start making the storage to draw lines between most distant points
									for(int i = b -1; i >= 1 ; i --)				//from i-1 to 1 (not btween the two other because we will add the "main one" after: _RH.point
									{
										// Each pass reads back the point that was last before this
										// loop began, so the new points fall evenly between it and
										// the hit. Example: distance 1.7 gives b = 3 and points
										// one third and two thirds of the way, then the hit itself
										// is added below, making three segments of about 0.57
										// each. Segments therefore stay between 0.5 and 1.0 long.
										SC_paint_lib.Points.Add(_RH.point + ((float)i *(SC_paint_lib.Points[SC_paint_lib.Points.Count - (b - 1 - i) -1] - _RH.point ) / (float) b));
									}
								}

								// Hits closer than 0.015 to the last point are dropped. Hits
								// further than 0.5 always pass.
								if(f_distance > .015f) //optimize the paint when we go quickly or when CPU is stressed (draw paint less often (otherwise on 64x64 pixels all the detail will appear and be inconvenient)
								{
									SC_paint_lib.Points.Add(_RH.point);				//add this next last point 
								}

								// The press point plus at least three more are needed before any
								// mesh is made.
								if(SC_paint_lib.Points.Count >= 4)					//if no drawing has been made already (not the frame where we are between 2/=3 and 4, we do our things)
								{
									//draw and add cirle/line and add line uvs
									if(!_b_drawing) 								 //draw
									{				
										_b_drawing = true;
										GameObject Go = new GameObject ("Line", typeof(MeshRenderer), typeof(MeshFilter));

										// The last two flags appear as (false, true) for the first
										// draw, (false, false) while extending, (true, false) on
										// release, and (true, true) for a stroke drawn in one go.
										Go.GetComponent<MeshFilter>().mesh = SC_paint_lib.Draw_line (Go.GetComponent<MeshFilter>().mesh, _f_radius/50f, false, true);

										Go.GetComponent<Renderer>().sharedMaterial = Mat_current;
										Go.transform.position = Vector3.up * _sc_save.f_current_y + Vector3.forward * 7f;
										Go.layer = 18;
										Go.transform.parent = _sc_save._T_texture_current;
										_GO_tmp = Go;										//store it to 
									}
									else						 //add points - same method as above => storage to draw segments -> one mesh with all the frames from touch to release (touch just inn the paint target)
									{
										_GO_tmp.GetComponent<MeshFilter>().mesh = SC_paint_lib.Draw_line (_GO_tmp.GetComponent<MeshFilter>().mesh, _f_radius/50f, false, false);
										
										// Past 2500 vertices, the stroke continues in a new object
										// holding the last segment.
										if(_GO_tmp.GetComponent<MeshFilter>().mesh.vertices.Length > 2500)	//lot of points added
										{
											GameObject	Go = new GameObject ("Line", typeof(MeshRenderer), typeof(MeshFilter));

											_GO_tmp.GetComponent<MeshFilter>().mesh = SC_paint_lib.Clean_mesh(_GO_tmp.GetComponent<MeshFilter>().mesh); //get the active segment, remove it and just keep it in thr mesh storage

											Go.GetComponent<MeshFilter>().mesh = SC_paint_lib.Get_last_points(); //begin get this last seg for the new go instantiated

																												//rest is the same as the first draw of this "line" mesh
											Go.GetComponent<Renderer>().sharedMaterial = Mat_current;
											// This object is not put in the save hierarchy here.
											// On release it is nested under the combined object
											// instead.
											Go.transform.position = Vector3.up * _sc_save.f_current_y + Vector3.forward * 7f;
											Go.layer = 18;

											// Each full segment is nested under its successor, so
											// the whole stroke stays reachable from _GO_tmp.
											_GO_tmp.transform.parent = Go.transform; //the full previous line becomes a child of the new one
											_GO_tmp = Go;
										}
									}
								}
							}
						}
						else
						{
							// Sentinel read at the uv check on the next on-target frame.
							start_uv = Vector2.one * -1f;	//otherwise no segment or point and where we pass now are absolute
						}
					}
					else
					{
						start_uv = Vector2.one * -1f;
					}
				}
			}
			else //if senseless input or point not in the 2 zones
			{
				_b_can_paint = false;
			}

			// Runs after every branch above, including the press frame, so end_uv always holds the
			// previous frame's uv.
			end_uv = start_uv;						//caching the old position of the points (to replace en le start point when releasing to draw a single line)
		}
		else if(_b_can_paint && _sc_save.b_enable) //if no input when in paint mode (lost activity?)
		{
			_b_can_paint = false;								//plaly the same as just after touch up in order to not losing any paint no matter how the lost is handled
			if(_b_drawing)
			{
									//2 paint stacked in 1 go
				SC_paint_lib.Points.Add(SC_paint_lib.Points[SC_paint_lib.Points.Count - 1]);
				
				_GO_tmp.GetComponent<MeshFilter>().mesh = SC_paint_lib.Draw_line (_GO_tmp.GetComponent<MeshFilter>().mesh, _f_radius/50f, true, false);
				
				if(_GO_tmp.transform.childCount > 0) //double inputs in one single line
				{
					GameObject Go = new GameObject ("Line_final_inputs", typeof(MeshRenderer), typeof(MeshFilter));
					
					Go.GetComponent<Renderer>().sharedMaterial = Mat_current;
					Go.transform.position = Vector3.up * _sc_save.f_current_y + Vector3.forward * 7f;
					Go.layer = 18;
					Go.transform.parent = _sc_save._T_texture_current;
					
					_GO_tmp.transform.parent = Go.transform;
					
					MeshFilter[] meshFilters = _GO_tmp.GetComponentsInChildren<MeshFilter>();
					CombineInstance[] combine = new CombineInstance[meshFilters.Length];
					for (int i = 0; i < meshFilters.Length; i++) 
					{
						combine[i].mesh = meshFilters[i].sharedMesh;
					}
					Go.GetComponent<MeshFilter>().mesh = new Mesh ();
					Go.GetComponent<MeshFilter>().mesh.CombineMeshes (combine, true, false);
					foreach (MeshFilter mf in meshFilters) Destroy (mf.sharedMesh);
					Destroy (_GO_tmp);

					_sc_save.Add_obj(Go);
				}
				else
				{
					_sc_save.Add_obj(_GO_tmp);
				}

				_b_drawing = false;
			}
									
		}
		else if(_b_can_paint)												//moved in a not paintable zone where _b_can_paint = false;
		{
			_b_can_paint = false;
			if(_b_drawing)													//if we slided our finger out the zone, the line in PV doesn't close, so destroyed and the line is comlete in the tex
			{
				_b_drawing = false;
				// Destroys the meshes of split segments too, since they are not freed with the
				// objects.
				foreach (MeshFilter mf in _GO_tmp.GetComponentsInChildren<MeshFilter>()) Destroy (mf.sharedMesh);
				Destroy (_GO_tmp);											//else feels like a empty zone in the paint never drawn
			}
		}
	}

	private void Move_cam_paint(RaycastHit Hit) 			//by default we are in _SIDE -> to get the better view in terms of the paint target
	{
		// For the side, the split is at u 0.5 and the top starts above v 0.65.
		if(Hit.transform == _sc_paint_manager._T_paint_tex_side)
		{
			if(Hit.textureCoord.x > 0.5f) 	//right side
			{
				if(Hit.textureCoord.y > 0.65f)
				{
					_sc_viewer.Target_face(SC_preview_viewer.Face.Side_right_top);
				}
				else 
				{
					_sc_viewer.Target_face(SC_preview_viewer.Face.Side_right);
				}
			}
			else 				// left part
			{
				if(Hit.textureCoord.y > 0.65f)
				{
					_sc_viewer.Target_face(SC_preview_viewer.Face.Side_left_top);
				}
				else 
				{
					_sc_viewer.Target_face(SC_preview_viewer.Face.Side_left);
				}
			}
		}
		else if(Hit.transform == _sc_paint_manager._T_paint_tex_back)
		{
			// Vertical bands are tested first, so corners count as top or bottom. The edge bands
			// are the outer 15% in v and 25% in u.
			if(Hit.textureCoord.y > 0.85f)
			{
				_sc_viewer.Target_face(SC_preview_viewer.Face.Back_top);
			}
			else if(Hit.textureCoord.y < 0.15f)
			{
				_sc_viewer.Target_face(SC_preview_viewer.Face.Back_bottom);
			}
			else if(Hit.textureCoord.x < 0.25f)
			{
				_sc_viewer.Target_face(SC_preview_viewer.Face.Back_left);
			}
			else if(Hit.textureCoord.x > 0.75f)
			{
				_sc_viewer.Target_face(SC_preview_viewer.Face.Back_right);
			}
			else
			{
				_sc_viewer.Target_face(SC_preview_viewer.Face.Back);
			}
		}
		else if(Hit.transform == _sc_paint_manager._T_paint_tex_bottom)
		{
			_sc_viewer.Target_face(SC_preview_viewer.Face.Bottom);
		}
		else if(Hit.transform == _sc_paint_manager._T_paint_tex_front)
		{
			if(Hit.textureCoord.y > 0.85f)
			{
				_sc_viewer.Target_face(SC_preview_viewer.Face.Front_top);
			}
			else if(Hit.textureCoord.y < 0.15f)
			{
				_sc_viewer.Target_face(SC_preview_viewer.Face.Front_bottom);
			}
			else if(Hit.textureCoord.x < 0.25f)
			{
				_sc_viewer.Target_face(SC_preview_viewer.Face.Front_left);
			}
			else if(Hit.textureCoord.x > 0.75f)
			{
				_sc_viewer.Target_face(SC_preview_viewer.Face.Front_right);
			}
			else
			{
				_sc_viewer.Target_face(SC_preview_viewer.Face.Front);
			}
		}
	}

	public void Change_color_set(int new_index, bool up) //when triggered by the wheel
	{
		_i_current_index = new_index;
		
		// Reversing direction stops every coroutine of this component. In the same direction, a
		// new animation runs on top of the one in progress.
		if(up != _b_last_up) {StopAllCoroutines();}
		_b_last_up = up;
		
		StartCoroutine(Change_color_set_anim(up));
	}

	private IEnumerator Change_color_set_anim(bool up) //get the right color on the good button to animate with others
	{
		Color[][] new_cols = new Color[_i_nb_colors][];
		for(int i = 0; i < new_cols.Length; i++)
		{
			new_cols[i] = new Color[_i_nb_subcolors];
		}
		for(int j = 0; j < _i_nb_colors; j++) //column of the 3 others
		{
			// A window of three groups centred on the index. A single wrap is enough only while
			// the index is within 0..groups-1. Example: 18 groups and index 0 give 17, 0, 1.
			int col_index = j - 1 + _i_current_index; //-1 to be centered on the current
			if(col_index < 0){ col_index += _AAC_subColors.GetLength(0);}//loop if negative
			else if(col_index >= _AAC_subColors.GetLength(0)) {col_index -= _AAC_subColors.GetLength(0);}

			for(int i = 0; i < _i_nb_subcolors; i++) //subcolor number through 2D in column
			{
				new_cols[j][i] = _AAC_subColors[col_index,i];
			}
		}
		// Rows start 6 frames apart. Each row changes one button every 2 frames, so a row of 10
		// takes 20 frames.
		if(up) //replace with the color of the 2 lines up
		{
			StartCoroutine(Change_color_line_anim(2, new_cols[2]));
			yield return StartCoroutine(WaitForNFrames(6));
			StartCoroutine(Change_color_line_anim(1, new_cols[1]));
			yield return StartCoroutine(WaitForNFrames(6));
			yield return StartCoroutine(Change_color_line_anim(0, new_cols[0]));
		}
		else
		{
			StartCoroutine(Change_color_line_anim(0, new_cols[0]));
			yield return StartCoroutine(WaitForNFrames(6));
			StartCoroutine(Change_color_line_anim(1, new_cols[1]));
			yield return StartCoroutine(WaitForNFrames(6));
			yield return StartCoroutine(Change_color_line_anim(2, new_cols[2]));
		}
	}

	private IEnumerator Change_color_line_anim(int row_index, Color[] cols) //delay line replacing (looped)
	{
		for(int i = 0; i < _AAsc_subColors.GetLength(1); i ++)
		{
			_AAsc_subColors[row_index,i].Change_color(cols[i]);
			// Keeps the brush colour in step when the selected button's colour is replaced.
			if(_AAsc_subColors[row_index,i]._b_current) 
			{
				Refresh_color ();
			}
			yield return StartCoroutine(WaitForNFrames(2));
		}
	}

	/// <summary>
	/// Counts frames, so the duration depends on frame rate.
	/// </summary>
	private IEnumerator WaitForNFrames(int nb_frames) //wait a number of frames (not time)
	{
		while(nb_frames > 0)
		{
			nb_frames --;
			yield return null;
		}
	}

	private void Refresh_color()
	{
		// The flag is false while the rubber is chosen, so the white colour is kept.
		if(_sc_current_color._b_current) //if the color is coming from a button
		{
			_C_color = new Color(_sc_current_color._C_current.r, _sc_current_color._C_current.g, _sc_current_color._C_current.b, alpha); //then update the wheel
			// StopCoroutine by name stops only coroutines started by name, which is why the call
			// below uses the string form.
			StopCoroutine("Change_alpha_button_color");
			StartCoroutine("Change_alpha_button_color", _C_color);
		}
		// Below 0.99 alpha, the alpha-capable material is used.
		if(_C_color.a < .99f)									//yes I used 2 materials, one with alpha in the script (on demand - no need in the prefab, just for this lil test thing)
		{
			// A fresh material each time leaves strokes already drawn with the material and colour
			// they were made with.
			Mat_current = new Material(Mat_painter_alpha);
		}
		else
		{
			Mat_current = new Material(Mat_painter);
		}
		
		Mat_current.color = _C_color;
	}

	/// <summary>
	/// Fades over 0.1 s, then snaps to the target. The bar always stays opaque.
	/// </summary>
	private IEnumerator Change_alpha_button_color(Color target) //lerp the color from the alpha button (from current to new with possible 2 states in up of the _b_current;
	{
		Color start = _T_alpha.GetComponent<Renderer>().sharedMaterial.color;
		
		float _f = 0;
		float __f = .1f;
		
		while(_f < __f)
		{
			Color tmp = Color.Lerp (start, target, _f/__f);
			_T_alpha.GetComponent<Renderer>().sharedMaterial.color = tmp;
			_T_alpha_bar.GetComponent<Renderer>().sharedMaterial.color = new Color(tmp.r, tmp.g, tmp.b, 1f);
			
			_f += Time.deltaTime;
			yield return null;
		}
		
		_T_alpha.GetComponent<Renderer>().sharedMaterial.color = target;
		_T_alpha_bar.GetComponent<Renderer>().sharedMaterial.color = new Color(target.r, target.g, target.b, 1f);
	}

	private IEnumerator Move_to_colors() //from sizes to colors //like in fits of level
	{
		// Button presses are ignored during the 0.5 s slide.
		_b_can_select = false;
		float _f = 0;
		float __f = 0.5f;
		
		Vector3 start = _T_colors_parent.localPosition;
		Vector3 target = new Vector3(-5f, 0, 0);
		
		while(_f < __f)
		{
			_T_colors_parent.localPosition = SC_Maths.Custom_lerp(start, target, _AC_move_to_colors.Evaluate(_f/__f)); //get the timing and the lerp
			
			_f += Time.deltaTime;
			yield return null;
		}
		
		_T_colors_parent.localPosition = target;
		
		_b_can_select = true;
	}

	private IEnumerator Move_to_size() //from colors to sizes
	{
		_b_can_select = false;
		float _f = 0;
		float __f = 0.5f;
		
		Vector3 start = _T_colors_parent.localPosition;
		Vector3 target = new Vector3(10f, 0, 0);
		
		while(_f < __f)
		{
			_T_colors_parent.localPosition = SC_Maths.Custom_lerp(start, target, _AC_move_to_size.Evaluate(_f/__f));
			
			_f += Time.deltaTime;
			yield return null;
		}
		
		_T_colors_parent.localPosition = target;
		
		_b_can_select = true;
	}

	public void Set_alpha(float _f_alpha) //alpha update from the sample button
	{
		alpha = _f_alpha;
		// The alpha reaches the brush only while a colour button is current.
		Refresh_color();
	}
}
