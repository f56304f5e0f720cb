/*
 * Fades an object by its distance to a target: alpha is 1 at _f_dist_min or closer, 0 at
 * _f_dist_max or beyond, and linear in between. With min 2 and max 6, a distance of 4 gives 0.5.
 */
using UnityEngine;

public class SC_fade_from_distance : MonoBehaviour
{
	public float _f_dist_min;
	public float _f_dist_max;
	public Transform _T_target;
	private float _f_alpha;
	
	void Start()
	{
		// Reading .material creates a per-renderer instance, so the sharedMaterial write affects
		// only this object.
		GetComponent<Renderer>().material=GetComponent<Renderer>().material;
	}

	void Update()
	{
		//fading
		_f_alpha=Mathf.Lerp(1,0, Mathf.InverseLerp(_f_dist_min,_f_dist_max,Vector3.Distance(transform.position,_T_target.position)));
		GetComponent<Renderer>().sharedMaterial.SetFloat("_alpha_dist", _f_alpha);
	}
}
