/*
 * Runs a drag-and-drop arithmetic check. Enabling the object randomizes a question with five
 * candidate answers, slides the panel in, then waits for the player to drag an answer onto the
 * target spot or press cancel. A piece dropped too far away eases back and waiting resumes. A
 * piece dropped close enough snaps in and is checked, giving a sound, a shake if wrong, then a
 * slide-out. Each stage is a coroutine that starts the next; the slide-out invokes sec_end with
 * the result, which deactivates each enabled instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SC_parent_safety : MonoBehaviour
{
	private SC_translation _sc_translation;
	public bool _b_is_iphone;

	public delegate void Security_end(bool success);
	/// <summary>
	/// Static, so shared by all instances: each enabled instance adds End, and one invocation
	/// deactivates every one of them.
	/// </summary>
	public static Security_end sec_end;


	public TextMesh _TM_info;
	public TextMesh _TM_warning;
	public TextMesh _TM_question;
	public TextMesh[] _ATM_answers = new TextMesh[5];

	public string _s_warning_var = "PARENT_WARNING",
		_s_info_var = "PARENT_RULE";

	public Transform[] _AT_answers = new Transform[5];
	/// <summary>
	/// World positions of the answer pieces captured in Awake; pieces return here after a miss and
	/// at each opening.
	/// </summary>
	private Vector3[] _AV3_answers_start_pos;
	/// <summary>
	/// Index into _AT_answers of the piece being dragged, or -1 when none is held.
	/// </summary>
	private int _i_dragged_index = -1;
	private Vector3 _V3_offset; //offset between mouse click position and object clic position

	public Transform _T_answer_target_pos;

	/// <summary>
	/// World distance from the target under which a dropped piece snaps instead of returning.
	/// </summary>
	public float _f_distance_snap = 3f;

	public Transform _T_anim_parent;
	public Transform _T_black_plane;
	public GameObject _GO_to_activate;

	public AnimationCurve _AC_open;
	public AnimationCurve _AC_close;

	public AudioClip _AuC_negative;
	public AudioClip _AuC_positive;
	public AudioClip _AuC_clic;

	public Transform _T_cancel;

	private int _i_answer;

	public LayerMask _LM_buttons;
	private Ray _R;
	private RaycastHit _RH;
	public Camera _Cam;

	/// <summary>
	/// Deactivating triggers OnDisable, which unsubscribes this instance and stops its coroutines.
	/// </summary>
	private void End(bool success){
		Debug.Log ("Security_check end, success : " + success);
		this.gameObject.SetActive (false);
	}

	private void Awake(){
		_sc_translation = GameObject.FindGameObjectWithTag ("Main_manager").GetComponent<SC_translation> ();
		// Start positions are read once here, so the pieces must be in their resting layout at
		// Awake.
		_AV3_answers_start_pos = new Vector3[_AT_answers.Length];
		for (int k = 0; k < _AT_answers.Length; k++) {
			_AV3_answers_start_pos [k] = _AT_answers [k].position;
		}
		_TM_info.text = _sc_translation.Get_line (_s_info_var);
		_TM_warning.text = _sc_translation.Get_line (_s_warning_var);

		_GO_to_activate.SetActive (false);
	}

	private void OnEnable(){
		sec_end += End;
		Start_security ();
	}

	private void OnDisable(){
		sec_end -= End;
		StopAllCoroutines (); // stops all security coroutines
	}

	private void Start_security(){
		Randomize_question ();
		StartCoroutine (Show_anim ());
	}

	//wait for answer routine
	private IEnumerator Wait_for_answer(){
		// Each pass handles one frame: a press picks cancel or a piece, a hold moves the held
		// piece, and a release ends this coroutine by handing the piece to Return_piece or
		// Snap_answer.
		bool waiting = true;
		while (waiting) {// wait for drag drop to begin
			if (Input.GetMouseButtonDown (0)) {
				_R = _Cam.ScreenPointToRay (Input.mousePosition);
				if (Physics.Raycast (_R, out _RH, 100f, _LM_buttons)) {

					if (_RH.transform == _T_cancel) {
						GetComponent<AudioSource> ().PlayOneShot (_AuC_clic);
						StartCoroutine (Hide_anim (false));
						waiting = false;
					} else {
						for (int i = 0; i < _AT_answers.Length; i++) {
							if (_AT_answers [i] == _RH.transform) {
								// The offset keeps the grab point under the cursor so the piece
								// does not jump to the pointer.
								_V3_offset = _AT_answers [i].position - _Cam.ScreenToWorldPoint (Input.mousePosition);
								_i_dragged_index = i;
								break;
							}
						}
					}
				}
			} else if (Input.GetMouseButtonUp (0) && _i_dragged_index >= 0) {
				// With snap 3, a piece released 3.5 units from the target returns and one 2 units
				// away snaps.
				if (Vector3.Distance (_AT_answers [_i_dragged_index].position, _T_answer_target_pos.position) > _f_distance_snap) {
					StartCoroutine (Return_piece (_i_dragged_index));
					waiting = false;// stop waiting
				} else {
					StartCoroutine (Snap_answer (_i_dragged_index));
					waiting = false;// stop waiting
				}
				_i_dragged_index = -1;
			} else if (Input.GetMouseButton (0) && _i_dragged_index >= 0) {
				_AT_answers [_i_dragged_index].position = _Cam.ScreenToWorldPoint (Input.mousePosition) + _V3_offset;
			}
			yield return null;
		}
	}

	//Coroutine returning piece to it's original position
	private IEnumerator Return_piece(int index){
		yield return null;
		float _f = 0;
		// Duration in seconds equals the distance in units capped at 0.3, so a piece 0.1 away
		// returns in 0.1 s and a piece already at its start skips the loop.
		float __f = Mathf.Min (0.3f, Vector3.Distance (_AT_answers [index].position, _AV3_answers_start_pos [index]));

		Vector3 pos_start = _AT_answers [index].position;
		while (_f < __f) {
			_AT_answers [index].position = Custom_lerp (pos_start, _AV3_answers_start_pos[index], _AC_open.Evaluate (_f / __f));
			_f += Time.deltaTime;
			yield return null;
		}
		// Set outright because the loop exits before the curve is evaluated at 1.
		_AT_answers [index].position = _AV3_answers_start_pos[index];
		// The drag loop ended on release, so a new one accepts another try.
		StartCoroutine (Wait_for_answer ());
	}


	//Coroutine snapping piece to answer's spot
	private IEnumerator Snap_answer(int index){
		float _f = 0;
		float __f = Mathf.Min (0.3f, Vector3.Distance (_AT_answers [index].position, _T_answer_target_pos.position));
		Vector3 pos_start = _AT_answers [index].position;

		while (_f < __f) {
			_AT_answers [index].position = Custom_lerp (pos_start, _T_answer_target_pos.position, _AC_open.Evaluate (_f / __f));
			_f += Time.deltaTime;
			yield return null;
		}
		_AT_answers [index].position = _T_answer_target_pos.position;
		Check_answer (index);
	}
	private void Check_answer(int index){
		// The snapped piece's label is parsed back to an int, so labels must stay plain integers,
		// possibly negative.
		if (System.Convert.ToInt32(_ATM_answers [index].text) == _i_answer) {
			StartCoroutine (Positive_feedback ());
		} else {
			StartCoroutine (Negative_feedback ());
		}
	}

	//picks randomly a question and potential invalid answers
	private void Randomize_question(){
		// Integer Random.Range excludes the upper bound: a and b fall in 2..5 and c in -7..7, with
		// 0 turned into -1.
		int a = Random.Range (2, 6);
		int b = Random.Range (2, 6);
		int c = Random.Range (-7, 8);
		if (c == 0)
			c = -1;
		
		// Makes the factors differ: 2,2 becomes 3,2 and 4,4 becomes 3,4.
		if (a == b) {
			if (a == 2)
				a = 3;
			else
				a--;
		}
		
		if (c >= 0)
			_TM_question.text = a.ToString () + " x " + b.ToString () + " + " + c.ToString () + " = ";
		else
			_TM_question.text = a.ToString () + " x " + b.ToString () + " - " + (-c).ToString () + " = ";
		
		_i_answer = a * b + c;
		
		// Random.Range(-1, 1) yields -1 or 0 and Mathf.Sign maps 0 to 1, so a shifts by one either
		// way; the result is b, at least 2, away from the answer.
		int temp =  (a + Mathf.RoundToInt( Mathf.Sign(Random.Range(-1, 1)))) * b + c;
		
		List<int> wrong_answers = new List<int>();
		wrong_answers.Add (temp);
		temp =  a * (b + Mathf.RoundToInt( Mathf.Sign(Random.Range(-1, 1)))) + c;
		while (wrong_answers.Contains (temp) || temp == _i_answer)
			temp++;
		wrong_answers.Add (temp);
		
		// Since c is not zero this differs from the answer; the loop still steps down past
		// duplicates.
		temp = a * b - c;
		
		while (wrong_answers.Contains (temp) || temp == _i_answer)
			temp--;
		wrong_answers.Add (temp);
		
		// Trace a=3, b=4, c=-2: answer 10, then 14 or 6, 13 or 7, 14 stepped down if taken, and
		// one of 8..12 stepped down past taken values, giving four distinct wrong values.
		temp = a * b + c + Random.Range(-2, 3);
		
		while (wrong_answers.Contains (temp) || temp == _i_answer)
			temp--;
		wrong_answers.Add (temp);
		
		// The other four labels each take a random remaining wrong answer, using up the list.
		int correct = Random.Range(0, 5);
		
		for (int i = 0; i < _ATM_answers.Length; i++) {
			if (i != correct) {
				int index = Random.Range (0, wrong_answers.Count);
				_ATM_answers [i].text = wrong_answers [index].ToString ();
				wrong_answers.RemoveAt (index);
			} else
				_ATM_answers [i].text = _i_answer.ToString ();
		}
	}

	//Coroutine making answers appears
	private IEnumerator Show_anim(){
		// Stored positions are world-space, so the parent is reset before restoring them, then
		// shifted 21 units left so the pieces slide in with it.
		_T_anim_parent.localPosition = Vector3.zero;
		for (int i = 0; i < _AT_answers.Length; i++) {
			_AT_answers [i].position = _AV3_answers_start_pos[i];
		}
		_T_anim_parent.localPosition = Vector3.left* 21f;
		_GO_to_activate.SetActive (true);

		float _f = 0;
		float __f = 0.6f;

		Vector3 start = _T_anim_parent.localPosition;

		while (_f < __f) {
			_T_anim_parent.localPosition = Custom_lerp (start, Vector3.zero, _AC_open.Evaluate (_f / __f));
			if(_b_is_iphone)
				_T_cancel.localScale = Vector3.one * _AC_open.Evaluate(_f/__f) * 1.7f;
            else
                _T_cancel.localScale = Vector3.one * _AC_open.Evaluate(_f / __f) * 1.28f;
            // Writing sharedMaterial changes every renderer using that material.
            _T_black_plane.GetComponent<Renderer>().sharedMaterial.color = Color.Lerp (Color.clear, new Color (0f, 0f, 0f, 0.9f), _f / __f);
            _f += Time.deltaTime;
			yield return null;
		}
		_T_anim_parent.localPosition = Vector3.zero;
        if (_b_is_iphone)
            _T_cancel.localScale = Vector3.one *  1.7f;
        else
            _T_cancel.localScale = Vector3.one * 1.28f;
        _T_black_plane.GetComponent<Renderer>().sharedMaterial.color = new Color(0f, 0f, 0f, 0.9f);
		StartCoroutine (Wait_for_answer ());
	}

	//Coroutine making answers disappears
	private IEnumerator Hide_anim(bool success){
		float _f = 0;
		float __f = 0.6f;
		
		Vector3 target = Vector3.left * 21f;
		
		while (_f < __f) {
			// Mirror of Show_anim on _AC_close: the cancel button shrinks to zero and the plane
			// fades to clear.
			_T_anim_parent.localPosition = Custom_lerp (Vector3.zero, target, _AC_close.Evaluate (_f / __f));
            if (_b_is_iphone)
                _T_cancel.localScale = Vector3.one * 1.7f * Custom_lerp(1, 0,_AC_close.Evaluate(_f/__f));
            else
                _T_cancel.localScale = Vector3.one * 1.28f * Custom_lerp(1, 0, _AC_close.Evaluate(_f / __f));
            _T_black_plane.GetComponent<Renderer>().sharedMaterial.color = Color.Lerp (new Color (0f, 0f, 0f, 0.9f), Color.clear, _f / __f);
            _f += Time.deltaTime;
			yield return null;
		}

		// Once hidden, the panel, button and plane return to their shown values while
		// _GO_to_activate is off.
		_T_anim_parent.localPosition = Vector3.zero;
        if (_b_is_iphone)
            _T_cancel.localScale = Vector3.one * 1.7f;
        else
            _T_cancel.localScale = Vector3.one * 1.28f;
        _T_black_plane.GetComponent<Renderer>().sharedMaterial.color = new Color(0f, 0f, 0f, 0.9f);
        _GO_to_activate.SetActive (false);
		sec_end.Invoke (success);
	}

	//Coroutine passing answer system to negative feedback
	private IEnumerator Negative_feedback(){
		GetComponent<AudioSource> ().PlayOneShot (_AuC_negative);
		// Shake: 0.03 s left by 0.5, 0.06 s across to the right, 0.03 s back, then hide with a
		// failed result.
		Vector3 target_left = Vector3.left * 0.5f;
		Vector3 target_right = Vector3.right * 0.5f;

		float _f = 0;
		float __f = 0.03f;
		
		while (_f < __f) {
			_T_anim_parent.localPosition = Custom_lerp (Vector3.zero, target_left, _AC_close.Evaluate (_f / __f));
			_f += Time.deltaTime;
			yield return null;
		}
		
		_f = 0;
		__f = 0.06f;
		
		while (_f < __f) {
			_T_anim_parent.localPosition = Custom_lerp (target_left, target_right, _AC_close.Evaluate (_f / __f));
			_f += Time.deltaTime;
			yield return null;
		}
		
		_f = 0;
		__f = 0.03f;
		
		while (_f < __f) {
			_T_anim_parent.localPosition = Custom_lerp (target_right, Vector3.zero, _AC_close.Evaluate (_f / __f));
			_f += Time.deltaTime;
			yield return null;
		}
		
		_T_anim_parent.localPosition = Vector3.zero;
		StartCoroutine (Hide_anim (false));
   
    }

	//Coroutine passing answer system to positive feedback
	private IEnumerator Positive_feedback(){
		GetComponent<AudioSource>().PlayOneShot(_AuC_positive);
		StartCoroutine (Hide_anim (true));
		yield return null;
	}

	//custom lerp function
	private Vector3 Custom_lerp(Vector3 from, Vector3 to, float f){
		return ((1 - f) * from + f * to);
	}
	private float Custom_lerp(float from, float to, float f){
		return ((1 - f) * from + f * to);
	}

}
