using UnityEngine;
using System.Collections;

public class SC_bumper : MonoBehaviour
{
	[SerializeField]
	private float _f_force = 2.5f;
	[SerializeField]
	private AnimationCurve _AnC_bounce;
	[SerializeField]
	private int _i_bump_sound_index;

	private Vector3 _V3_scale;
	private AudioSource _AS_source;
	private bool _b_can_repel = true;
	private float _f_delay_repel = 0.1f;
	
	private void Awake()
	{
		// The original scale is kept so the bounce can always return to it.
		this._V3_scale = this.transform.localScale;
	}

	private void Start()
	{
		this._AS_source = GameObject.FindGameObjectWithTag("Audio_source").GetComponent<AudioSource>();
	}
	
	private void OnCollisionEnter(Collision col)
	{
		// Only one repel at a time. The flag resets 0.1 s into Bounce, or when the bumper is
		// enabled again.
		if (this._b_can_repel)
		{
			this._b_can_repel = false;
			// The push points from the bumper centre to the first contact. VelocityChange ignores
			// mass, and the other body must have a Rigidbody.
			col.rigidbody.AddForceAtPosition(Vector3.Normalize(col.contacts[0].point - this.transform.position) * this._f_force, col.contacts[0].point, ForceMode.VelocityChange);
			// A new hit restarts the bounce from the start.
			StopAllCoroutines();
			StartCoroutine(this.Bounce());
		}
	}

	private void OnEnable()
	{
		this._b_can_repel = true;
	}

	private IEnumerator Bounce()
	{
		float _f = 0f;
		float __f = 0.3f;
		float scale_factor = 1f;

		// Sound
		this._AS_source.PlayOneShot(SC_menu_sounds.INSTANCE.BUMPS[this._i_bump_sound_index], this._AS_source.volume);

		// The bounce lasts 0.3 s, with the curve sampled from 0 to 1.
		while (_f < __f)
		{
			scale_factor = this._AnC_bounce.Evaluate(_f / __f);
			this.transform.localScale = scale_factor * this._V3_scale;
			_f += Time.deltaTime;
			// Sometimes colliders get confuse, so we prevent only right after it's trigger for only
			// a fraction of a second, so next time we'll be able to ask if it collided
			if (_f >= this._f_delay_repel && !this._b_can_repel)
			{
				this._b_can_repel = true;
			}
			yield return null;
		}

		// Restores the exact scale, because the last frame may end at any point on the curve.
		this.transform.localScale = this._V3_scale;
	}
}
