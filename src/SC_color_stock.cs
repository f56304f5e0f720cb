/*
 * Holds the palette that SC_fill_mode turns into swatches at start.
 */
using UnityEngine;

public class SC_color_stock : MonoBehaviour 
{
    public Color[] _AC_game_colors;
}
