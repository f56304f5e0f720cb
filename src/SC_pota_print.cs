using UnityEngine;
using System.Collections;

public class SC_pota_print : MonoBehaviour {

	// a shader to print / apply over material

	public Shader _shader_normal;

	// useful for shader state
	private Material _Mat;

	//  animation -0.5 to 0.5

	IEnumerator Start(){

		// .material gives this renderer its own instance, so _CutOff only affects this object.
		_Mat = GetComponent<Renderer>().material;
		yield return null;

		float _f = 0;
		float __f = 1f;
		float _lerp = -0.5f;

		while(_f < __f){

			// Sweeps _CutOff from -0.5 to 0.5 over about one second.
			_lerp = Mathf.Lerp(-0.5f, 0.5f, _f/__f);

			_Mat.SetFloat("_CutOff", _lerp);
			
			_f +=  Time.deltaTime;
			yield return null;
		}
		_Mat.shader = _shader_normal;
		yield return null;

		GetComponent<Rigidbody>().isKinematic = false;
		GetComponent<Rigidbody>().WakeUp();
		// Removes only this component; the object stays.
		Destroy(this);
	}

}
