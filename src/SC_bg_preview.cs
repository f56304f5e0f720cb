/*
 * Turns a preview object with one-finger drags that begin on a control box, spins it slowly when
 * nothing touches the screen, and lets it keep turning after release. T_Root holds the pitch (X
 * euler) and T_obj the yaw (local Y); f_RotationY is the pitch, clamped to ±90, and f_RotationX is
 * the yaw. Two or more touches are ignored.
 */
using UnityEngine;

public class SC_bg_preview : MonoBehaviour 
{
	public Camera _Cam_raycast;


    float f_RotationYMin = -90f;
    float f_RotationYMax = 90f;

    float f_RotationX;
    float f_RotationY;

	float _f_rotate_speed = 10;
	float _f_rotate_speed_max = 10;

	public Transform T_Root, T_obj, T_cam;

    Vector2 V2_LastTouchPosition;
    float f_LastTouchesDistance = 0f;
    Vector2 V2_Diff;

	bool _b_can_move =false;
	public Transform _T_control_box;
	public LayerMask _LM_control_box;

	private bool _b_enable=true;
	private bool _b_moved=false;
  

    void Start () 
	{
		// The starting view is 30 degrees of yaw and -20 degrees of pitch.
		f_RotationX = 30f;
		f_RotationY = -20f;
        T_Root.rotation = Quaternion.Euler(new Vector3(f_RotationY, 0, 0));
        T_obj.localRotation = Quaternion.Euler(new Vector3(0, f_RotationX, 0));
    }

	 void Update ()
    {
		
		if(_b_enable)
		{
			switch(Input.touchCount)
			{
			    
			    case 0:
			    	
					_b_can_move = false;
					_b_moved = false;
			    	// Lerp clamps its t to 1, so the speed rises by 0.1 per frame up to
			    	// _f_rotate_speed_max and stays there; the yaw then turns that many degrees
			    	// per second.
			    	_f_rotate_speed = Mathf.Lerp(0.0f,_f_rotate_speed_max,(_f_rotate_speed +0.1f)/_f_rotate_speed_max);
			    	T_obj.Rotate(new Vector3(0,_f_rotate_speed*Time.deltaTime,0));
			    	
			    break;
			    
			    case 1:
			    	if(Input.touches[0].phase==TouchPhase.Began)
					{
						Ray RC = _Cam_raycast.ScreenPointToRay(Input.touches[0].position);
					
						RaycastHit RH;
					     
						if(Physics.Raycast(RC,out RH,40.0f,_LM_control_box) && RH.transform==_T_control_box)
					     {
							_b_moved = true;
					     	_b_can_move = true;		
							
							// The targets are re-read from the current transforms so the drag
							// starts without a jump. Euler x comes in the 0–360 range, so values
							// above 180 are made negative for the ±90 clamp; for example, 340
							// becomes -20.
							f_RotationX = T_obj.localRotation.eulerAngles.y;
							if(T_Root.rotation.eulerAngles.x>180.0f)
							{
								f_RotationY = T_Root.rotation.eulerAngles.x - 360f;
							}
							else
							{
								f_RotationY = T_Root.rotation.eulerAngles.x;
							}
							V2_LastTouchPosition = Input.touches[0].position;
						}	
					}
					else if((Input.touches[0].phase == TouchPhase.Moved || Input.touches[0].phase == TouchPhase.Stationary) && _b_can_move)
					{
						// Rotation
						V2_Diff = (V2_LastTouchPosition - Input.touches[0].position)*(768.0f/Screen.height);
						// The pixel movement is first scaled to a 768-pixel-high screen and then
						// multiplied by 0.4. On a 1536-pixel screen, a 100-pixel move becomes 50
						// and then 20 degrees.
						V2_Diff*=0.4f;
						
						f_RotationX += V2_Diff.x;
						f_RotationY -= V2_Diff.y;
						f_RotationY = Mathf.Clamp(f_RotationY, f_RotationYMin, f_RotationYMax);
						
						// The transforms ease toward the targets at rate deltaTime*10 instead of
						// snapping.
						T_Root.rotation = Quaternion.Lerp(T_Root.rotation, Quaternion.Euler(new Vector3(f_RotationY, 0, 0)), Time.deltaTime * 10);
						T_obj.localRotation = Quaternion.Lerp(T_obj.localRotation, Quaternion.Euler(new Vector3(0, f_RotationX, 0)), Time.deltaTime * 10);
						
						V2_LastTouchPosition = Input.touches[0].position;
					}
					else if(Input.touches[0].phase==TouchPhase.Ended || Input.touches[0].phase==TouchPhase.Canceled)
					{
						_b_moved = false;	
						_b_can_move = false;
					}
			    break;
			    
			    default:
			    break;
			}
			
			// After release, V2_Diff keeps the last drag delta and decays each frame, adding
			// rotation until its squared length is 0.01 or less. This also runs alongside the idle
			// spin.
			if(V2_Diff.sqrMagnitude > 0.01f && !_b_moved)
			{
				_b_can_move = false;
				
				V2_Diff = Vector2.Lerp(V2_Diff,Vector2.zero,Time.deltaTime*5);
				f_RotationX += V2_Diff.x;
				f_RotationY -= V2_Diff.y;
				f_RotationY = Mathf.Clamp(f_RotationY, f_RotationYMin, f_RotationYMax);
				
				T_Root.rotation = Quaternion.Lerp(T_Root.rotation, Quaternion.Euler(new Vector3(f_RotationY, 0, 0)), Time.deltaTime * 10);
				T_obj.localRotation = Quaternion.Lerp(T_obj.localRotation, Quaternion.Euler(new Vector3(0, f_RotationX, 0)), Time.deltaTime * 10);
				
			}
		}
    }
}
