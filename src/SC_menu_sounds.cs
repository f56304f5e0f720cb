/*
 * Singleton holding the menu's current sound set. Set_sounds stores the clips, swaps the music
 * when the home loop differs from the playing clip, and sets the effects volume. The properties
 * and the two index getters hand the clips to other menu scripts.
 */
using UnityEngine;

public class SC_menu_sounds : MonoBehaviour {

	/// <summary>
	/// Assigned in Start, so INSTANCE is null for callers running before it; a later instance
	/// replaces it.
	/// </summary>
	private static SC_menu_sounds _instance;

	[SerializeField] private AudioSource _AS_music;
	[SerializeField] private SC_music_fade_start _sc_music;
	[SerializeField] private AudioSource _AS_effects;

	/// <summary>
	/// Kept only to drive the music change; no property exposes it.
	/// </summary>
	private AudioClip _AuC_home_loop;
	private AudioClip _AuC_hatch_open;
	private AudioClip _AuC_hatch_close;
	private AudioClip[] _AAuC_pota_impact;
	private AudioClip  _AuC_new_pota;
	private AudioClip  _AuC_drag_pota;
	private AudioClip[] _AAuC_bump;
	private AudioClip _AuC_catapult;
	private AudioClip _AuC_explosive_pop;
	private AudioClip _AuC_explosion;
	private AudioClip[] _AAuC_explosive_impact;
	private AudioClip _AuC_light_on;
	private AudioClip _AuC_light_off;
	private AudioClip _AuC_home_hide;

	// singleton
	public static SC_menu_sounds INSTANCE{
		get{
			return _instance;
		}
	}
	public AudioClip HATCH_OPEN{
		get{
			return _AuC_hatch_open;
		}
	}
	public AudioClip HATCH_CLOSE{
		get{
			return _AuC_hatch_close;
		}
	}
	public AudioClip NEW_POTA{
		get{
			return _AuC_new_pota;
		}
	}
	public AudioClip DRAG_POTA{
		get{
			return _AuC_drag_pota;
		}
	}
	public AudioClip[] BUMPS{
		get{
			return _AAuC_bump;
		}
	}
	public AudioClip CATAPULT{
		get{
			return _AuC_catapult;
		}
	}
	public AudioClip EXPLOSIVE_POP{
		get{
			return _AuC_explosive_pop;
		}
	}
	public AudioClip EXPLOSION{
		get{
			return _AuC_explosion;
		}
	}
	public AudioClip LIGHT_ON{
		get{
			return _AuC_light_on;
		}
	}
	public AudioClip LIGHT_OFF{
		get{
			return _AuC_light_off;
		}
	}
	public AudioClip HOME_HIDE{
		get{
			return _AuC_home_hide;
		}
	}
	
	void Start(){
		_instance = this;
	}

	/// <summary>
	/// Every clip field is overwritten, so callers must pass the whole set each time.
	/// </summary>
	public void Set_sounds(
		AudioClip hatch_open, 
		AudioClip hatch_close, 
		AudioClip[] impacts,
		AudioClip new_pota,
		AudioClip drag_pota,
		AudioClip[] bumps,
		AudioClip catapult,
		AudioClip explosive_pop,
		AudioClip explosion,
		AudioClip[] explosive_impacts,
		AudioClip light_on,
		AudioClip light_off,
		AudioClip home_loop,
		AudioClip home_hide,
		bool instant,
		float volume){

		_AuC_hatch_open = hatch_open;
		_AuC_hatch_close = hatch_close;
		_AuC_home_loop = home_loop;
		_AAuC_bump = bumps;
		_AuC_catapult = catapult;
		_AuC_explosive_pop = explosive_pop;
		_AuC_explosion = explosion;
		_AuC_drag_pota = drag_pota;
		_AuC_new_pota = new_pota;
		_AAuC_pota_impact = impacts;
		_AAuC_explosive_impact = explosive_impacts;

		_AuC_light_on = light_on;
		_AuC_light_off = light_off;
		_AuC_home_hide = home_hide;
	
		// Music restarts only when the home loop differs; instant skips the fade helper's gradual
		// change.
		if(_AuC_home_loop != _AS_music.clip){
			if(instant){
				_sc_music.Change_music_instant(_AuC_home_loop);
			}
			else{
				_sc_music.Change_music(_AuC_home_loop);
			}
		}

		// Only the effects source volume is set here; music volume is left alone.
		_AS_effects.volume = volume;
	}

	// return an audioclip according to index
	public AudioClip Get_impact(int i){
		// Out-of-range indices are clamped: with 3 clips, 7 gives index 2 and -1 gives 0. An empty
		// array still throws.
		return _AAuC_pota_impact[ Mathf.Clamp(i, 0, _AAuC_pota_impact.Length-1) ];
	}
	public AudioClip Get_explosive_impact(int i){
		return _AAuC_explosive_impact[ Mathf.Clamp(i, 0, _AAuC_explosive_impact.Length-1) ];
	}
}
