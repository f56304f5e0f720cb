/*
 * Holds a set of lights and a ground material, and moves them to new intensity, shadow, ambient
 * and colour values either at once or blended over half a second. Other code reaches it through
 * the static INSTANCE set in Start. The current values live in fields, so each new blend starts
 * from wherever the last one left them.
 */
using UnityEngine;
using System.Collections;

public class SC_light_manager : MonoBehaviour {

	private static SC_light_manager _instance;
	public  static SC_light_manager INSTANCE {	get { return _instance; } }

	[SerializeField] private Light[] _ALights;
	[SerializeField] private Renderer _Render_ground;
	/// <summary>
	/// An instance copy of the ground material, so colour changes leave the shared asset alone.
	/// </summary>
	private Material _Mat_ground;

	/// <summary>
	/// Each light's starting intensity. intensity_ratio scales these, so a ratio of 0.5 halves
	/// every light.
	/// </summary>
	private float[] _Af_light_intensities;

	private float _f_shadow_intensity_start;
	/// <summary>
	/// Starts at 0, so the first blend grows the shadow strength from zero rather than from the
	/// light's starting value.
	/// </summary>
	private float _f_current_shadow;
	private float _f_current_intensity = 1f;

	private Color _C_light_color = Color.white;
	private Color _C_ground_color = Color.white;

	// Use this for initialization
	void Start () {
		_instance = this;

		_Mat_ground = new Material(_Render_ground.sharedMaterial);
		_Render_ground.sharedMaterial = _Mat_ground;

		_Af_light_intensities = new float[_ALights.Length];
		for (int i=0;i<_ALights.Length;i++) {
			_Af_light_intensities[i] = _ALights[i].intensity;
		}

		// Only the first light's shadows are driven, and shadow_strength is a multiplier on its
		// starting strength.
		_f_shadow_intensity_start = _ALights[0].shadowStrength; 

		_C_light_color = _ALights[0].color;
		_C_ground_color = _Mat_ground.color;
	}

	public void Set_lights ( float intensity_ratio, float shadow_strength, Color ambient, Color light_col, Color ground ) {
		// Overlapping calls run as separate coroutines, and each one writes every frame.
		StartCoroutine( Set_lights_anim( intensity_ratio, shadow_strength, ambient, light_col, ground ) );
	}

	IEnumerator Set_lights_anim ( float intensity_ratio, float shadow_strength, Color ambient, Color light_col, Color ground ) {
		float _f = 0f;
		float __f = 0.5f;

		float intens_start = _f_current_intensity;
		float shadow_start = _f_current_shadow;

		Color ambient_start = RenderSettings.ambientLight;
		Color light_start = _C_light_color;
		Color ground_start = _C_ground_color;

		// Shadows are switched on before the blend so that a rise from zero is visible. They are
		// switched off only at the end, when the target is 0.01 or below.
		if (shadow_strength>0f) {
			_ALights[0].shadows = LightShadows.Hard;
		}
		
		while (_f<__f) {
			_f_current_intensity = Mathf.Lerp( intens_start, intensity_ratio, _f/__f );
			_f_current_shadow = Mathf.Lerp( shadow_start, shadow_strength, _f/__f );

			_C_light_color = Color.Lerp( light_start, light_col, _f/__f );
			_C_ground_color = Color.Lerp( ground_start, ground, _f/__f );
			_Mat_ground.color = _C_ground_color;
			
			RenderSettings.ambientLight = Color.Lerp( ambient_start, ambient, _f/__f );

			for (int i=0;i<_ALights.Length;i++) {
				_ALights[i].intensity = _f_current_intensity*_Af_light_intensities[i];
				_ALights[i].color = _C_light_color;
			}
			// Example: a starting strength of 0.8 and a current value of 0.5 give 0.4.
			_ALights[0].shadowStrength = _f_current_shadow*_f_shadow_intensity_start;

			_f += Time.deltaTime;
			yield return null;
		}

		// Writes the exact targets, because the loop ends before the fraction reaches 1.
		_f_current_intensity = intensity_ratio;
		_f_current_shadow = shadow_strength;

		RenderSettings.ambientLight = ambient;

		_C_light_color = light_col;
		_C_ground_color = ground;
		_Mat_ground.color = _C_ground_color;

		for (int i=0;i<_ALights.Length;i++) {
			_ALights[i].intensity = _f_current_intensity*_Af_light_intensities[i];
			_ALights[i].color = _C_light_color;
		}
		_ALights[0].shadowStrength = _f_current_shadow*_f_shadow_intensity_start;

		if (shadow_strength<=0.01f) {
			_ALights[0].shadows = LightShadows.None;
		}
	}

	public void Set_lights_instant ( float intensity_ratio, float shadow_strength, Color ambient, Color light_col, Color ground ) {
		_f_current_intensity = intensity_ratio;
		_f_current_shadow = shadow_strength;
		RenderSettings.ambientLight = ambient;
		for (int i=0;i<_ALights.Length;i++) {
			_ALights[i].intensity = _f_current_intensity*_Af_light_intensities[i];
			_ALights[i].color = light_col;
		}
		_C_light_color = light_col;
		_C_ground_color = ground;
		_Mat_ground.color = _C_ground_color;
		_ALights[0].shadowStrength = _f_current_shadow*_f_shadow_intensity_start;
		// Any positive strength turns hard shadows on; zero or less turns them off.
		if (shadow_strength>0f) {
			_ALights[0].shadows = LightShadows.Hard;
		}else if (shadow_strength<=0.01f) {
			_ALights[0].shadows = LightShadows.None;
		}
	}
}
