using UnityEngine;

//Class to rotate panel towards gravity direction

public class SC_lookat_gravity : MonoBehaviour {
	public bool _b_iphone; //if true is user uses an iphone, will rotates to its accelerometer and not gravity
	private Vector3 _V3_gravity;

	void Update(){
		if (_b_iphone){
			// Accelerometer y and z are swapped to match world axes, and the lerp smooths jitter.
			_V3_gravity = Vector3.Lerp(_V3_gravity,Vector3.Normalize(new Vector3(Input.acceleration.x,Input.acceleration.z,Input.acceleration.y)),Time.deltaTime*5 );
			transform.LookAt(transform.position + Vector3.down*2 + _V3_gravity);
			// Same fixed tilt in both branches. It must follow LookAt, which overwrites rotation.
			transform.Rotate(new Vector3(30,0,40));
		} else {
			transform.LookAt(transform.position + Physics.gravity);
			transform.Rotate(new Vector3(30,0,40));
		}
	}
}
