/*
 * Lets a touch on this object spin the preview transform about its Z axis. A drag starts when an
 * unclaimed new touch's ray hits this object, and the finger's horizontal travel sets the Z angle
 * relative to the angle at that moment. After release, the last per-frame change keeps the preview
 * spinning and fades out. One random clip plays per drag once the angle passes 10 degrees.
 */
using UnityEngine;
using System;

public class SC_rotate_preview : MonoBehaviour
{
    public Transform _T_preview;
    private bool _b_rotate;
    private Vector3 _V3_start_rot = Vector3.zero;
    private float _f_x_start;
    private float _f_rot_value;
    /// <summary>
    /// Angle change over the last dragged frame; after release it drives the spin-down.
    /// </summary>
    private float _f_rot_delta;

    public AudioClip[] _AAC_sounds;
    private AudioSource _AS_source;
    private bool _b_sound_played;


    /// <summary>
    /// Index into Input.touches of the dragging touch, -1 when idle; Update copies
    /// _i_finger_id_next into it at the start of each frame.
    /// </summary>
    private int _i_finger_id = -1;
    private int _i_finger_id_next = -1;

    void Start()
    {
        _V3_start_rot = _T_preview.eulerAngles;
        _AS_source = GameObject.FindGameObjectWithTag("Audio_source").GetComponent<AudioSource>();
    }

    void Update()
    {
        _i_finger_id = _i_finger_id_next;
    }

    void LateUpdate()
    {
        foreach (Touch T in Input.touches)
        {
            // ADJUST ID
            if (T.phase == TouchPhase.Began && _i_finger_id >= T.fingerId)
            {
                // A touch beginning at or below the tracked index shifts it up by one at once,
                // while an ending one only lowers the next frame's index.
                _i_finger_id++;
                _i_finger_id_next++;
            }
            else if ((T.phase == TouchPhase.Ended || T.phase == TouchPhase.Canceled) && _i_finger_id >= T.fingerId)
            {
                _i_finger_id_next--;
            }
            // BEGIN
            if (T.phase == TouchPhase.Began && _i_finger_id < 0)
            {
                var R = Camera.main.ScreenPointToRay(T.position);
                RaycastHit RH;
				// The ray reaches 3 units, and only a hit on this object's own transform starts a
				// drag.
				if (Physics.Raycast(R, out RH, 3) && RH.transform == this.transform)
                {
                    _b_rotate = true;
                    _V3_start_rot = _T_preview.eulerAngles;
                    _f_x_start = (T.position.x / Screen.width);
                    _i_finger_id = T.fingerId;
                    _i_finger_id_next = _i_finger_id;
                    _b_sound_played = false;
                    break;
                }
            }
            else
                continue;
        }

        if (_i_finger_id >= 0 && _i_finger_id < Input.touches.Length)
        {
            // END
            if (Input.touches[_i_finger_id].phase == TouchPhase.Canceled || Input.touches[_i_finger_id].phase == TouchPhase.Ended)
            {
                _b_rotate = false;
                _i_finger_id = -1;
                _i_finger_id_next = -1;
            }

            // ROTATION
            if (_b_rotate)
            {
                _f_rot_delta = _f_rot_value;
                // Full screen width equals 1080 degrees: starting at 0.5 and moving to 0.4 gives
                // (0.5 - 0.4) * 1080 = 108, so dragging left yields a positive angle.
                _f_rot_value = (_f_x_start - Input.touches[_i_finger_id].position.x / Screen.width) * 360 * 3;
                if (!_b_sound_played && Mathf.Abs(_f_rot_value) > 10)
                {
                    _AS_source.PlayOneShot(_AAC_sounds[UnityEngine.Random.Range(0, _AAC_sounds.Length)], _AS_source.volume);
                    _b_sound_played = true;
                }
                _f_rot_delta = _f_rot_value - _f_rot_delta;
                _T_preview.eulerAngles = new Vector3(_V3_start_rot.x,
                                                     _V3_start_rot.y,
                                                     _f_rot_value + _V3_start_rot.z);
            }
        }
        else if (Mathf.Abs(_f_rot_delta) > 0.01f)
        {
            // At 60 fps the factor is about 0.12, so the spin shrinks about 12 percent a frame
            // until it drops below 0.01 degrees.
            _f_rot_delta = Mathf.Lerp(_f_rot_delta, 0, Time.deltaTime * 7);
            _T_preview.Rotate(new Vector3(0, 0, _f_rot_delta));
        }
        else
            _f_rot_delta = 0;
    }
}
