/*
 * Shows one face panel whose texture comes from a snapshot camera. Awake records the rest position
 * and a snap position, and gives the renderer its own material copy. Show and Hide place the panel
 * at the target or back at rest, either at once or by a 0.3 second slide along a curve. Show tells
 * the preview viewer which face to target, and the slide-in reports to the save manager when it
 * ends. Snapshot renders into one of two render textures in turn and displays the result, then
 * restores the camera target, active state and position.
 */
using UnityEngine;
using System.Collections;

public class SC_texture_part : MonoBehaviour {

public Camera _Cam_snapshot;
public RenderTexture _RT;
public RenderTexture _RT_aa;
public RenderTexture _RT_aa2;
public Renderer _Render;

private Vector3 _V3_start_pos;
public Transform _T_target_pos;
private Vector3 _V3_snap_pos;
public Vector3 _V3_snap_pos_delta;
	
public SC_preview_viewer _sc_preview;
public SC_save_manager _sc_save;
public SC_preview_viewer.Face face_;

public AnimationCurve _AC_anim;

private float _f_anim_time = 0.3f;
	
	// Use this for initialization
	void Awake () 
	{
		_V3_start_pos = transform.position;
		_V3_snap_pos = _V3_snap_pos_delta + _V3_start_pos;

		// Copying the material means the later writes through sharedMaterial change only this
		// panel.
		_Render.material = new Material (_Render.material);
	}

	public void Hide (int anim_dir = -1)
	{
		_Cam_snapshot.gameObject.SetActive (false);

		if (anim_dir >= 0)
		{
			StartCoroutine (Hide_anim(anim_dir));
		}
		else
		{
			this.transform.position = _V3_start_pos;
		}
	}

	public void Show (int anim_dir = -1, bool move_preview = true)
	{
		if (move_preview)
		{
			_sc_preview.Target_face(face_);
		}
		
		_Cam_snapshot.gameObject.SetActive (true);
		
		if (anim_dir >= 0)
		{
			StartCoroutine (Show_anim(anim_dir));
		}
		else
		{
			this.transform.position = _T_target_pos.position;
		}
	}

	IEnumerator Show_anim (int anim_dir)
	{
		float f = 0;
		float _f = _f_anim_time;
		Vector3 target = _T_target_pos.position;
		Vector3 start;

		// Codes 0 to 2 start left, right or forward of the target by the renderer's x or z scale,
		// and any other code starts behind it. With scale x 2 and code 0 the slide begins 2 units
		// left.
		if (anim_dir == 0)
		{
			start = _T_target_pos.position + Vector3.left * _Render.transform.localScale.x;
		}
		else if (anim_dir == 1)
		{
			start = _T_target_pos.position + Vector3.right * _Render.transform.localScale.x;
		}
		else if (anim_dir == 2)
		{
			start = _T_target_pos.position + Vector3.forward * _Render.transform.localScale.z;
		}
		else
		{
			start = _T_target_pos.position + Vector3.back * _Render.transform.localScale.z;
		}
		
		while (f < _f)
		{
			// The curve value at the elapsed fraction drives the blend from start to target.
			this.transform.position = SC_Maths.Custom_lerp(start, target, _AC_anim.Evaluate (f / _f));
			
			f += Time.deltaTime;
			
			yield return null;
		}

		// The last frame can stop short of the curve's end, so the exact target is set here.
		this.transform.position = _T_target_pos.position;
		
		_sc_save.End_anim();
	}

	IEnumerator Hide_anim (int anim_dir)
	{
		float f = 0;
		float _f = _f_anim_time;
		Vector3 start = this.transform.position;

		Vector3 target; 
		if (anim_dir == 0)
		{
			// Subtracting puts the exit on the side opposite the entry, so code 0 leaves to the
			// right.
			target = _T_target_pos.position - Vector3.left * _Render.transform.localScale.x;
		}
		else if (anim_dir == 1)
		{
			target = _T_target_pos.position - Vector3.right * _Render.transform.localScale.x;
		}
		else if (anim_dir == 2)
		{
			target = _T_target_pos.position - Vector3.forward * _Render.transform.localScale.z;
		}
		else
		{
			target = _T_target_pos.position - Vector3.back * _Render.transform.localScale.z;
		}
		
		while (f < _f)
		{
			this.transform.position = SC_Maths.Custom_lerp(start, target, _AC_anim.Evaluate (f / _f));
			
			f += Time.deltaTime;
			
			yield return null;
		}
		
		// After sliding out, the panel jumps back to its rest position.
		this.transform.position = _V3_start_pos;
	}
	
	public void Snapshot (bool refresh_both = false)
	{
		StartCoroutine (Snapshot_routine(refresh_both));
	}
	
	IEnumerator Snapshot_routine (bool refresh_both)
	{	
		Vector3 pos = transform.position;
		
		// A panel that is not shown is moved to the snap position for the capture.
		if (pos != _T_target_pos.position)
		{
			transform.position = _V3_snap_pos;
		}
		
		_Cam_snapshot.gameObject.SetActive (true);


		// The two textures alternate so the camera never draws into the texture being displayed.
		// Each branch waits one frame for the camera to render before showing the result.
		if (_Render.sharedMaterial.mainTexture == _RT_aa)
		{
			_Cam_snapshot.targetTexture = _RT_aa2;
			yield return new WaitForEndOfFrame();
			_Render.sharedMaterial.mainTexture = _Cam_snapshot.targetTexture;
		}
		else		
		{
			_Cam_snapshot.targetTexture = _RT_aa;			
			yield return new WaitForEndOfFrame();
			_Render.sharedMaterial.mainTexture = _Cam_snapshot.targetTexture;
		}

		
		_Cam_snapshot.targetTexture = _RT;
		
		if (refresh_both)
		{
			// With refresh_both the camera stays on for one more frame rendering into _RT.
			yield return new WaitForEndOfFrame();
		}
		
		_Cam_snapshot.gameObject.SetActive (false);
		transform.position = pos;
	}

	public void Refresh_rt ()
	{
		StartCoroutine (Refresh_rt_routine());
	}

	IEnumerator Refresh_rt_routine ()
	{
		// The camera runs for one frame, then returns to its previous active state.
		bool b_rt_active = _Cam_snapshot.gameObject.activeInHierarchy;

		_Cam_snapshot.gameObject.SetActive (true);

		yield return null;

		_Cam_snapshot.gameObject.SetActive (b_rt_active);
	}
}
