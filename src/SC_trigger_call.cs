/*
 * Reports each collider with the configured tag that enters this trigger to the tagged menu
 * manager, passing this transform and that object.
 */
using UnityEngine;

public class SC_trigger_call : MonoBehaviour {
	
	public string _s_tag_to_detect = string.Empty;

	private SC_main_menu _sc_main_menu;

	void Start(){
		_sc_main_menu = GameObject.FindGameObjectWithTag("Menu_manager").GetComponent<SC_main_menu>();
	}

	void OnTriggerEnter(Collider col){

		if(col.CompareTag(_s_tag_to_detect)){
			
			_sc_main_menu.Trigger_activated(transform, col.gameObject);
		}
	}
}
