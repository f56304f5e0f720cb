/*
 * Types a potato's display name letter by letter and erases it again. Show_name looks the name up
 * by texture name in the main manager's dictionary and starts typing after 0.35 s. Only the caller
 * that started the name can hide it. The component registers itself with the menu manager on each
 * enable.
 */
using UnityEngine;
using System.Collections;

public class SC_pota_name_text : MonoBehaviour {

	private SC_potatoy_main_manager _sc_main;
	private SC_main_menu _sc_menu;
	public TextMesh _TM_name;

	private string _s_caller = string.Empty;

	void Start(){
		_sc_main = GameObject.FindGameObjectWithTag("Main_manager").GetComponent<SC_potatoy_main_manager>();
	}

	void OnEnable(){
		if(!_sc_menu) _sc_menu = GameObject.FindGameObjectWithTag("Menu_manager").GetComponent<SC_main_menu>();
		_sc_menu.Set_pota_text(this);
	}

	// show the name
	public void Show_name(string name_tex){
		// An empty caller means nothing is shown, so a second Show while a name is up is ignored.
		if(_s_caller == string.Empty){
			
			_s_caller = name_tex;
			StartCoroutine( Show_name_anim(_sc_main._Dss_pota_names[name_tex]) );
		}
	}
	IEnumerator Show_name_anim(string name){

		yield return new WaitForSeconds(0.35f);

		// The hide routine is started by name, so it can be stopped by name.
		StopCoroutine("Hide_name_anim");

		_TM_name.text = string.Empty;
		int i=0;
		while(_TM_name.text.Length < name.Length){
			i++;
			_TM_name.text = name.Substring(0,i);
			yield return new WaitForSeconds(0.08f);
		}
	}

	// hide the name
	public void Hide_name(string name_tex){
		if(_s_caller == name_tex){
			StopAllCoroutines();
			StartCoroutine("Hide_name_anim", _sc_main._Dss_pota_names[name_tex]);
			_s_caller = string.Empty;
		}
	}
	IEnumerator Hide_name_anim(string name){
		// Counts down from the current length: "Spud" shows "Spu", "Sp", "S", then empty.
		int i = _TM_name.text.Length;
		while(_TM_name.text.Length > 0){
			i--;
			_TM_name.text = name.Substring(0,i);
			yield return new WaitForSeconds(0.05f);
		}
	}
}
