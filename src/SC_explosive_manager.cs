/*
 * Pools explosive objects and explosion particles, and spawns explosives at random positions on a
 * random timer while fewer than four are counted as active. Explosives come back through
 * Depop_explosive, reaching the manager via the static INSTANCE. INSTANCE is set on Start and
 * OnEnable and cleared on OnDisable. The active count rises on each pop and falls on each depop,
 * so an explosive disabled any other way keeps holding a slot.
 */
using UnityEngine;

public class SC_explosive_manager : MonoBehaviour {

	private static SC_explosive_manager _instance;
	public  static SC_explosive_manager INSTANCE { get { return _instance; } }

	[SerializeField] private GameObject[] _AGO_explosive_prefabs;
	[SerializeField] private GameObject   _GO_particles;

	[SerializeField] private Transform[] _AT_pop_pos;
	[SerializeField] private Transform _T_explosives_parent;

	private AudioSource _AS_source;

	/// <summary>
	/// One pool per prefab with five instances each, all parented under the explosives parent and
	/// kept inactive until popped.
	/// </summary>
	private GameObject[][] _AAGO_explosives;
	private GameObject[] _AGO_particles;

	private int _i_max_active = 4;
	private int _i_explosive_count;

	private float _f_time_pop_max = 3f;
	private float _f_time_pop_min = 1f;
	private float _f_time_pop = 2f;

	private bool _b_init;

	void Start () {
		_instance = this;

		_AS_source = GameObject.FindGameObjectWithTag("Audio_source").GetComponent<AudioSource>();

		_AAGO_explosives = new GameObject[_AGO_explosive_prefabs.Length][];

		_AGO_particles = new GameObject[10];
		for (int i=0;i<_AGO_particles.Length;i++) {
			_AGO_particles[i] = Instantiate(_GO_particles) as GameObject;
			_AGO_particles[i].transform.SetParent(_T_explosives_parent);
			_AGO_particles[i].SetActive(false);
		}

		for (int k=0;k<_AGO_explosive_prefabs.Length;k++) {
			_AAGO_explosives[k] = new GameObject[5];

			for (int i=0;i<_AAGO_explosives[k].Length;i++) {
				_AAGO_explosives[k][i] = Instantiate(_AGO_explosive_prefabs[k]) as GameObject;
				_AAGO_explosives[k][i].transform.SetParent(_T_explosives_parent);
				_AAGO_explosives[k][i].SetActive(false);
			}
		}

		// The first spawn delay, between 1 and 3 seconds.
		_f_time_pop = Random.Range( _f_time_pop_min, _f_time_pop_max );

		_b_init = true;
	}

	void OnEnable () {
		_instance = this;
		// Skipped on the first enable, which comes before Start has built the pools. On later
		// enables every pooled object is hidden and the count is reset.
		if (_b_init) {
			for (int i=0;i<_AAGO_explosives.Length;i++) {
				for (int k=0;k<_AAGO_explosives[i].Length;k++) {
					_AAGO_explosives[i][k].SetActive(false);
				}
			}
			for (int i=0;i<_AGO_particles.Length;i++) {
				_AGO_particles[i].SetActive(false);
			}

			_i_explosive_count = 0;
		}
	}
	
	void OnDisable () {
		_instance = null;
	}

	void Update () {
		if (_i_explosive_count<_i_max_active) {
			// The timer only runs while under the cap, so after a depop lowers the count the
			// countdown resumes from where it stopped.
			if (_f_time_pop<=0f) {
				Pop_explosive();
				_f_time_pop = Random.Range( _f_time_pop_min, _f_time_pop_max );
			}else {
				_f_time_pop -= Time.deltaTime;
			}
		}
	}

	private void Pop_explosive () {
		int _i_pos = Random.Range( 0, _AT_pop_pos.Length );
		int _i_obj = Random.Range( 0, _AAGO_explosives.Length );

		int _i_index = 0;
		// Linear scan for the first inactive instance of the chosen prefab; if all five are
		// active, nothing is placed.
		while (_i_index<_AAGO_explosives[_i_obj].Length && _AAGO_explosives[_i_obj][_i_index].activeInHierarchy) {
			_i_index++;
		}

		if (_i_index<_AAGO_explosives[_i_obj].Length) {
			_AAGO_explosives[_i_obj][_i_index].transform.position = _AT_pop_pos[_i_pos].position;
			_AAGO_explosives[_i_obj][_i_index].SetActive(true);
		}

		_AS_source.PlayOneShot( SC_menu_sounds.INSTANCE.EXPLOSIVE_POP, _AS_source.volume );

		_i_explosive_count++;
	}

	public void Depop_explosive ( GameObject explosive, bool explode ) {
		explosive.SetActive(false);

		if (explode) {
			int _i_p=0;
			// The same first-free scan over the ten particle objects. If none is free, the
			// explosion shows no particles but still plays its sound.
			while (_i_p<_AGO_particles.Length && _AGO_particles[_i_p].activeInHierarchy) {
				_i_p++;
			}

			if (_i_p<_AGO_particles.Length) {
				_AGO_particles[_i_p].transform.position = explosive.transform.position;
				_AGO_particles[_i_p].SetActive(true);
			}

			_AS_source.PlayOneShot( SC_menu_sounds.INSTANCE.EXPLOSION, _AS_source.volume );
		}

		_i_explosive_count--;
	}

	/// <summary>
	/// Pushes every active explosive with an acceleration, so mass is ignored.
	/// </summary>
	public void Apply_force ( Vector3 force ) {
		for (int i=0;i<_AAGO_explosives.Length;i++) {
			for (int k=0;k<_AAGO_explosives[i].Length;k++) {
				if (_AAGO_explosives[i][k].activeInHierarchy) {
					_AAGO_explosives[i][k].GetComponent<Rigidbody>().AddForce( force, ForceMode.Acceleration );
				}
			}
		}
	}
}
