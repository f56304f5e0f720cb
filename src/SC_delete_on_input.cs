/*
 * Removes this object when a new touch lands on it. Each touch that begins inside the camera
 * viewport is raycast against this object's own collider, up to 20 units away. On a hit, the
 * object is unparented, the alpha of both renderers fades to zero over 0.4 s, and then the object
 * is destroyed. All of this runs only while _sc_save.b_enable is set, and _b_destroy stops a
 * second fade from starting.
 */
using UnityEngine;
using System.Collections;

public class SC_delete_on_input : MonoBehaviour
{
	public SC_save_manager _sc_save;
	private Ray _R;
	private RaycastHit _RH;
	private bool _b_destroy=false;
	public Camera _Cam;
	public Renderer _R_black;
	public Renderer _R_texture;
	private Collider _Collider;
	
	void Start()
	{
		_Collider=gameObject.GetComponent<Collider>();
	}
	
	void Update ()
	{
		if(_sc_save.b_enable&&_b_destroy==false)
		{
			bool hit=false;
			
			foreach(Touch touch in Input.touches)
			{
				if(touch.phase==TouchPhase.Began)
				{
					Vector3 vp=_Cam.ScreenToViewportPoint(touch.position);
					// Touches outside this camera's viewport rect are ignored.
					if(vp.x>0&&vp.x<1&&vp.y>0&&vp.y<1)
					{
						_R=_Cam.ScreenPointToRay(touch.position);
						if(_Collider.Raycast(_R, out _RH, 20))
						{
							// Collider.Raycast tests only this object's collider, so the transform
							// that gets unparented here is always this object's own.
							_RH.transform.parent=null;
							hit=true;
							break;
						}
					}
				}
			}
			if(hit)
			{
				StartCoroutine(Destroy_obj());
			}
		}
	}
	
	IEnumerator Destroy_obj()
	{
		_b_destroy=true;
		float _f=0;
		float _f_time=0.4f;
		// Both starting alphas are captured once. Each frame rereads the RGB values so that only
		// alpha changes.
		Color col_black=_R_black.material.color;
		Color col_texture=_R_texture.material.color;
		while(_f<_f_time)
		{
			_R_black.material.color=new Color(_R_black.material.color.r,_R_black.material.color.g,_R_black.material.color.b,Mathf.Lerp(col_black.a,0,_f/_f_time));
			_R_texture.material.color=new Color(_R_texture.material.color.r,_R_texture.material.color.g,_R_texture.material.color.b,Mathf.Lerp(col_texture.a,0,_f/_f_time));
			_f=_f+Time.deltaTime;
			yield return null;
		}
		Destroy(gameObject);
	}
}
