/*
 * Whenever enabled, passes this object's transform to the main menu's Set_add_button, caching that
 * menu component.
 */
using UnityEngine;
using UnityEngine.UI;

public class SC_add_button : MonoBehaviour
{
	private SC_main_menu _sc_menu;

	private void OnEnable()
	{
		if (!this._sc_menu)
		{
			this._sc_menu = GameObject.FindGameObjectWithTag("Menu_manager").GetComponent<SC_main_menu>();
		}
		
		this._sc_menu.Set_add_button(this.transform);
	}

}
