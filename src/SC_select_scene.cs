/*
 * Draws two horizontally centred IMGUI buttons, 200 by 100 pixels. Clicking one asks the tagged
 * main manager to load its scene.
 */
using UnityEngine;

public class SC_select_scene : MonoBehaviour {

	SC_potatoy_main_manager _sc_main;

	void Start(){
		_sc_main = GameObject.FindGameObjectWithTag("Main_manager").GetComponent<SC_potatoy_main_manager>();
	}

	void OnGUI(){

		if( GUI.Button(new Rect(Screen.width/2-100, 80, 200, 100), "Game") ){
			_sc_main.Load_level("Game", string.Empty, true);
		}
		if( GUI.Button(new Rect(Screen.width/2-100, 220, 200, 100), "Fabzat") ){
			_sc_main.Load_level("FabzatDemo", string.Empty, true);
		}
	}
}
