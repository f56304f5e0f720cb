using UnityEngine;
using System.Collections;

//Class to handle a periodic button grow animation

public class SC_grow_button : MonoBehaviour {
	public AnimationCurve _AC_grow; //grow animation curve, should rise above 1 and come back to 1
	public AnimationCurve _AC_shrink; //shrink animation curve, should start at 1 and diminush to 0
	private float _f_cd=1; //cooldown before next animation
	public float _f_scale_start=1.28f; //usual size of the button
	public float _f_scale_add=.32f; //how much more the button will grow

	void Update(){
		_f_cd-=Time.deltaTime;
		if (_f_cd<0){
			// Reset to 2 s after a first wait of 1 s. One run takes about 0.6 s, so two runs never
			// overlap.
			_f_cd=2;
			StartCoroutine(Grow());
		}
	}

//grow animation
	IEnumerator Grow(){
		float _f=0;
		float __f=.3f;
		while (_f<__f){
			transform.localScale=Vector3.one*(_f_scale_start+_f_scale_add*SC_Maths.Custom_lerp(0,1,_AC_grow.Evaluate(_f/__f)));
			_f+=Time.deltaTime;
			yield return null;
		}
		_f=0;
		while (_f<__f){
			transform.localScale=Vector3.one*(_f_scale_start+_f_scale_add*SC_Maths.Custom_lerp(0,1,_AC_shrink.Evaluate(_f/__f)));
			_f+=Time.deltaTime;
			yield return null;
		}
		// The loops stop before _f reaches .3, so snap back to the usual size.
		transform.localScale=Vector3.one*_f_scale_start;
	}
}
