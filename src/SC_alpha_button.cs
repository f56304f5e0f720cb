/*
 * Slider knob that follows the pointer along its parent's local x, between -8.885 and -2.8, after
 * Start_drag is called. While it is held, the knob's own material alpha shows the value. On
 * release, or when a second touch appears, the final alpha is sent to the paint mode once.
 */
using UnityEngine;

public class SC_alpha_button : MonoBehaviour
{
	public Camera _Cam_mode;

	public SC_paint_mode _sc_paint_mode;

	private float _f_alpha=1.0f;
    private Vector3 _V3_offset=Vector3.zero;

	private float _f_x_max=-2.8f, _f_x_min=-8.885f;

	private bool _b_dragged;

    void Update ()
	{
		if(_b_dragged && Input.GetMouseButton(0) && Input.touches.Length<=1)
		{
			Vector3 mouse_pos = transform.parent.InverseTransformPoint(_Cam_mode.ScreenToWorldPoint(Input.mousePosition));
        	mouse_pos-=_V3_offset;
        		
        	transform.localPosition = new Vector3 (Mathf.Clamp(mouse_pos.x,_f_x_min,_f_x_max), transform.localPosition.y, transform.localPosition.z);

			// Position maps linearly to alpha between 0.025 and 1: -8.885 gives 0.025, -2.8 gives
			// 1, and the midpoint of about -5.84 gives about 0.51.
			_f_alpha = Mathf.Lerp(0.025f,1.0f,((transform.localPosition.x - _f_x_min)/(_f_x_max - _f_x_min)));

			GetComponent<Renderer>().sharedMaterial.color = new Color(GetComponent<Renderer>().sharedMaterial.color.r,GetComponent<Renderer>().sharedMaterial.color.g,GetComponent<Renderer>().sharedMaterial.color.b,_f_alpha);
        	
        }
        else if(_b_dragged)
		{
			_f_alpha = Mathf.Lerp(0.025f,1.0f,((transform.localPosition.x - _f_x_min)/(_f_x_max - _f_x_min)));
			_sc_paint_mode.Set_alpha(_f_alpha);
			
			_b_dragged = false;
		}
		
    }
    
    public void Start_drag (Vector3 point)
	{
       // The offset keeps the grabbed point of the knob under the pointer instead of jumping its
       // centre there.
       _V3_offset = transform.parent.InverseTransformPoint(point) - transform.localPosition;
		
		_b_dragged = true;
	}
}
