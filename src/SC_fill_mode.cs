/*
 * Lets the player pick a colour from a grid of swatches and flood-fill the painting with a tap.
 * Start builds one swatch per palette colour and selects the first one. In Update, a press arms a
 * fill only if it lands on the overlay where the paint manager's alpha check passes and on the
 * front paint texture. Moving while held, or touching with two or more fingers, disarms it.
 * Releasing over the front texture calls Call_fill at that spot and plays a sound, and the same
 * press can also pick a swatch through the mode camera.
 */
using UnityEngine;

public class SC_fill_mode : MonoBehaviour
{
    public SC_paint_manager _sc_paint_manager;
    public SC_color_stock _sc_color_stock;
    public GameObject _GO_color_sample;
    public Transform _T_colors_parent;
    public Transform _T_feedback_color;
    private Color[] _AC_colors;

    private Ray _R;
    private RaycastHit _RH;
    private Vector3 _V3_pos_down;
    private Vector2 start_uv;
    public Camera _Cam_mode;
    public LayerMask _LM_main_tex;
    public LayerMask _LM_color_sample;
    public LayerMask _LM_overlay;
    public AudioClip _AC_sound;
    private AudioSource _AS_source;
    /// <summary>
    /// True only between an accepted press and its release, and only while the pointer has not
    /// moved.
    /// </summary>
    private bool _b_can_fill = false;
    private Color _C_color = Color.black;

    // Use this for initialization
    void Start()
    {
        _AC_colors = _sc_color_stock._AC_game_colors;
        // Lays swatches out in columns of five: i_y steps down z and every fifth swatch starts a
        // new column one unit along x, e.g. colour 7 sits at x = 2.75, z = -3.125.
        int i_y = 0;
        int i_x = 0;
        // The first palette colour is selected by default and the marker is placed under its
        // swatch; an empty palette throws here.
        _C_color = _AC_colors[0];

        foreach (Color C in _AC_colors)
        {
            GameObject GO = ((GameObject)Instantiate(_GO_color_sample, Vector3.zero, _GO_color_sample.transform.rotation));
            GO.transform.parent = _T_colors_parent;
            GO.transform.localPosition = new Vector3(1.75f + (1 * i_x), 0f, -1.125f + ((-1 * i_y)));
            GO.GetComponent<Renderer>().material.color = C;
            // The button keeps its own colour, which Update reads back when the swatch is pressed.
            GO.GetComponent<SC_color_button>()._C_current = C;

            i_y++;
            if (i_y > 4)
            {
                i_x++;
                i_y = 0;
            }
        }
        _T_feedback_color.localPosition = new Vector3(1.75f, -0.1f, -1.125f);
        _AS_source = GameObject.FindGameObjectWithTag("Audio_source").GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        // Two or more touches count as a gesture and cancel any armed fill.
        if (Input.touches.Length < 2)
        {
            if (Input.GetMouseButtonDown(0) && Input.touches.Length <= 1)
            {
                // Every press disarms first and re-arms only if both raycasts below hit the
                // expected objects.
                _b_can_fill = false;
                _R = Camera.main.ScreenPointToRay(Input.mousePosition);
                // The overlay is tested before the paint surface, so a press arms only where the
                // overlay's alpha check accepts that UV.
                if (Physics.Raycast(_R, out _RH, 10, _LM_overlay))
                {
                    if (_RH.transform == _sc_paint_manager._T_overlay)
                    {
                        start_uv = _RH.textureCoord;
                        if (_sc_paint_manager.Check_alpha_overlay(start_uv))
                        {
                            if (Physics.Raycast(_R, out _RH, 10, _LM_main_tex))
                            {
                                if (_RH.transform == _sc_paint_manager._T_paint_tex_front)
                                {
                                    _V3_pos_down = Input.mousePosition;
                                    _b_can_fill = true;
                                }
                            }
                        }
                    }
                }

                // Swatches are picked through the mode camera, whether or not this press armed a
                // fill.
                _R = _Cam_mode.ScreenPointToRay(Input.mousePosition);

                if (Physics.Raycast(_R, out _RH, 10, _LM_color_sample))
                {
                    if (_RH.transform.CompareTag("Color_sample"))
                    {
                        _C_color = _RH.transform.GetComponent<SC_color_button>()._C_current;
                        // Places the marker 0.1 units below the chosen swatch.
                        _T_feedback_color.transform.position = _RH.transform.position - new Vector3(0f, 0.1f, 0f);

                        // A press animation still running is not restarted.
                        if (!_RH.transform.GetComponent<SC_color_button>()._b_pressed)
                        {
                            StartCoroutine(_RH.transform.GetComponent<SC_color_button>().Button_pressed());
                        }
                    }
                }
            }
            else if (Input.GetMouseButtonUp(0) && _b_can_fill && Input.touches.Length <= 1)
            {
                _R = Camera.main.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(_R, out _RH, 10, _LM_main_tex))
                {
                    if (_RH.transform == _sc_paint_manager._T_paint_tex_front)
                    {
                        // The fill starts from the UV under the release point, which stays within
                        // the 0.1 pixel move tolerance of the press.
                        start_uv = _RH.textureCoord;
                        _sc_paint_manager.Call_fill(start_uv, _C_color);
                        _AS_source.PlayOneShot(_AC_sound, _AS_source.volume);
                    }
                }
            }
            else if (Input.GetMouseButton(0) && _b_can_fill && Input.touches.Length <= 1)
            {
                // Any drift over 0.1 screen pixels turns the press into a drag, so the release
                // then fills nothing.
                if (Vector3.Distance(Input.mousePosition, _V3_pos_down) > 0.1f)
                {
                    _b_can_fill = false;
                }
            }
        }
        else
        {
            _b_can_fill = false;
        }
    }
}
