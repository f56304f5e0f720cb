/*
 * Pops in a text bubble whose letters appear after a quarter second, then hides it after three
 * seconds, on click, or once time scale drops to 0.1 or lower.
 */
using UnityEngine;
using System.Collections;

public class SC_bubble_text : MonoBehaviour {
	
	// Update is called once per frame
	void Update () {

		if (Time.timeScale <= 0.1f) {
			this.gameObject.SetActive (false);
		}
		
	}

	private void OnEnable()
	{
		foreach (Transform letter in this.transform)
			StartCoroutine(Wait_for_bubble(letter.gameObject));

		StartCoroutine (Wait_to_disappear ());
	}
	
	private void OnDisable()
	{
		// Stops pending timers so the next enable restarts them from zero.
		StopAllCoroutines();
	}

	private IEnumerator Wait_for_bubble(GameObject GO)
	{
		GO.SetActive(false);

		yield return new WaitForSeconds(0.25f);

		GO.SetActive(true);
	}

	private IEnumerator Wait_to_disappear() {
		yield return new WaitForSeconds (3f);

		this.gameObject.SetActive (false);

	}

	private void OnMouseDown() {
		this.gameObject.SetActive (false);
	}

}
