/*
 * Lets an object be dragged along world z between a minimum and a maximum, and lets it coast after
 * release. Start_drag begins a drag from a hit point. Update follows the change in pointer z while
 * the mouse button is held with at most one touch, and afterwards lets the last speed decay.
 */
using UnityEngine;

[RequireComponent (typeof (BoxCollider))]
public class SC_vertical_box_slider : MonoBehaviour {

public Camera _Cam;

private bool _b_dragged = false; 

public float _f_z_max;
public float _f_z_min;

private float _f_z_last;
private float _f_z_current;
private float _f_z_speed;

	public void Set (float z_max, float z_min, float x_size, float obj_size)
	{
		_f_z_max = z_max;
		_f_z_min = z_min;

		// The collider spans the travel range plus obj_size on each side. With z_max 0, z_min -10
		// and obj_size 1 its height is 12, centred at -5.5.
		transform.GetComponent<BoxCollider>().size = new Vector3 (x_size, z_max - z_min + obj_size * 2, 0.1f);
		transform.GetComponent<BoxCollider>().center = new Vector3 (x_size * 0.5f - obj_size * 0.5f, - (z_max - z_min) * 0.5f - obj_size * 0.5f, 0);
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (_b_dragged && Input.GetMouseButton (0) && Input.touches.Length <= 1)
		{
			_f_z_current = _Cam.ScreenToWorldPoint (Input.mousePosition).z;
			_f_z_speed = _f_z_current - _f_z_last;
			
			transform.position = new Vector3 (transform.position.x, transform.position.y, Mathf.Clamp (transform.position.z + _f_z_speed, _f_z_min, _f_z_max));
			
			_f_z_last = _f_z_current;
		}
		else 
		{
			if (_b_dragged)
			{
				_b_dragged = false;
			}
			
			if (Mathf.Abs (_f_z_speed) > 0.01f)
			{
				// The speed eases toward zero and movement stops once it falls to 0.01 or below.
				_f_z_speed = Mathf.Lerp (_f_z_speed, 0, Time.deltaTime * 5);

				transform.position = new Vector3 (transform.position.x, transform.position.y, Mathf.Clamp (transform.position.z + _f_z_speed, _f_z_min, _f_z_max));
			}
		}
	}
	
	public void Start_drag (Vector3 point)
	{
		_b_dragged = true;
		// Starting last and current at the hit point avoids a jump on the first dragged frame.
		_f_z_last = point.z;
		
		_f_z_current = point.z;
		_f_z_speed = 0;
	}
}
