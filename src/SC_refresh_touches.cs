/*
 * Rebuilds the shared finger-id touch table each frame through SC_static_touches.Update_touches.
 */
using UnityEngine;

public class SC_refresh_touches : MonoBehaviour
{
    void Update()
    {
        SC_static_touches.Update_touches();
    }
}
