/*
 * Converts each UV point to a pixel position and hands point, line and fill painting on the front
 * object's main texture to SC_paint_lib, and tests the overlay texture's alpha. Start caches the
 * overlay texture, so Check_alpha_overlay needs Start to have run.
 */
using UnityEngine;

public class SC_paint_manager : MonoBehaviour {

	public Transform _T_paint_tex_front;
	public Transform _T_paint_tex_back;
	public Transform _T_paint_tex_side;
	public Transform _T_paint_tex_bottom;
	public Transform _T_overlay;

	Texture2D _T2D;
	Texture2D _T2D_overlay;

	/// <summary>
	/// Fixed hardness passed to both point and line painting.
	/// </summary>
	float _f_hardness = 2;

	// Use this for initialization
	void Start () {
		_T2D_overlay = (Texture2D)_T_overlay.GetComponent<Renderer>().material.mainTexture;
	}
	
	// --------------------------------------------------------------------------------------------------------
	// Paint single point
	public void Call_paint (Vector2 mouse_uv, float radius, Color col){
		// The texture is fetched anew on every call, so a texture swapped on the material is
		// picked up.
		_T2D = (Texture2D)_T_paint_tex_front.GetComponent<Renderer>().material.mainTexture;
		SC_paint_lib.Paint(SC_paint_lib.Get_pixel_hit (mouse_uv, _T2D), radius, col, _f_hardness, _T2D);
	}

	// --------------------------------------------------------------------------------------------------------
	// Paint line
	public void Call_paint_line (Vector2 start_uv, Vector2 end_uv, float radius, Color col){
		_T2D = (Texture2D)_T_paint_tex_front.GetComponent<Renderer>().material.mainTexture;
		SC_paint_lib.Paint_line (SC_paint_lib.Get_pixel_hit (start_uv, _T2D), SC_paint_lib.Get_pixel_hit (end_uv, _T2D), radius, col, _f_hardness, _T2D);
	}

	public void Call_fill(Vector2 start_uv, Color col) {
		Vector2 pos = SC_paint_lib.Get_pixel_hit(start_uv, (Texture2D)_T_paint_tex_front.GetComponent<Renderer>().material.mainTexture);
		SC_paint_lib.Fill(pos, col, (Texture2D)_T_paint_tex_front.GetComponent<Renderer>().material.mainTexture);
	}

	public bool Check_alpha_overlay(Vector2 uv){
		Vector2 pos = SC_paint_lib.Get_pixel_hit (uv, _T2D_overlay);
		// The pixel position is rounded to the nearest texel, and any alpha above zero counts as
		// covered.
		if (_T2D_overlay.GetPixel (Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y)).a > 0.0f) {
			return false;
		}
		// Reached only when that overlay texel is fully transparent.
		return true;
	}
}
