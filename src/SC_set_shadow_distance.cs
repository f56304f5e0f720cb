/*
 * Applies the inspector's shadow distance globally at start, two units by default.
 */
using UnityEngine;

public class SC_set_shadow_distance : MonoBehaviour
{
    public float _f_shadow_distance = 2f;
    void Start ( ) 
    {
        QualitySettings.shadowDistance = _f_shadow_distance;
    }
}
