using UnityEngine;
using System.Collections;

//Class used to auto launch loading of a given level when this object is enabled

public class SC_load_scene_OnEnable : MonoBehaviour {
	public string _s_level_to_load; //name of the level to load
	private SC_potatoy_main_manager _sc_main; //access to main manager, where the load function is defined

	void Awake(){
		// Needs an object tagged Main_manager carrying this component, or Awake throws.
		_sc_main=GameObject.FindGameObjectWithTag("Main_manager").GetComponent<SC_potatoy_main_manager>();
	}

	void OnEnable(){
		// Runs on every enable, so each re-enable loads the level again.
		StartCoroutine(Start_loading(_s_level_to_load));
	}

	IEnumerator Start_loading(string s){ //we want to wait a frame after our parent object is activated before launching level loading
		yield return null;
		_sc_main.Load_level(s,_sc_main._s_t2dActiveName,false);
	}
}
