/*
 * Runs a paged tutorial overlay: at startup it loads one texture per panel name from a
 * language-specific Resources folder, builds a stacked panel and a page dot for each, and hides
 * everything. Start_tuto scatters the panels, then either snaps them into the stack or animates
 * them in behind a fading black plane. Update turns clicks, swipes and button hits into
 * Next_panel, Previous_panel or Stop_tuto, each of which clears _b_enabled so input is ignored
 * until its coroutine finishes. Panels leave to the left as the user advances, and moving past the
 * last one closes the tutorial.
 */
using UnityEngine;
using System.Collections;

public class SC_Tuto_manager : MonoBehaviour {

    /// <summary>
    /// True from Start_tuto until the closing fade in Stop_tuto_anim has finished, including while
    /// panels are still animating.
    /// </summary>
    public bool b_activated
    {
        get
        {
            return _b_activated;
        }
    }

    private SC_translation _sc_translation;
    public bool _b_is_iphone;
    /// <summary>
    /// Base folder under Resources; Start appends the language and a slash once, e.g. "Tuto/Derp"
    /// becomes "Tuto/Derp/en/" if Get_lang returns "en".
    /// </summary>
    public string _s_path = "Tuto/Derp";
    /// <summary>
    /// Resource names of the panel images; their order is the page order, and their count sets how
    /// many panels and page dots are built.
    /// </summary>
    public string[] _As_panels_name;
    /// <summary>
    /// Filled only during Start and emptied once each texture has been assigned to its panel
    /// material.
    /// </summary>
    Texture2D[] _AT2D_imgs;
    Transform[] _AT_panels;
    public GameObject _GO_tuto_panel;
    public Transform _T_panels_parent;
    public Transform _T_black_plane;
    /// <summary>
    /// Index of the panel on top of the visible stack; panels with lower indices are parked off to
    /// the left.
    /// </summary>
    int _i_current_panel;

    public Camera _Cam;
    public Transform _T_button_exit_tuto;
    public LayerMask _LM_buttons;

    bool _b_swiping;
    /// <summary>
    /// Swipe positions are world-space x values from _Cam, so the limits below are in world units:
    /// a total drag of 2, or a move of 5 within one frame, changes the page.
    /// </summary>
    float _f_swipe_x_start;
    float _f_swipe_x;
    float _f_swipe_x_last;
    float _f_swipe_speed;
    float _f_swipe_distance = 2.0f;
    float _f_swipe_speed_valid = 5.0f;

    public Transform _T_button_next;
    public Transform _T_button_previous;
    public GameObject _GO_page_inactive;
    Transform[] _AT_pages_points;
    public Transform _T_page_active;

    public AnimationCurve _AC_start;
    public AnimationCurve _AC_stop;
    public AnimationCurve _AC_show_button;
    public AnimationCurve _AC_hide_button;

    /// <summary>
    /// _b_activated marks the tutorial as open; _b_enabled also gates input and is cleared during
    /// every panel or close animation.
    /// </summary>
    bool _b_activated = false;
    bool _b_enabled = false;

    public Transform _T_Dontshow;
    public Texture2D _T2D_dontshow_ok;
    public Texture2D _T2D_dontshow_ko;
    /// <summary>
    /// Mirrors the don't-show toggle written to PlayerPrefs; its starting value comes from the
    /// inspector, not from PlayerPrefs.
    /// </summary>
    public bool _b_show_tuto_start = true;

	// Use this for initialization
	void Start () {

        // Needs an object tagged Main_manager carrying SC_translation; the language it reports
        // picks the texture folder.
        _sc_translation = GameObject.FindGameObjectWithTag("Main_manager").GetComponent<SC_translation>();
        _s_path = _s_path + "/" + _sc_translation.Get_lang() + "/";

        Load_textures();

        _AT_panels = new Transform[_AT2D_imgs.Length];
        _AT_pages_points = new Transform[_AT2D_imgs.Length];

        for (int i = 0; i < _AT2D_imgs.Length; i++)
        {
            GameObject go = (GameObject)GameObject.Instantiate(_GO_tuto_panel);
            go.transform.parent = _T_panels_parent;
            // Panel i sits 0.1 lower than panel i-1, so index 0 is the top of the stack and each
            // later page lies beneath it.
            go.transform.localPosition = Vector3.down * 0.1f * (float)i;
            go.GetComponent<Renderer>().material.mainTexture = _AT2D_imgs[i];
            _AT_panels[i] = go.transform;
            if(_b_is_iphone)
            {
                go.transform.localScale = go.transform.localScale * 0.9f;
            }

            GameObject page = (GameObject)GameObject.Instantiate(_GO_page_inactive);
            page.transform.parent = _T_panels_parent;
            if (_b_is_iphone)
            {
                // Dots are centered on x: for 4 panels they land at -0.75, -0.25, 0.25 and 0.75,
                // just above the stack, with a depth that differs on iPhone.
                page.transform.localPosition = new Vector3((-0.5f * _AT2D_imgs.Length) * 0.5f + 0.5f * i + 0.25f, _AT2D_imgs.Length * 0.1f + 0.2f, -3.735f);
            }
            else
            {
                page.transform.localPosition = new Vector3((-0.5f * _AT2D_imgs.Length) * 0.5f + 0.5f * i + 0.25f, _AT2D_imgs.Length * 0.1f + 0.2f, -4.15f);
            }
            _AT_pages_points[i] = page.transform;
            page.SetActive(false);
        }
        // The active marker overlays dot 0, raised by 0.1; this needs at least one panel name,
        // since _AT_pages_points[0] must exist.
        _T_page_active.transform.localPosition = _AT_pages_points[0].localPosition + Vector3.up * 0.1f;
        _T_page_active.gameObject.SetActive(false);

        // The black plane goes one step below the last panel, e.g. 0.6 below the parent for 5
        // panels, so it backs the whole stack.
        _T_black_plane.transform.position = _T_panels_parent.position + Vector3.down * 0.1f * (_AT2D_imgs.Length+1);

        // Drops the texture array; the panel materials keep their own references to the textures.
        _AT2D_imgs = new Texture2D[0];

        _T_black_plane.gameObject.SetActive(false);
        _T_panels_parent.gameObject.SetActive(false);
        _T_button_exit_tuto.gameObject.SetActive(false);
        _T_button_next.gameObject.SetActive(false);
        _T_button_previous.gameObject.SetActive(false);
        if(_T_Dontshow)
        {
            _T_Dontshow.gameObject.SetActive(false);
        }
	}
	
	// Update is called once per frame
	void Update () {
	    // Input is read only while the tutorial is open and no transition coroutine is running.
	    if(_b_enabled && _b_activated)
        {
            if(Input.GetMouseButtonDown(0))
            {
                Ray ray = _Cam.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;

                // Only colliders on _LM_buttons count, panels included, so the top panel must be
                // on that layer for a swipe to start.
                if (Physics.Raycast(ray, out hit, Mathf.Infinity, _LM_buttons))
                {
                    if (hit.transform == _T_button_exit_tuto)
                    {
                        // Button_pressed starts only when the button is not already pressed, but
                        // the action below runs on every click.
                        if(!hit.transform.GetComponent<SC_action_button>()._b_pressed)
                        {
                            StartCoroutine(hit.transform.GetComponent<SC_action_button>().Button_pressed());
                        }
                        Stop_tuto();
                    }

                    // Swipe to views
                    else if (hit.transform == _AT_panels[_i_current_panel])
                    {
                        _b_swiping = true;
                        _f_swipe_x_start = _Cam.ScreenToWorldPoint(Input.mousePosition).x;
                        _f_swipe_x = _f_swipe_x_start;
                        _f_swipe_x_last = _f_swipe_x_start;
                        _f_swipe_speed = 0;
                    }

                    // Buttons to control view
                    else if (hit.transform == _T_button_previous)
                    {
                        if (!hit.transform.GetComponent<SC_action_button>()._b_pressed)
                        {
                            StartCoroutine(hit.transform.GetComponent<SC_action_button>().Button_pressed());
                        }
                        Previous_panel();
                    }
                    else if (hit.transform == _T_button_next)
                    {
                        if (!hit.transform.GetComponent<SC_action_button>()._b_pressed)
                        {
                            StartCoroutine(hit.transform.GetComponent<SC_action_button>().Button_pressed());
                        }
                        Next_panel();
                    }

                    // Don't show next time button
                    else if (hit.transform == _T_Dontshow)
                    {
                        if (!hit.transform.GetComponent<SC_action_button>()._b_pressed)
                        {
                            StartCoroutine(hit.transform.GetComponent<SC_action_button>().Button_pressed());
                        }

                        // Toggles the PlayerPrefs flag and swaps the icon on the shared material,
                        // which changes every renderer using that material.
                        if (_b_show_tuto_start)
                        {
                            PlayerPrefs.SetInt("show_tuto_start", 0);
                            _T_Dontshow.GetComponent<Renderer>().sharedMaterial.mainTexture = _T2D_dontshow_ok;
                            _b_show_tuto_start = false;
                        }
                        else
                        {
                            PlayerPrefs.SetInt("show_tuto_start", 1);
                            _T_Dontshow.GetComponent<Renderer>().sharedMaterial.mainTexture = _T2D_dontshow_ko;
                            _b_show_tuto_start = true;
                        }
                    }
                }
            }
            else if(Input.GetMouseButtonUp(0))
            {
                // Releasing clears the swipe even when no page change fired.
                _b_swiping = false;
                _f_swipe_speed = 0.0f;
                _f_swipe_x_start = 0.0f;
            }
            else if(Input.GetMouseButton(0) && _b_swiping)
            {
                // Runs only on frames after the press, since the press frame takes the first
                // branch; speed is the x change since the previous frame.
                _f_swipe_x_last = _f_swipe_x;
                _f_swipe_x = _Cam.ScreenToWorldPoint(Input.mousePosition).x;
                _f_swipe_speed = _f_swipe_x - _f_swipe_x_last;
                
                // right
                if((_f_swipe_x - _f_swipe_x_start) > _f_swipe_distance || _f_swipe_speed > _f_swipe_speed_valid)
                {
                    // Dragging right beyond the limits brings back the previous page; clearing
                    // _b_swiping makes one drag change at most one page.
                    _b_swiping = false;
                    Previous_panel();
                }

                // left
                else if((_f_swipe_x - _f_swipe_x_start) < -_f_swipe_distance || _f_swipe_speed < -_f_swipe_speed_valid)
                {
                    // Dragging left beyond the limits advances; e.g. a drag from x=1 to x=-1.5
                    // gives -2.5, below -2, and calls Next_panel.
                    _b_swiping = false;
                    Next_panel();
                }
            }
        }
	}

    /// <summary>
    /// index picks the panel left on top by the animated start; Reset scatters all panels before
    /// either start path.
    /// </summary>
    public void Start_tuto(bool _b_instant, int index = 0)
    {
        _i_current_panel = index;
        _b_activated = true;
        Reset();
        _T_black_plane.gameObject.SetActive(true);
        _T_panels_parent.gameObject.SetActive(true);
        _T_button_exit_tuto.gameObject.SetActive(true);
        if(_b_instant)
        {
            // The instant path lays out the first-panel state and enables input at once, without
            // fades.
            Start_tuto_instant();
        }
        else
        {
            StartCoroutine(Fade_start());
            StartCoroutine(Start_tuto_anim());
        }
    }

    IEnumerator Start_tuto_anim()
    {
        // The timer starts 0.1 below zero per panel to leave room for the staggered curves: with 5
        // panels it runs from -0.5 to 0.5, one second in all.
        float _f = 0 - _AT_panels.Length * 0.1f;
        float __f = 0.5f;

        Vector3[] start_pos = new Vector3[_AT_panels.Length];
        for (int i = 0; i < _AT_panels.Length;i++ )
        {
            start_pos[i] = _AT_panels[i].localPosition;
            if(i < _i_current_panel)
            {
                Vector3 target = Vector3.down * 0.1f * _i_current_panel;
                target += Vector3.left * 25.0f;
                _AT_panels[i].localPosition = target;
            }
        }

        while(_f < __f)
        {
            for (int i = _i_current_panel; i < _AT_panels.Length; i++)
            {
                // Panel i's curve input is offset by 0.1*i, so deeper panels land first; with 5
                // panels at _f=0, panel 4 evaluates at 0.8 and panel 0 at 0.
                _AT_panels[i].localPosition = SC_Maths.Custom_lerp(start_pos[i], Vector3.down * 0.1f * i, _AC_start.Evaluate((_f + 0.1f * i) / __f));
            }

            if(_b_is_iphone)
            {
                // The exit button uses the largest offset, 0.1 per panel, so its curve input
                // starts at exactly 0 on the first frame.
                _T_button_exit_tuto.localScale = Vector3.one * 1.7f * SC_Maths.Custom_lerp(0.0f, 1.0f, _AC_show_button.Evaluate((_f + 0.1f * _AT_panels.Length) / __f));
            }
            else
            {
                _T_button_exit_tuto.localScale = Vector3.one * 1.28f * SC_Maths.Custom_lerp(0.0f, 1.0f, _AC_show_button.Evaluate((_f + 0.1f * _AT_panels.Length) / __f));
            }

            _f += Time.deltaTime;
            yield return null;
        }

        if(_b_is_iphone)
        {
            _T_button_exit_tuto.localScale = Vector3.one * 1.7f;
        }
        else
        {
            _T_button_exit_tuto.localScale = Vector3.one * 1.28f;
        }

        // Snaps to exact positions, since the loop can end before the curves reach their end
        // values.
        for (int i = _i_current_panel; i < _AT_panels.Length; i++)
        {
            _AT_panels[i].localPosition = Vector3.down * 0.1f * i;
        }
        for (int i = 0; i < _AT_pages_points.Length; i++)
        {
            StartCoroutine(Show_button_anim(_AT_pages_points[i], Vector3.one * 0.32f));
        }
        // StartCoroutine runs Show_button_anim up to its first yield, which has already activated
        // this dot; hiding it here leaves the current page marked only by the active marker.
        _AT_pages_points[_i_current_panel].gameObject.SetActive(false);
        _T_page_active.transform.localPosition = _AT_pages_points[_i_current_panel].localPosition + Vector3.up * 0.1f;
        StartCoroutine(Show_button_anim(_T_button_next, new Vector3(0.64f,1.28f,1.28f)));
        if(_i_current_panel != 0)
        {
            StartCoroutine(Show_button_anim(_T_button_previous, new Vector3(0.64f, 1.28f, 1.28f)));
        }
        // Input turns on only after the active marker has finished growing.
        yield return StartCoroutine(Show_button_anim(_T_page_active, Vector3.one * 0.32f));
        _b_enabled = true;
    }

    /// <summary>
    /// Puts everything in its final state in one frame: all panels stacked, marker over dot 0, next
    /// and don't-show buttons visible, black plane fully opaque.
    /// </summary>
    void Start_tuto_instant()
    {
        _b_enabled = true;
        if (_b_is_iphone)
        {
            _T_button_exit_tuto.localScale = Vector3.one * 1.7f;
        }
        else
        {
            _T_button_exit_tuto.localScale = Vector3.one * 1.28f;
        }

        for (int i = 0; i < _AT_panels.Length; i++)
        {
            _AT_panels[i].localPosition = Vector3.down * 0.1f * i;
        }
        _AT_pages_points[0].gameObject.SetActive(false);
        for (int i = 1; i < _AT_pages_points.Length; i++)
        {
            _AT_pages_points[i].gameObject.SetActive(true);
        }
        _T_page_active.gameObject.SetActive(true);
        _T_page_active.transform.localPosition = _AT_pages_points[0].localPosition + Vector3.up * 0.1f;
        _T_button_next.gameObject.SetActive(true);
        if(_T_Dontshow)
        {
            _T_Dontshow.gameObject.SetActive(true);
        }
        _T_black_plane.GetComponent<Renderer>().material.color = new Color(0,0,0,1.0f);
    }

    /// <summary>
    /// Fades the black plane's alpha linearly from 0 to 1 over 0.3 seconds, then sets exactly 1 in
    /// case the last frame fell short.
    /// </summary>
    IEnumerator Fade_start()
    {
        float _f = 0;
        float __f = 0.3f;
        float alpha = 0;

        while(_f < __f)
        {
            alpha = Mathf.Lerp(0, 1f, _f / __f);
            _T_black_plane.GetComponent<Renderer>().material.color = new Color(0,0,0,alpha);
            _f += Time.deltaTime;
            yield return null;
        }
        alpha = 1;
        _T_black_plane.GetComponent<Renderer>().material.color = new Color(0, 0, 0, alpha);
    }

    /// <summary>
    /// Clears _b_enabled at once so no further clicks are handled; _b_activated stays true until
    /// the closing animation ends.
    /// </summary>
    void Stop_tuto()
    {
        _b_enabled = false;
        StartCoroutine(Stop_tuto_anim());
    }

    IEnumerator Stop_tuto_anim()
    {
        yield return null;
        // The timer starts 0.1 below zero per remaining panel; with 5 panels while on panel 2 it
        // runs from -0.3 to 0.5.
        float _f = 0 - (_AT_panels.Length-_i_current_panel) * 0.1f;
        float __f = 0.5f;

        Vector3[] stop_pos = new Vector3[_AT_panels.Length];
        for (int i = 0; i < _AT_panels.Length; i++)
        {
            // Each panel exits to a point 25 left of its own stack height.
            stop_pos[i] = Vector3.down * 0.1f * i;
            stop_pos[i] += Vector3.left * 25.0f;
        }

        StartCoroutine(Hide_button_anim(_T_page_active));

        if (_T_button_next.gameObject.activeInHierarchy)
        {
            StartCoroutine(Hide_button_anim(_T_button_next));
        }

        if (_T_button_previous.gameObject.activeInHierarchy)
        {
            StartCoroutine(Hide_button_anim(_T_button_previous));
        }

        if(_T_Dontshow && _T_Dontshow.gameObject.activeInHierarchy)
        {
            StartCoroutine(Hide_button_anim(_T_Dontshow));
        }

        for (int i = 0; i < _AT_pages_points.Length;i++)
        {
            StartCoroutine(Hide_button_anim(_AT_pages_points[i]));
        }

        while (_f < __f)
        {
            for (int i = _i_current_panel; i < _AT_panels.Length; i++)
            {
                // Panel i's curve is offset by 0.1*(N-i), so the top panel leaves first: in the
                // example above, panel 2 starts at 0 and panel 4 at -0.4.
                _AT_panels[i].localPosition = SC_Maths.Custom_lerp(Vector3.down * 0.1f * i, stop_pos[i], _AC_start.Evaluate((_f + 0.1f * (_AT_panels.Length - i)) / __f));
            }
            // The exit button starts shrinking only once the stagger time has passed and _f
            // reaches zero.
            if(_f >= 0)
            {
                if (_b_is_iphone)
                {
                    _T_button_exit_tuto.localScale = Vector3.one * 1.7f * SC_Maths.Custom_lerp(1.0f, 0.0f, _AC_hide_button.Evaluate(_f / __f));
                }
                else
                {
                    _T_button_exit_tuto.localScale = Vector3.one * 1.28f * SC_Maths.Custom_lerp(1.0f, 0.0f, _AC_hide_button.Evaluate(_f / __f));
                }
            }
            

            _f += Time.deltaTime;
            yield return null;
        }

        // Order matters: the button is removed, the plane fades out, and only then is _b_activated
        // cleared and the overlay hidden, so b_activated stays true through the whole close.
        _T_button_exit_tuto.gameObject.SetActive(false);
        yield return StartCoroutine(Fade_stop());
        _b_activated = false;
        _T_black_plane.gameObject.SetActive(false);
        _T_panels_parent.gameObject.SetActive(false);
    }

    IEnumerator Fade_stop()
    {
        float _f = 0;
        float __f = 0.3f;
        float alpha = 1;

        while (_f < __f)
        {
            alpha = Mathf.Lerp(1, 0, _f / __f);
            _T_black_plane.GetComponent<Renderer>().material.color = new Color(0, 0, 0, alpha);
            _f += Time.deltaTime;
            yield return null;
        }
        alpha = 0;
        _T_black_plane.GetComponent<Renderer>().material.color = new Color(0, 0, 0, alpha);
    }

    /// <summary>
    /// Moves every panel 25 units from its stacked spot in a random x-z direction; each component
    /// has size 0.1 to 1 and a sign from Mathf.Sign of -1, 0 or 1, where 0 gives +1. The exit
    /// button collapses to zero scale so the start paths can grow it.
    /// </summary>
    void Reset()
    {
        for (int i = 0; i < _AT_panels.Length; i++)
        {
            _AT_panels[i].localPosition = Vector3.down * 0.1f * i;
            _AT_panels[i].localPosition += new Vector3(Mathf.Sign(Random.Range(-1, 2)) * Random.Range(0.1f, 1f),0, Mathf.Sign(Random.Range(-1, 2)) * Random.Range(0.1f, 1f)).normalized * 25.0f;
            _AT_panels[i].gameObject.SetActive(true);
        }
        _T_button_exit_tuto.localScale = Vector3.zero;
    }

    /// <summary>
    /// Also used on the last page: advancing past it closes the tutorial.
    /// </summary>
    public void Next_panel()
    {
        _b_enabled = false;
        StartCoroutine(Next_panel_anim());
    }

    public void Previous_panel()
    {
        // On the first page nothing happens and input stays enabled.
        if (_i_current_panel != 0)
        {
            _b_enabled = false;
            StartCoroutine(Previous_panel_anim());
        }
    }

    IEnumerator Next_panel_anim()
    {
        float _f = 0;
        float __f = 0.4f;
        // Slides the top panel 25 to the left at its stack height over 0.4 seconds; no snap
        // follows, so it rests where the last frame left it.
        Vector3 start = _AT_panels[_i_current_panel].localPosition;
        Vector3 target = Vector3.down * 0.1f * _i_current_panel;
        target += Vector3.left * 25.0f;

        while (_f < __f)
        {
            _AT_panels[_i_current_panel].transform.localPosition = SC_Maths.Custom_lerp(start, target, _AC_stop.Evaluate(_f / __f));
            _f += Time.deltaTime;
            yield return null;
        }

        if (!_T_button_previous.gameObject.activeInHierarchy)
        {
            // The previous button appears on the first advance, and the index moves only after it
            // has finished growing.
            yield return StartCoroutine(Show_button_anim(_T_button_previous, new Vector3(0.64f, 1.28f, 1.28f)));
        }
        // _b_enabled is set before the index moves, but the rest runs in the same frame with no
        // yield, and the end branch clears it again.
        _b_enabled = true;

        _i_current_panel++;
        // An index equal to the panel count means the last page was passed, so the tutorial
        // closes.
        if (_i_current_panel >= _AT_panels.Length)
        {
            Stop_tuto();
            _b_enabled = false;
        }
        else
        {
            _T_page_active.transform.localPosition = _AT_pages_points[_i_current_panel].localPosition + Vector3.up * 0.1f;
            // The new current dot hides under the marker and the page just left gets its dot back.
            _AT_pages_points[_i_current_panel].gameObject.SetActive(false);
            _AT_pages_points[_i_current_panel - 1].gameObject.SetActive(true);
        }
    }

    IEnumerator Previous_panel_anim()
    {
        // The index moves first, so the panel brought back is the one parked to the left.
        _i_current_panel--;

        float _f = 0;
        float __f = 0.4f;
        Vector3 start = _AT_panels[_i_current_panel].localPosition;
        Vector3 target = Vector3.down * 0.1f * _i_current_panel;
        while (_f < __f)
        {
            _AT_panels[_i_current_panel].transform.localPosition = SC_Maths.Custom_lerp(start, target, _AC_start.Evaluate(_f / __f));
            _f += Time.deltaTime;
            yield return null;
        }

        // Back on the first page, the previous button is hidden.
        if (_i_current_panel == 0 && _T_button_previous.gameObject.activeInHierarchy)
        {
            StartCoroutine(Hide_button_anim(_T_button_previous));
        }

        _T_page_active.transform.localPosition = _AT_pages_points[_i_current_panel].localPosition + Vector3.up * 0.1f;
        _AT_pages_points[_i_current_panel].gameObject.SetActive(false);
        _AT_pages_points[_i_current_panel + 1].gameObject.SetActive(true);

        // Snaps to the exact stack position in case the loop ended short of the curve's end.
        _AT_panels[_i_current_panel].transform.localPosition = target;
        _b_enabled = true;
    }

    /// <summary>
    /// Activates T, grows it from zero to size over 0.3 seconds, then enables any collider, so it
    /// can be clicked only once fully shown.
    /// </summary>
    IEnumerator Show_button_anim(Transform T, Vector3 size)
    {
        T.gameObject.SetActive(true);
        float _f = 0;
        float __f = 0.3f;
        while(_f < __f)
        {
            T.localScale = SC_Maths.Custom_lerp(Vector3.zero, size, _AC_show_button.Evaluate(_f / __f));
            _f += Time.deltaTime;
            yield return null;
        }
        T.localScale = size;
        if(T.GetComponent<Collider>())
        {
            T.GetComponent<Collider>().enabled = true;
        }
    }

    IEnumerator Hide_button_anim(Transform T)
    {
        // The collider is disabled first so the shrinking button can no longer be hit by the
        // raycast.
        if (T.GetComponent<Collider>())
        {
            T.GetComponent<Collider>().enabled = false;
        }

        float _f = 0;
        float __f = 0.3f;
        Vector3 size = T.transform.localScale;
        while (_f < __f)
        {
            T.localScale = SC_Maths.Custom_lerp(size, Vector3.zero, _AC_hide_button.Evaluate(_f / __f));
            _f += Time.deltaTime;
            yield return null;
        }
        T.gameObject.SetActive(false);
    }

    /// <summary>
    /// One texture per panel name from the language folder; Resources.Load returns null for a name
    /// it cannot find, and that null is still used as a panel texture.
    /// </summary>
    void Load_textures()
    {
        _AT2D_imgs = new Texture2D[_As_panels_name.Length];
        for(int i = 0; i < _As_panels_name.Length; i++)
        {
            _AT2D_imgs[i] = Resources.Load<Texture2D>(_s_path + _As_panels_name[i]);
        }
    }
}
