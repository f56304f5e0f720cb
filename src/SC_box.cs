/*
 * Shows and hides one box scene. Showing activates the box, moves it into place, fires an animator
 * trigger and pushes this box's lights, sounds and ground height to shared singletons. Hiding
 * plays the hide animation, then deactivates the box and parks it. Each animated path runs a
 * coroutine that polls animator layer 0 until its state is named Null, then clears the busy flag
 * read through ANIMATED. Start must run first, since it records the show position and fetches the
 * audio source.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class SC_box : MonoBehaviour
{
	[SerializeField]
	private Animator _Animator;
	private bool _b_animated;
	[SerializeField]
	private AudioClip _AuC_home_loop;
	[SerializeField]
	private AudioClip _AuC_hatch_open;
	[SerializeField]
	private AudioClip _AuC_hatch_close;
	[SerializeField]
	private AudioClip[] _AAuC_pota_impact;
	[SerializeField]
	private AudioClip _AuC_new_pota;
	[SerializeField]
	private AudioClip _AuC_drag_pota;
	[SerializeField]
	private AudioClip[] _AAuC_bump;
	[SerializeField]
	private AudioClip _AuC_catapult;
	[SerializeField]
	private AudioClip _AuC_explosive_pop;
	[SerializeField]
	private AudioClip _AuC_explosion;
	[SerializeField]
	private AudioClip[] _AAuC_explosive_impact;
	[SerializeField]
	private AudioClip _AuC_light_on;
	[SerializeField]
	private AudioClip _AuC_light_off;
	[SerializeField]
	private AudioClip _AuC_show;
	[SerializeField]
	private AudioClip _AuC_hide;
	private AudioSource _AS_source;
	[SerializeField]
	private float _f_volume = 1f;
	[SerializeField]
	private float _f_lights_intensity;
	[SerializeField]
	private float _f_shadow_strength;
	[SerializeField]
	private float _f_ground_height;
	[SerializeField]
	private Color _C_ambient;
	[SerializeField]
	private Color _C_light_col;
	[SerializeField]
	private Color _C_ground_col;
	[SerializeField]
	private Texture2D _T2D_box_preview;

	private Vector3 _V3_pos_show;
	/// <summary>
	/// Parking spot used while hidden; Start and Hide_box_anim move the box here.
	/// </summary>
	private Vector3 _V3_pos_hide = new Vector3(0f, 100f, 0f);

	public Texture2D BOX_PREVIEW
	{
		get
		{
			return this._T2D_box_preview;
		}
	}

	/// <summary>
	/// True from Show_box or Hide_box until their coroutine sees the animator back in the Null
	/// state; Show_box_instant leaves it unchanged.
	/// </summary>
	public bool ANIMATED
	{
		get
		{
			return this._b_animated;
		}
	}
	
	/// <summary>
	/// Records the position set in the scene as the show position before parking and deactivating
	/// the box, so it stays hidden until a Show call.
	/// </summary>
	private void Start()
	{
		this._V3_pos_show = this.transform.position;
		this.gameObject.SetActive(false);
		this.transform.position = this._V3_pos_hide;

		this._AS_source = GameObject.FindGameObjectWithTag("Audio_source").GetComponent<AudioSource>();
	}

	public void Show_box()
	{
		this._Animator.enabled = true;
		this.gameObject.SetActive(true);
		this._b_animated = true;

		// Animate and show
		StartCoroutine(this.Show_box_anim());

		// Lights
		SC_light_manager.INSTANCE.Set_lights(this._f_lights_intensity, this._f_shadow_strength, this._C_ambient, this._C_light_col, this._C_ground_col);

		// Sounds
		SC_menu_sounds.INSTANCE.Set_sounds(this._AuC_hatch_open, this._AuC_hatch_close, this._AAuC_pota_impact, this._AuC_new_pota, this._AuC_drag_pota, this._AAuC_bump,
			this._AuC_catapult, this._AuC_explosive_pop, this._AuC_explosion, this._AAuC_explosive_impact, this._AuC_light_on, this._AuC_light_off, this._AuC_home_loop,
				this._AuC_hide, false, this._f_volume);

		// Buttons
		SC_replace_buttons.INSTANCE.Replace(this._f_ground_height);
	}

	/// <summary>
	/// Jumps straight to the show position and fires Show_instant, passing true to Set_sounds where
	/// Show_box passes false.
	/// </summary>
	public void Show_box_instant()
	{
		this.gameObject.SetActive(true);
		this._Animator.enabled = true;

		this.transform.position = this._V3_pos_show;
		this._Animator.SetTrigger("Show_instant");

		// Lights
		SC_light_manager.INSTANCE.Set_lights_instant(this._f_lights_intensity, this._f_shadow_strength, this._C_ambient, this._C_light_col, this._C_ground_col);

		// Sounds
		SC_menu_sounds.INSTANCE.Set_sounds(this._AuC_hatch_open, this._AuC_hatch_close, this._AAuC_pota_impact, this._AuC_new_pota, this._AuC_drag_pota, this._AAuC_bump,
			this._AuC_catapult, this._AuC_explosive_pop, this._AuC_explosion, this._AAuC_explosive_impact, this._AuC_light_on, this._AuC_light_off, this._AuC_home_loop,
				this._AuC_hide, true, this._f_volume);

		// Buttons
		SC_replace_buttons.INSTANCE.Replace(this._f_ground_height);

		// This coroutine only disables the animator once its state settles back to Null.
		StartCoroutine(this.Show_box_anim_instant());
	}

	public void Hide_box()
	{
		this._Animator.enabled = true;
		this._b_animated = true;

		// Animate and hide
		StartCoroutine(this.Hide_box_anim());
	}

	/// <summary>
	/// Waits half a second before triggering Show; the move to the show position happens one frame
	/// after the trigger.
	/// </summary>
	private IEnumerator Show_box_anim()
	{
		yield return new WaitForSeconds(0.5f);
		this._Animator.SetTrigger("Show");
		// Sound
		this._AS_source.PlayOneShot(this._AuC_show);
		yield return null;
		this.transform.position = this._V3_pos_show;
		// One more frame lets the animator leave its current state for the triggered one, so the
		// Null check below is made against the new animation.
		yield return null;
		while (!this._Animator.GetCurrentAnimatorStateInfo(0).IsName("Null"))
		{
			yield return null;
		}
		this._b_animated = false;
		// Disabling the animator stops it evaluating until the next Show or Hide enables it again.
		this._Animator.enabled = false;
	}

	private IEnumerator Show_box_anim_instant()
	{
		yield return null;
		yield return null;
		while (!this._Animator.GetCurrentAnimatorStateInfo(0).IsName("Null"))
		{
			yield return null;
		}
		this._Animator.enabled = false;
	}

	private IEnumerator Hide_box_anim()
	{
		this._Animator.SetTrigger("Hide");
		yield return null;
		yield return null;
		while (!this._Animator.GetCurrentAnimatorStateInfo(0).IsName("Null"))
		{
			yield return null;
		}
		// Once the hide animation settles, the box is deactivated and parked, while the animator
		// stays enabled.
		this.gameObject.SetActive(false);
		this.transform.position = this._V3_pos_hide;
		this._b_animated = false;
	}
}
